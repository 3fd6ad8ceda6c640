using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows random digits on the text of its own object until the delay ends, then the value.
/// </summary>
public class TextShuffler : MonoBehaviour
{
    public void SetValue(string value, float delay)
    {
        StopAllCoroutines();
        StartCoroutine(Shuffle(value, delay));
    }

    IEnumerator Shuffle(string value, float delay)
    {
        TextMeshProUGUI text = GetComponent<TextMeshProUGUI>();
        float end = Time.time + delay;

        while (Time.time < end)
        {
            char[] digits = new char[value.Length];
            for (int i = 0; i < digits.Length; ++i)
            {
                digits[i] = (char)('0' + Random.Range(0, 10));
            }

            text.text = new string(digits);
            yield return null;
        }

        text.text = value;
    }
}
