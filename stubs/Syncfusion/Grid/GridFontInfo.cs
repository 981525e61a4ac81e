// Stands in for Syncfusion's GridFontInfo: the font of a cell, each part falling back to the grid's font when not set.
using System.Collections.Generic;
using System.Drawing;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridFontInfo
    {
        private static readonly Dictionary<string, Font> Fonts = new Dictionary<string, Font>();
        private FontStyle? fontStyle;

        public string Facename { get; set; }

        /// <summary>The size in points; 0 keeps the grid's size.</summary>
        public float Size { get; set; }

        public FontStyle FontStyle
        {
            get { return fontStyle ?? FontStyle.Regular; }
            set { fontStyle = value; }
        }

        public bool Bold
        {
            get { return (FontStyle & FontStyle.Bold) != 0; }
            set { SetStyle(FontStyle.Bold, value); }
        }

        public bool Italic
        {
            get { return (FontStyle & FontStyle.Italic) != 0; }
            set { SetStyle(FontStyle.Italic, value); }
        }

        private void SetStyle(FontStyle flag, bool on)
        {
            fontStyle = on ? FontStyle | flag : FontStyle & ~flag;
        }

        /// <summary>The font to draw with: this one's parts over the given default font.</summary>
        internal Font ToFont(Font defaultFont)
        {
            string name = string.IsNullOrEmpty(Facename) ? defaultFont.Name : Facename;
            float size = Size > 0 ? Size : defaultFont.SizeInPoints;
            FontStyle style = fontStyle ?? defaultFont.Style;
            if (name == defaultFont.Name && size == defaultFont.SizeInPoints && style == defaultFont.Style)
                return defaultFont;
            string key = name + "|" + size + "|" + style;
            lock (Fonts)
            {
                Font font;
                if (!Fonts.TryGetValue(key, out font))
                {
                    font = new Font(name, size, style, GraphicsUnit.Point);
                    Fonts.Add(key, font);
                }
                return font;
            }
        }
    }
}
