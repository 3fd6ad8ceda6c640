/*
 * Fills a bar by resizing a mask from the left edge to the smoothed Value times the bar width. The
 * first child of the mask is kept at the full bar width, so narrowing the mask does not squeeze
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class Progressbar : MonoBehaviour
{
    public RectTransform m_mask;
    public Text m_text;

    /// <summary>
    /// Fraction of the full width; on a 200-wide bar, 0.5 settles at a 100-wide mask.
    /// </summary>
    public float Value { get; set; }
    public string Status
    {
        get
        {
            return m_text.text;
        }
        set
        {
            m_text.text = value;
        }
    }

    float m_valueAnim;
    float m_valueAnimVel;


    void Start()
    {
        // Lays the bar out once before the first frame.
        Update();
    }

    void Update()
    {
        // Eases the drawn value toward Value over about 0.25 seconds instead of jumping.
        m_valueAnim = Mathf.SmoothDamp(m_valueAnim, Value, ref m_valueAnimVel, 0.25f);

        Rect rect = (transform as RectTransform).rect;

        m_mask.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, rect.width * m_valueAnim);

        (m_mask.GetChild(0).transform as RectTransform).SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0, rect.width);
    }
}
