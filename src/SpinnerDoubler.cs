/*
 * Drives the spinner's doubler button from the activation time stored in game progress. It
 * switches between active and inactive visuals, counts down the remaining time and moves the
 * spinner's sign. Update polls the stored value every frame and calls UpdateStatus only when that
 * value disagrees with the cached m_isActive flag, so each sign tween starts once per change
 * rather than every frame. Clicking opens a purchase popup that offers cash on Yes and hard
 * currency on No. A successful purchase tells the parent Spinner to enable the doubler, and Update
 * then notices the new activation.
 */
using BT.GameShared;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpinnerDoubler : MonoBehaviour
{
    public GameObject Active;
    public GameObject Inactive;
    public TextMeshProUGUI TimerText;
    public YesNoPopup DoublerPurchasePopup;

    /// <summary>
    /// Looked up once from the parents on the first enable and reused by every later tween.
    /// </summary>
    Spinner m_spinner;
    bool m_isActive;
    float m_signYOriginalPosition;
    /// <summary>
    /// Duration in seconds of each sign tween.
    /// </summary>
    float m_signMovementTime = 1;

    void OnEnable()
    {
        // The sign's starting height is cached on the first enable only: on a later one the sign
        // may still be on its way back from the raised height.
        if (m_spinner == null)
        {
            m_spinner = GetComponentInParent<Spinner>();
            m_signYOriginalPosition = m_spinner.DoublerSign.transform.localPosition.y;
        }

        UpdateStatus();
    }

    void OnDisable()
    {
        // When the button is hidden, the sign goes back to its cached height whatever state it was
        // in.
        m_spinner.DoublerSign.transform.DOLocalMoveY(m_signYOriginalPosition, m_signMovementTime).SetEase(Ease.OutBounce);
    }
    
    void UpdateStatus()
    {
        // A stored value of 0 means no doubler is running; any other value is read by Update as
        // the activation time in epoch seconds.
        if (GameProgress.Current.SpinnerDoublerActivated == 0)
        {
            GetComponent<Button>().interactable = true;
            m_isActive = false;
            Active.SetActive(false);
            Inactive.SetActive(true);

            m_spinner.DoublerSign.transform.DOLocalMoveY(m_signYOriginalPosition, m_signMovementTime).SetEase(Ease.InCubic);
        }
        else
        {
            GetComponent<Button>().interactable = false;
            m_isActive = true;
            Active.SetActive(true);
            Inactive.SetActive(false);
            m_spinner.DoublerSign.transform.DOLocalMoveY(658, m_signMovementTime).SetEase(Ease.OutBounce);
        }
    }
    
    public void Update()
    {
        if (GameProgress.Current.SpinnerDoublerActivated > 0)
        {
            if (!m_isActive)
            {
                UpdateStatus();
            }

            // Remaining time is activation + duration - now; e.g. activated at 1000 with a 3600
            // duration and now 1500, 3100 seconds are left.
            long seconds = GameProgress.Current.SpinnerDoublerActivated + Economy.Engine.Economy.GameConfiguration.DoublerDuration - Economy.Engine.EpochSeconds;
            
            // Clamped so the timer shows zero rather than a negative time after expiry while the
            // stored activation is still non-zero.
            if(seconds < 0)
            {
                seconds = 0;
            }

            TimerText.text = TimeUtility.SecondsToHoursMinutesSeconds(seconds);
        }
        else if (m_isActive)
        {
            UpdateStatus();
        }
    }

    public void OnClick()
    {
        Audio.Instance.Event("ui/general/ui_select");

        BigInt cashCost = Economy.Spinner.DoublerCashCost();
        long hardCost = Economy.Spinner.DoublerHardCurrencyCost();

        string cashCostString = Format.Money(cashCost);
        string hardCostString = hardCost.ToString();

        YesNoPopup purchase = Instantiate(DoublerPurchasePopup);

        // Only the cash (Yes) option is disabled when cash is short; a failed hard-currency
        // purchase is handled in the callback by opening the shop.
        if(cashCost > GameProgress.Current.Cash)
        {
            purchase.YesButtonState(false);
        }
        else
        {
            purchase.YesButtonState(true);
        }

        purchase.Setup(string.Empty, cashCostString, hardCostString, delegate (YesNoPopup.Result result) {

            if (result == YesNoPopup.Result.Yes)
            {
                bool success = Economy.Spinner.PurchaseDoublerWithCash();

                if (success == true)
                {
                    m_spinner.EnableDoubler();
                    Audio.Instance.Event("ui/spin/double_customers");
                }
            }
            else if (result == YesNoPopup.Result.No)
            {
                bool success = Economy.Spinner.PurchaseDoublerWithHardCurrency();

                if (success == true)
                {
                    m_spinner.EnableDoubler();
                    Audio.Instance.Event("ui/spin/double_customers");
                    Audio.Instance.Event("ui/general/ui_hardcurrency_usage");
                }
                else
                {
                    PopupFactory.Instance.ShowIapShop();
                }
            }
        });

        // Runs right after the popup is created; the purchase callback fires later, and Update
        // picks up any activation it causes.
        UpdateStatus();
    }
}
