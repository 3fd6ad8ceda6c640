using System;
using UnityEngine;

/// <summary>
/// Holds the sprites of every avatar part, named by gender, part and id, e.g. "MaleHair3".
/// </summary>
public class AvatarImages : SingletonPersistentBehaviour<AvatarImages>
{
    public enum AvatarPart
    {
        Face,
        Hair,
        Eyebrows,
        Eyes,
        Nose,
        Mouth
    }

    public Sprite[] Sprites;

    public Sprite GetSprite(bool male, AvatarPart part, int id)
    {
        string spriteName = (male ? "Male" : "Female") + part + id;
        return Array.Find(Sprites, sprite => sprite.name == spriteName);
    }
}
