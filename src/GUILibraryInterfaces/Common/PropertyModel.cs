using System;
using System.ComponentModel;

namespace GUILibraryInterfaces.Common
{
    /// <summary>
    /// Binding of one widget property to a parameters-manager attribute: the attribute path, its
    /// type and the operation applied to the value on its way to the widget.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PropertyModel
    {
        /// <summary>
        /// Operation applied to a linked value. The names are the ones the designers wrote; the
        /// synonyms share one value.
        /// </summary>
        public enum OperationValue
        {
            NoOperation = 0,
            None = NoOperation,
            NONE = NoOperation,
            none = NoOperation,
            VAL_NONE = NoOperation,
            PSNone = NoOperation,
            Null = NoOperation,
            enmNone = NoOperation,
            OPERATION_VOID = NoOperation,
            Unknown = NoOperation,
            UNKNOWN = NoOperation,
            NONEXT = NoOperation,

            Equal = 1,
            Set = Equal,
            SET = Equal,
            SET_VALUE = Equal,
            Assign = Equal,
            Affectation = Equal,
            UpdateProperty = Equal,

            Get = 2,
            NOT = 3,
            VAL_AND = 4,
            Addition = 5,
            BinaryWrite = 6,
            Static = 7,
            Fixed = Static,
            Disable = 8,
            DIFFUSION = 9
        }

        private readonly int index;

        public PropertyModel()
        {
        }

        /// <summary>
        /// The index is the position of the property in its owner's list.
        /// </summary>
        public PropertyModel(int index)
        {
            this.index = index;
        }

        [Browsable(false)]
        public int Index
        {
            get { return index; }
        }

        [Description("Path of the linked attribute")]
        public string AttributeName { get; set; }

        [Description("Type of the linked attribute")]
        public string AttributeType { get; set; }

        [Description("Operation applied to the linked value")]
        public OperationValue Operation { get; set; }
    }
}
