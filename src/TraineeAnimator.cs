/*
 * Slides MovingItem between ShowingPosition and HiddenPosition, running one DOTween sequence at a
 * time. Each call first snaps the item to the opposite end and completes any running sequence,
 * then starts a new one. Hide can mark the item permanently hidden. After that, Show does nothing
 * unless forced, and a Show that runs clears the mark.
 */
using DG.Tweening;
using UnityEngine;

public class TraineeAnimator : MonoBehaviour
{
    public RectTransform MovingItem;
    public RectTransform ShowingPosition;
    public RectTransform HiddenPosition;
    public float Duration;
    public Ease Ease;

    Sequence m_sequence;
    bool m_permaHidden;

    public void Hide(bool hidePermanent, bool transition)
    {
        Vector2 hidden = HiddenPosition.anchoredPosition;

        MovingItem.anchoredPosition = ShowingPosition.anchoredPosition;
        m_permaHidden = hidePermanent;

        if (m_sequence != null)
        {
            m_sequence.Complete();
        }

        m_sequence = DOTween.Sequence();

        // With transition false, the move takes zero time, so the item ends hidden at once.
        m_sequence.Append(
            MovingItem.DOAnchorPos(hidden, transition ? Duration : 0.0f).SetEase(Ease)
        );
    }

    public void Show(bool force)
    {
        if (force || !m_permaHidden)
        {
            Vector2 showing = ShowingPosition.anchoredPosition;

            MovingItem.anchoredPosition = HiddenPosition.anchoredPosition;

            if (m_sequence != null)
            {
                m_sequence.Complete();
            }

            m_sequence = DOTween.Sequence();

            m_sequence.Append(
                MovingItem.DOAnchorPos(showing, Duration).SetEase(Ease)
            );

            m_permaHidden = false;
        }
    }
}
