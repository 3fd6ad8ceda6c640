using UnityEngine;

namespace BT.GameShared
{
    public static class ColorExtensions
    {
        /// <summary>
        /// The color of a hex number RRGGBBAA, such as 0xFF8800FF.
        /// </summary>
        public static Color FromU32(this Color color, uint rgba)
        {
            return new Color((rgba >> 24) / 255f, ((rgba >> 16) & 0xff) / 255f, ((rgba >> 8) & 0xff) / 255f, (rgba & 0xff) / 255f);
        }
    }
}
