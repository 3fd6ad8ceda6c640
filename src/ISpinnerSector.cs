using BT.GameShared;
using UnityEngine;

/// <summary>
/// The reward side of a wheel sector: its sprites, its amount and what winning it does.
/// </summary>
public interface ISpinnerSector
{
    Sprite GetBackground();
    Sprite GetHighlightedBackground();
    Sprite GetIcon();
    void SetValue(BigInt value);
    void Reward(string type);
}
