using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds screen effects: icon popups that show an amount gained, rise and vanish.
/// </summary>
public class EffectContainer : SingletonBehaviour<EffectContainer>
{
    public GameObject IconPopupPrefab;
    // One sprite per TopBar.IconType, in the enum's order.
    public Sprite[] Icons;

    float m_popupRise = 100;
    float m_popupDuration = 1;

    public void CreateIconPopup(Vector2 position, TopBar.IconType type, int count)
    {
        GameObject popup = Instantiate(IconPopupPrefab, transform);
        popup.SetActive(true);

        popup.GetComponentInChildren<Image>().sprite = Icons[(int)type];
        popup.GetComponentInChildren<TextMeshProUGUI>().text = "+" + count;

        RectTransform rectTransform = popup.transform as RectTransform;
        rectTransform.anchoredPosition = position;
        rectTransform.DOAnchorPos(new Vector2(position.x, position.y + m_popupRise), m_popupDuration).OnComplete(() => Destroy(popup));
    }
}
