namespace Servo4utils.Register
{
    /// <summary>
    /// One part of a register value: a bit ("BIT") or a field ("REG").
    /// </summary>
    public abstract class InnerValue
    {
        protected InnerValue(string type, string id)
        {
            Type = type;
            Id = id;
        }

        /// <summary>"BIT" or "REG".</summary>
        public string Type { get; private set; }

        public string Id { get; private set; }

        /// <summary>The value as written in the register text.</summary>
        public abstract string Text { get; }
    }
}
