/*
 * Holds one named flag of a register value, typed "BIT", whose Text is "True" or "False" when the
 * register is written back.
 */
namespace Servo4utils.Register
{
    /// <summary>
    /// A bit of a register value.
    /// </summary>
    public class BitValue : InnerValue
    {
        public BitValue(string id, bool value)
            : base(RegisterValue.BIT_TYPE, id)
        {
            BoolValue = value;
        }

        public bool BoolValue { get; set; }

        public override string Text
        {
            get { return BoolValue ? "True" : "False"; }
        }
    }
}
