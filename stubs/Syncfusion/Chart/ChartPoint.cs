// Stands in for Syncfusion's ChartPoint: an X value with its Y values.
namespace Syncfusion.Windows.Forms.Chart
{
    public class ChartPoint
    {
        public ChartPoint(double x, params double[] yValues)
        {
            X = x;
            YValues = yValues.Length > 0 ? yValues : new[] { 0d };
        }

        public double X { get; set; }

        public double[] YValues { get; set; }
    }
}
