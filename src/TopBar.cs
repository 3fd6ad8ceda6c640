using UnityEngine;

/// <summary>
/// The bar of currency counters at the top of the screen; IconType names its icons.
/// </summary>
public class TopBar : MonoBehaviour
{
    public enum IconType
    {
        Cash,
        Customers,
        HardCurrency,
        Spins
    }
}
