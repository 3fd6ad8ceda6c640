/*
 * Test helper that spawns an icon popup of the chosen type and count at screen point (300, 500)
 * every four seconds for as long as the object lives.
 */
using UnityEngine;
using System.Collections;
using BT.GameShared;

public class EffectTester : MonoBehaviour
{
    public TopBar.IconType IconType = TopBar.IconType.HardCurrency;
    public int Count = 10;

    void Start()
    {
        StartCoroutine(Popups());
    }

    IEnumerator Popups()
    {
        while (true)
        {
            yield return new WaitForSeconds(4);

            SingletonBehaviour<EffectContainer>.Instance.CreateIconPopup(new Vector2(300, 500), IconType, Count);
        }
    }
}
