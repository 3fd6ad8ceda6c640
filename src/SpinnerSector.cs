/*
 * Represents one sector of the spinner wheel. It keeps the sector's config row, draws its value
 * text, icon and background, and passes reward work to an ISpinnerSector handler. SetRewardHandler
 * has to be called before SetConfig, SetRewardAmount or TriggerReward, because each of them calls
 * straight into the handler. Highlighting swaps the plain background for a highlight object. Blink
 * runs a recursive coroutine that flips that highlight on and off with random timings.
 */
using BT.GameShared;
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpinnerSector : MonoBehaviour
{
    public Spinner Spinner { get; set; }
    public SpinnerDataRow Config { get; set; }

    public Image Icon;
    public RectTransform EffectPlacement;
    public TextMeshProUGUI Value;
    public SpriteRenderer Background;
    public TextPopupAnimator PopupAnimator;
    public TextShuffler TextShuffler;
    public GameObject PaperBackground;
    public GameObject Highlight;

    ISpinnerSector m_rewardHandler;
    /// <summary>
    /// Holds the requested highlight state; blinking changes only the visuals, so this flag stays
    /// true for the whole blink.
    /// </summary>
    private bool m_highlighted;

    public bool IsHighlighted()
    {
        return m_highlighted;
    }

    /// <summary>
    /// The highlight object and the plain background are always shown one at a time.
    /// </summary>
    private void SetHighlighted(bool highlighted)
    {
        Highlight.SetActive(highlighted);
        this.Background.gameObject.SetActive(!highlighted);
    }

    public void SetHighLight(bool status)
    {
        m_highlighted = status;
        if (status)
        {
            this.SetHighlighted(true);
        }
        else
        {
            this.SetHighlighted(false);
        }
    }

    public void Blink(float reblinkProbability, float minOffTime, float maxOffTime, float minReblinkWaitTime, float maxReblinkWaitTime)
    {
        // Only a highlighted sector blinks, so the coroutine begins with the highlight visible and
        // turns it off first.
        if (!m_highlighted) return;
        StartCoroutine(BlinkRoutine(reblinkProbability, minOffTime, maxOffTime, minReblinkWaitTime, maxReblinkWaitTime));
    }

    IEnumerator BlinkRoutine(float reblinkProbability, float minOffTime, float maxOffTime, float minReblinkWaitTime, float maxReblinkWaitTime)
    {
        // Each pass flips the visual. From on, it waits a random off time and always recurses.
        // From off, it turns on and recurses only with probability reblinkProbability; e.g. 0.3
        // gives a 30% chance of another blink. The routine therefore always finishes with the
        // highlight on.
        if (Highlight.activeSelf)
        {
            this.SetHighlighted(false);
            yield return new WaitForSeconds(UnityEngine.Random.Range(minOffTime, maxOffTime));
            yield return StartCoroutine(BlinkRoutine(reblinkProbability, minOffTime, maxOffTime, minReblinkWaitTime, maxReblinkWaitTime));
        }
        else
        {
            this.SetHighlighted(true);
            if (UnityEngine.Random.Range(0f, 1f) < reblinkProbability)
            {
                yield return new WaitForSeconds(UnityEngine.Random.Range(minReblinkWaitTime, maxReblinkWaitTime));
                yield return StartCoroutine(BlinkRoutine(reblinkProbability, minOffTime, maxOffTime, minReblinkWaitTime, maxReblinkWaitTime));
            }
        }
    }

    public void SetRewardHandler(ISpinnerSector handler)
    {
        m_rewardHandler = handler;
    }

    public void SetRewardAmount(long value)
    {
        // The long is wrapped in a BigInt so the handler deals with a single type.
        m_rewardHandler.SetValue(new BigInt(value));
    }

    public void SetRewardAmount(BigInt value)
    {
        m_rewardHandler.SetValue(value);
    }

    public void TriggerReward(string type)
    {
        m_rewardHandler.Reward(type);
    }

    public void SetConfig(SpinnerDataRow data, float delay = 0.0f)
    {
        Config = data;

        // With a delay, the shuffler animates the value text and UpdateVisuals is not called here,
        // so the icon and backgrounds keep their current sprites.
        if (delay > 0.0f)
        {
            TextShuffler.SetValue(data.Value.ToString(), delay);
        }
        else
        {
            this.UpdateVisuals();
        }

        // The handler receives the config value whichever visual path ran.
        m_rewardHandler.SetValue((long)data.Value);
    }

    private void UpdateVisuals()
    {
        // Customer sectors show the plain value on the paper background. Respin sectors show
        // "+value" and leave the paper background as it was. Every other sector clears the text
        // and hides the paper.
        if (Config.Sector == "Customer")
        {
            this.PaperBackground.SetActive(true);
            Value.text = Config.Value.ToString();
        }
        else if (Config.Sector == "Respin")
        {
            Value.text = "+" + Config.Value.ToString();
        }
        else
        {
            this.PaperBackground.SetActive(false);
            Value.text = string.Empty;
        }

        // The backgrounds and the icon all come from the reward handler, so the handler must be
        // set before this runs.
        Background.sprite = m_rewardHandler.GetBackground();
        Highlight.GetComponent<SpriteRenderer>().sprite = m_rewardHandler.GetHighlightedBackground();

        Icon.sprite = m_rewardHandler.GetIcon();
    }

    public void SetBackground(Sprite sprite)
    {
        this.Background.sprite = sprite;
    }

    public RectTransform GetEffectPlacement()
    {
        return this.EffectPlacement;
    }

    public void SetValue(string value)
    {
        Value.text = value;
    }

    public void SetIcon(Sprite icon)
    {
        Icon.sprite = icon;
    }
}
