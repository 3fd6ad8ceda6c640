/*
 * A MonoBehaviour with no members, adding nothing to its base.
 */
using UnityEngine;

public class TextPopupAnimator : MonoBehaviour
{
}
