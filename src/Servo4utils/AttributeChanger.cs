using ParametersManager.Valorizations.Attributes;
using Servo4Debug;

namespace Servo4utils
{
    /// <summary>
    /// Writes a prepared value into an attribute when executed, optionally only when the
    /// attribute holds another value, and traces the outcome.
    /// </summary>
    public class AttributeChanger
    {
        private readonly IAttribute attribute;
        private readonly bool fromString;
        private readonly bool trace;
        private readonly string traceText;
        private object value;

        /// <summary>
        /// Writes value with ChangeFrom and traces traceText, where "%1" stands for the outcome
        /// (changed, unchanged or refused).
        /// </summary>
        public AttributeChanger(IAttribute attribute, object value, string traceText)
        {
            this.attribute = attribute;
            this.value = value;
            this.traceText = traceText;
            this.trace = traceText != null;
        }

        /// <summary>
        /// Writes value with ChangeFromString when fromString is true, else with ChangeFrom.
        /// </summary>
        public AttributeChanger(IAttribute attribute, object value, bool fromString)
            : this(attribute, value, fromString, false)
        {
        }

        public AttributeChanger(IAttribute attribute, object value, bool fromString, bool trace)
        {
            this.attribute = attribute;
            this.value = value;
            this.fromString = fromString;
            this.trace = trace;
            this.traceText = "AttributeChanger: " + (attribute != null ? attribute.Path : string.Empty) + " %1";
        }

        /// <summary>
        /// Writes the value; with onlyIfDifferent an attribute already holding it is left alone.
        /// Returns true when the attribute holds the value afterwards.
        /// </summary>
        public bool Execute(bool onlyIfDifferent)
        {
            if (attribute == null)
            {
                return false;
            }
            string outcome;
            bool result = true;
            string newText = value != null ? value.ToString() : string.Empty;
            if (onlyIfDifferent && (fromString ? attribute.AsString() == newText : Equals(attribute.AsObject(), value)))
            {
                outcome = "unchanged";
            }
            else
            {
                result = fromString ? attribute.ChangeFromString(this, newText) : attribute.ChangeFrom(this, value);
                outcome = result ? "changed" : "refused";
            }
            if (trace)
            {
                DebugOutput.WriteDebug(traceText.Replace("%1", outcome));
            }
            return result;
        }

        /// <summary>
        /// Takes a new value to write, then executes.
        /// </summary>
        public bool Execute(bool onlyIfDifferent, object newValue)
        {
            value = newValue;
            return Execute(onlyIfDifferent);
        }
    }
}
