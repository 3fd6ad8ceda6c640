/*
 * Shows one candidate steal target as a card, in two steps. ShowTarget stores the target and shows
 * the card face-down with its name, revenge marker and avatar, keeping the customer details off.
 * RevealTarget relies on the stored target. It switches to the normal background, fills in the
 * customer count, fires the card's animator trigger and runs zoomEffect. Finally it removes all
 * onClick listeners from the card's button.
 */
using BT.GameShared;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StealTargetSelector : MonoBehaviour
{
    public Image NormalBackground;
    public Image KingBackground;
    public Image HiddenBackground;
    public Image RevengeIcon;
    public TextMeshProUGUI PlayerName;
    public GameObject CustomerDetails;
    public GameObject SelectionFrame;
    public TextMeshProUGUI CustomerCount;
    public GameObject DefaultIcon;

    public FacebookPictureUpdater FacebookFriendIcon;
    public AvatarIcon AvatarIcon;
    public GameObject CustomerParticles;

    
    /// <summary>
    /// Set only by ShowTarget; RevealTarget reads it, so ShowTarget must run first.
    /// </summary>
    StealTarget Target;

    public void ShowTarget(StealTarget target)
    {
        Target = target;

        NormalBackground.gameObject.SetActive(false);
        KingBackground.gameObject.SetActive(false);
        HiddenBackground.gameObject.SetActive(true);
        CustomerDetails.gameObject.SetActive(false);

        PlayerName.text = target.Name;

        if (target.Revenge)
        {
            RevengeIcon.gameObject.SetActive(true);
        }
        else
        {
            RevengeIcon.gameObject.SetActive(false);
        }

        // With no avatar string, the default icon and the avatar object are left as they were.
        if (!string.IsNullOrEmpty(target.Avatar))
        {
            DefaultIcon.SetActive(false);
            AvatarIcon.gameObject.SetActive(true);
            AvatarIcon.SetImage(target.Avatar);

            // A FacebookUID of 0 counts as no Facebook account, and only the avatar image is set.
            if (target.FacebookUID != 0)
            {
                
                AvatarIcon.SetFacebookUid(target.FacebookUID.ToString());
            }
        }
    }

    public void RevealTarget(bool selected, bool blocked)
    {
        NormalBackground.gameObject.SetActive(true);
        HiddenBackground.gameObject.SetActive(false);
        PlayerName.text = Target.Name;

        if (Target.Revenge)
        {
            RevengeIcon.gameObject.SetActive(true);
        }
        else
        {
            RevengeIcon.gameObject.SetActive(false);
        }

        CustomerDetails.gameObject.SetActive(true);
        // The customer count becomes visible only on reveal; ShowTarget keeps these details
        // hidden.
        CustomerCount.text = BT.GameShared.Format.Customers(Target.Customers);

        GetComponent<Animator>().SetTrigger("ShowCustomerCount");

        zoomEffect(selected, blocked);
        GetComponent<Button>().onClick.RemoveAllListeners();
    }

    void zoomEffect(bool selected, bool blocked)
    {
        // The details start turned 90 degrees about Y, which is edge-on, and rotate back to 0 so
        // they flip into view.
        CustomerDetails.GetComponent<RectTransform>().rotation = Quaternion.Euler(new Vector3(0, 90, 0));

        // An unselected card waits 1 second, then flips its details and shrinks to 0.85 scale. The
        // selected card flips at once and shows its selection frame. It plays the customer
        // particles only when not blocked.
        if (!selected)
        {
            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(1f);
            sequence.Append(CustomerDetails.GetComponent<RectTransform>().DORotate(new Vector3(0, 0, 0), 0.8f, RotateMode.FastBeyond360).SetEase(Ease.InCirc).OnComplete(() =>
            {
               
            }));

            this.GetComponent<RectTransform>().DOScale(0.85f, 0.5f);
        }
        else
        {
            if (!blocked)
            {
                CustomerParticles.SetActive(true);
                CustomerParticles.GetComponent<ParticleSystem>().Play();
            }
            SelectionFrame.SetActive(true);

            CustomerDetails.GetComponent<RectTransform>().DORotate(new Vector3(0, 0, 0), 0.8f, RotateMode.FastBeyond360).SetEase(Ease.InCirc).OnComplete(() =>
            {
                
            });
        }
    }
}
