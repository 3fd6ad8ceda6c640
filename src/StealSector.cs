/*
 * Acts as the reward handler for a steal sector. It supplies fixed sprites and ignores amounts. On
 * reward, it asks the Spinner of the SpinnerSector on its parent to play the
 * trainee-preparing-to-steal animation.
 */
using BT.GameShared;
using UnityEngine;

public class StealSector : MonoBehaviour, ISpinnerSector
{
    public Sprite Icon;
    public Sprite Background;
    public Sprite HighlightedBackground;

    public Sprite GetBackground()
    {
        return this.Background;
    }

    public Sprite GetHighlightedBackground()
    {
        return this.HighlightedBackground;
    }

    public Sprite GetIcon()
    {
        return Icon;
    }

    public void SetValue(BigInt value) { }

    public void Reward(string type)
    {
        SpinnerSector sector = this.transform.parent.GetComponent<SpinnerSector>();
        sector.Spinner.ShowTraineePreparingToStealAnimation();
    }
}
