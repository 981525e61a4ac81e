using System.Collections.Generic;
using System.Drawing;

namespace ScopePanel.CommonControls
{
    /// <summary>
    /// Hands out distinct trace colours, from a fixed palette, and takes them back.
    /// </summary>
    public class TraceColorManager
    {
        private static readonly Color[] Palette =
        {
            Color.Blue, Color.Red, Color.Green, Color.DarkOrange,
            Color.Magenta, Color.DarkCyan, Color.Brown, Color.Purple
        };

        private readonly List<int> usedColors = new List<int>();

        /// <summary>
        /// The first palette colour not in use; the first one when all are.
        /// </summary>
        public Color GetUnUsedColor()
        {
            foreach (Color color in Palette)
            {
                if (!usedColors.Contains(color.ToArgb()))
                {
                    return color;
                }
            }
            return Palette[0];
        }

        public void SetColorAsUsed(Color color)
        {
            usedColors.Add(color.ToArgb());
        }

        public void SetColorAsUnUsed(Color color)
        {
            usedColors.Remove(color.ToArgb());
        }
    }
}
