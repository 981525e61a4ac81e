using System;
using System.Globalization;

namespace ParametersManager.Valorizations.Attributes.Ranges
{
  /// <summary>
  /// the class representing ranges of doubles
  /// </summary>
  internal sealed class DoubleRange : NumericRange
  {
    /// <summary>
    /// The default bounds are the Int16 limits, -32768 to 32767.
    /// </summary>
    public DoubleRange()
      : base( (double)Int16.MinValue, (double)Int16.MaxValue )
    {
    }

    public DoubleRange(IComparable min, IComparable max)
        : base( min, max )
    {
    }
    /// <summary>
    /// allow to check if a value can be converted into the range type
    /// </summary>
    /// <param name="valueToCheck">the value to check</param>
    /// <returns>the converted value or the original object if conversion was not possible</returns>
    protected override object ConvertToRangeType( object valueToCheck )
    {
      object result;

        if ( valueToCheck is String )
        {
          double val = 0;    //val is an outargument, not required to be instanciated
          bool match = Double.TryParse((string)valueToCheck, NumberStyles.Any,
                      CultureInfo.InvariantCulture, out val);
          if (match)
          {
            result = val;
          }
          else
          {
            result = valueToCheck;
          }
        }
        else
        {
          try
          {
            result = Convert.ToDouble(valueToCheck);
          }
          catch
          {
            result = valueToCheck;
            //Type is not convertible to double
          }
        }
      return result;
    }

    /// <summary>
    /// allow to create a new range
    /// </summary>
    /// <param name="max">max value of the range</param>
    /// <param name="min">min value of the range</param>
    /// <returns>a new range</returns>
    protected override NumericRange CreateNumericRange( IComparable max, IComparable min )
    {
      return new DoubleRange( min, max );
    }

    /// <summary>
    /// method to get the 'closest' previous value
    /// </summary>
    /// <param name="value">value of the double type</param>
    /// <returns>the closest previous value</returns>
    protected override IComparable GetPreviousValue( object value )
    {
      double result;
      try
      {
        result = StepDouble( (double)value, false );
      }
      catch
      {
        result = 0;
      }

      return result;
    }

    /// <summary>
    /// method to get the 'closest' next value
    /// </summary>
    /// <param name="value">value of the double type</param>
    /// <returns>the closest next value</returns>
    protected override IComparable GetNextValue(object value)
    {
        double result;
        try
        {
            result = StepDouble( (double)value, true );
        }
        catch
        {
            result = 0;
        }

        return result;
    }

    /// <summary>
    /// returns the adjacent representable double above or below the given value
    /// </summary>
    private static double StepDouble( double d, bool up )
    {
      if ( double.IsNaN( d ) || double.IsInfinity( d ) )
      {
        return d;
      }
      if ( d == 0 )
      {
        return up ? double.Epsilon : -double.Epsilon;
      }
      long bits = BitConverter.DoubleToInt64Bits( d );
      bits += ( ( bits >= 0 ) == up ) ? 1 : -1;
      return BitConverter.Int64BitsToDouble( bits );
    }
  }
}
