/*
 * A mutable value object for FFT display: the starting point, the number of points, and the
 * display mode. Equality compares all three. The copy constructor falls back to 0, 128 and Linear
 * when given null. The == and != operators treat two nulls as equal and a null left operand as
 * unequal to any non-null right operand.
 */
namespace ScopeGUI
{
    public class FftSettings
    {
        public FftSettings( int startingPoint, int numberOfPoints, FftDisplayMode fftDisplayMode )
        {
            StartingPoint = startingPoint;
            NumberOfPoints = numberOfPoints;
            FftDisplayMode = fftDisplayMode;
        }

        public FftSettings( FftSettings fftSettings )
        {
            if ( fftSettings != null )
            {
                StartingPoint = fftSettings.StartingPoint;
                NumberOfPoints = fftSettings.NumberOfPoints;
                FftDisplayMode = fftSettings.FftDisplayMode;
            }
            else
            {
                StartingPoint = 0;
                NumberOfPoints = 128;
                FftDisplayMode = FftDisplayMode.Linear;
            }
        }

        public int StartingPoint
        {
            get;
            set;
        }

        public int NumberOfPoints
        {
            get;
            set;
        }

        public FftDisplayMode FftDisplayMode
        {
            get;
            set;
        }

        public override bool Equals( object obj )
        {
            if ( ReferenceEquals( null, obj ) )
            {
                return false;
            }
            if ( ReferenceEquals( this, obj ) )
            {
                return true;
            }
            // This is an exact type check, so an instance of a derived type never equals a plain
            // FftSettings here.
            if ( obj.GetType() != typeof( FftSettings ) )
            {
                return false;
            }
            return Equals( (FftSettings)obj );
        }

        public bool Equals( FftSettings obj )
        {
            if ( ReferenceEquals( null, obj ) )
            {
                return false;
            }
            if ( ReferenceEquals( this, obj ) )
            {
                return true;
            }
            return ( obj.FftDisplayMode == FftDisplayMode ) && ( obj.StartingPoint == StartingPoint ) && ( obj.NumberOfPoints == NumberOfPoints );
        }

        /// <summary>
        /// When left is null and right is not, isEquals stays false. When left is non-null, Equals
        /// handles a null right operand.
        /// </summary>
        public static bool operator == ( FftSettings left, FftSettings right )
        {
            bool isEquals = false;
            if ( ReferenceEquals( left, right ) )
            {
                isEquals = true;
            }
            else if ( !ReferenceEquals( left, null ) )
            {
                isEquals = left.Equals( right );
            }
            return isEquals;
        }

        public static bool operator != ( FftSettings left, FftSettings right )
        {
            bool notEquals = true;
            if ( ReferenceEquals( left, right ) )
            {
                notEquals = false;
            }
            else if ( !ReferenceEquals( left, null ) )
            {
                notEquals = !left.Equals( right );
            }
            return notEquals;
        }

        /// <summary>
        /// The hash is built from the mutable properties, so changing them while the object is a
        /// key in a hashed collection makes the entry unreachable. Example: with StartingPoint 0
        /// and NumberOfPoints 128, the first step gives (0*397)^128 = 128, and the next multiplies
        /// by 397 to get 50816 before XOR with the mode's hash. In the default unchecked context,
        /// overflow wraps.
        /// </summary>
        public override int GetHashCode()
        {
            int hashCode = StartingPoint;
            hashCode = ( hashCode * 397 ) ^ NumberOfPoints;
            hashCode = ( hashCode * 397 ) ^ FftDisplayMode.GetHashCode();
            return hashCode;
        }
    }
}
