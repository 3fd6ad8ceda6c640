/*
 * Copies the public Color field onto the sibling Image whenever it changes, in edit mode too;
 * OnEnable first seeds the field from the Image.
 */
using UnityEngine;
using UnityEngine.UI;
[ExecuteInEditMode]
public class ImageColorController : MonoBehaviour
{
    private Image m_image;
    public Color Color;
    private Color m_color;

    private void OnEnable()
    {
        m_image = GetComponent<Image>();
        m_color = m_image.color;
        Color = m_color;
    }
    private void Update()
    {
        // Comparing with the cached copy writes the Image only after an edit.
        if (Color != m_color)
        {
            m_color = Color;
            m_image.color = m_color;
        }

    }
}
