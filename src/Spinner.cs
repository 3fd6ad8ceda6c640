using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The wheel: sector i sits at i*360/n degrees counterclockwise from up on the hub. It asks the
/// spinner rules for the won sector and gives SwipeToSpin the hub angle that brings it to the top.
/// </summary>
public class Spinner : MonoBehaviour
{
    public GameObject DoublerSign;
    public Button SpinButton;
    public SpinnerSector[] Sectors;
    public SwipeToSpin SwipeToSpin;
    public TraineeAnimator TraineeAnimator;

    int m_wonSector;

    void Start()
    {
        for (int i = 0; i < Sectors.Length; ++i)
        {
            Sectors[i].Spinner = this;
            Sectors[i].SetRewardHandler(Sectors[i].GetComponentInChildren<ISpinnerSector>());
            Sectors[i].SetConfig(GameData.Instance.Data.Spinner[i]);
        }

        SwipeToSpin.OnSpinFinished = OnSpinFinished;
        SwipeToSpin.OnTouchSector = OnTouchSector;
        SpinButton.onClick.AddListener(OnSpinButtonClicked);
    }

    public bool StartSpinFromSwipe(out float angle)
    {
        angle = 0f;

        int index = Economy.Spinner.Spin();
        if (index < 0)
        {
            return false;
        }

        m_wonSector = index;
        SpinButton.interactable = false;
        angle = Mathf.Repeat(-index * 360f / Sectors.Length, 360f);
        return true;
    }

    public void OnSpinButtonClicked()
    {
        float angle;
        if (StartSpinFromSwipe(out angle))
        {
            SwipeToSpin.StartSpinning(angle);
        }
    }

    public void EnableDoubler()
    {
        foreach (SpinnerSector sector in Sectors)
        {
            sector.SetRewardAmount((long)(sector.Config.Value * 2f));
        }
    }

    public void ShowTraineePreparingToStealAnimation()
    {
        TraineeAnimator.Show(false);
    }

    void OnSpinFinished()
    {
        SpinButton.interactable = true;
        SpinnerSector sector = Sectors[m_wonSector];
        HighlightOnly(sector);
        sector.Blink(0.5f, 0.1f, 0.2f, 0.1f, 0.2f);
        sector.TriggerReward(sector.Config.Sector);
    }

    /// <summary>
    /// The angle is in radians counterclockwise from up on the hub; the nearest sector is taken.
    /// </summary>
    void OnTouchSector(float angle)
    {
        float step = 360f / Sectors.Length;
        int index = Mathf.RoundToInt(Mathf.Repeat(angle * Mathf.Rad2Deg, 360f) / step) % Sectors.Length;
        HighlightOnly(Sectors[index]);
    }

    void HighlightOnly(SpinnerSector highlighted)
    {
        foreach (SpinnerSector sector in Sectors)
        {
            sector.SetHighLight(sector == highlighted);
        }
    }
}
