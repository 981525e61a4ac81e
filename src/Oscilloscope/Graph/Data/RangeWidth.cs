/*
 * Holds four float widths in public fields, each set from the matching constructor argument in
 * order and open to later change.
 */
namespace Oscilloscope.Graph.Data
{
    public class RangeWidth
    {
        public float Age1width;
        public float Age2width;
        public float Age3width;
        public float Age4width;

        public RangeWidth(float age1width, float age2width, float age3width, float age4width)
        {
            Age1width = age1width;
            Age2width = age2width;
            Age3width = age3width;
            Age4width = age4width;
        }


    }
}
