/*
 * Holds an immutable rate and duration pair that compares by value. Two instances are equal when
 * both doubles match exactly. The hash mixes the same two fields, so equal instances hash alike.
 * The == and != operators handle reference identity and null first and then defer to Equals.
 */
using System;

namespace ScopeGUI.Controller
{
    public class Rdc : IEquatable<Rdc>
    {
        private readonly double duration;
        private readonly double rate;

        public Rdc(double rate, double duration)
        {
            this.rate = rate;
            this.duration = duration;
        }

        public double Rate
        {
            get { return rate; }
        }

        public double Duration
        {
            get { return duration; }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // The exact type test means an instance of a class derived from Rdc never equals a
            // plain Rdc, even with identical fields.
            if (obj.GetType() != typeof (Rdc))
                return false;
            return Equals((Rdc) obj);
        }

        public bool Equals(Rdc obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            // Doubles are compared exactly, so a NaN field makes two distinct instances unequal.
            return obj.duration == duration && obj.rate == rate;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return (duration.GetHashCode()*397) ^ rate.GetHashCode();
            }
        }

        public static bool operator ==(Rdc left, Rdc right)
        {
            bool result = false;
            // Two nulls count as equal; a null left operand with a non-null right one stays false
            // without calling Equals.
            if (ReferenceEquals(left, right))
                result = true;
            else if (!ReferenceEquals(left, null))
                result = left.Equals(right);
            return result;
        }

        public static bool operator !=(Rdc left, Rdc right)
        {
            bool result = true;
            if (ReferenceEquals(left, right))
                result = false;
            else if (!ReferenceEquals(left, null))
                result = !left.Equals(right);
            return result;
        }
    }
}
