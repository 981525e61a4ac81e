// Stands in for Syncfusion's GridBagConstraints: a control's cell, span, weights, fill and insets in a GridBagLayout; also readable from text.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public enum FillType
    {
        None,
        Horizontal,
        Vertical,
        Both
    }

    /// <summary>As text (for a resource): "gridX, gridY, spanX, spanY, weightX, weightY, fill[, left, top, right, bottom]".</summary>
    [Serializable]
    [TypeConverter(typeof(GridBagConstraintsConverter))]
    public class GridBagConstraints
    {
        /// <summary>Column; -1 places the control just right of the one before it in the same row.</summary>
        public int GridPosX = -1;
        public int GridPosY;
        public int CellSpanX = 1;
        public int CellSpanY = 1;
        public double WeightX;
        public double WeightY;
        public FillType Fill;
        public Padding Insets;

        public override string ToString()
        {
            return string.Join(", ", GridPosX, GridPosY, CellSpanX, CellSpanY,
                WeightX.ToString(CultureInfo.InvariantCulture), WeightY.ToString(CultureInfo.InvariantCulture), Fill,
                Insets.Left, Insets.Top, Insets.Right, Insets.Bottom);
        }

        public static GridBagConstraints Parse(string text)
        {
            string[] p = text.Split(',');
            GridBagConstraints c = new GridBagConstraints();
            c.GridPosX = int.Parse(p[0].Trim(), CultureInfo.InvariantCulture);
            c.GridPosY = int.Parse(p[1].Trim(), CultureInfo.InvariantCulture);
            c.CellSpanX = int.Parse(p[2].Trim(), CultureInfo.InvariantCulture);
            c.CellSpanY = int.Parse(p[3].Trim(), CultureInfo.InvariantCulture);
            c.WeightX = double.Parse(p[4].Trim(), CultureInfo.InvariantCulture);
            c.WeightY = double.Parse(p[5].Trim(), CultureInfo.InvariantCulture);
            c.Fill = (FillType)Enum.Parse(typeof(FillType), p[6].Trim());
            if (p.Length >= 11)
                c.Insets = new Padding(int.Parse(p[7].Trim()), int.Parse(p[8].Trim()), int.Parse(p[9].Trim()), int.Parse(p[10].Trim()));
            return c;
        }
    }

    public class GridBagConstraintsConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            return text != null ? GridBagConstraints.Parse(text) : base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            return destinationType == typeof(string) && value is GridBagConstraints ? value.ToString() : base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
