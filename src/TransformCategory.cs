using UnityEngine;

public static class TransformCategory
{
    /// <summary>
    /// Depth-first search below parent for a child of that name; null when there is none.
    /// </summary>
    public static Transform FindChildRecursively(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; ++i)
        {
            Transform child = parent.GetChild(i);
            if (child.name == name)
            {
                return child;
            }

            Transform found = FindChildRecursively(child, name);
            if (found != null)
            {
                return found;
            }
        }

        return null;
    }
}
