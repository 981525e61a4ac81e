/*
 * Plain data structs for scaling: a status record, numerator and denominator pairs for position,
 * velocity and acceleration in int and generic forms, their int maxima, text fractions with units,
 * and double transformation factors.
 */
namespace Servo4.SketchViews.CodedViews.ScalingMultiProc
{
    public struct ScalingStatus
    {
        public string status;
        public string shortName;
        public string msmnrData;
    }

    public struct ScalingFactors
    {
        public int posNumerator;
        public int posDenominator;
        public int velNumerator;
        public int velDenominator;
        public int accNumerator;
        public int accDenominator;
    }
    /// <summary>
    /// Same six fields as ScalingFactors, with the element type chosen by the caller.
    /// </summary>
    public struct ScalingFactors<T>
    {
        public T posNumerator;
        public T posDenominator;
        public T velNumerator;
        public T velDenominator;
        public T accNumerator;
        public T accDenominator;
    }
    /// <summary>
    /// Holds one maximum for each field of ScalingFactors, in the same order.
    /// </summary>
    public struct ScalingFactorLimits
    {
        public int posNumeMax;
        public int posDenomMax;
        public int velNumeMax;
        public int velDenomMax;
        public int accNumeMax;
        public int accDenomMax;
    }

    public struct ScalingFractions 
    {
        public string positionMF ;
        public string positionUnits;
        public string velocityMF;
        public string velocityUnits;
        public string accelerationMF;
        public string accelerationUnits;

    }

    public struct TrafoFactors
    {
        public double positionTrafo;
        public double velocityTrafo;
        public double accelerationTrafo;

    }

}
