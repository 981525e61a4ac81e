/*
 * Generic base for register types whose value is a BaseType. Initialize reads Bit and Field child
 * elements from an XML type element into two lists, then stores the element's defaultValue
 * attribute as the default. CanParse delegates to the subclass's TryParse and discards the parsed
 * value. Both lists are filled only by Initialize and are exposed by reference through properties.
 */
using System.Collections.Generic;
using System.Xml;
using ParametersManager.Descriptors.DataTypes.Registers.Bits;

namespace ParametersManager.Descriptors.DataTypes
{
    public abstract class RegisterDataTypeTemplate<BaseType> : GenericRegisterType
    {
        /// <summary>
        /// Both lists are returned as they are by the properties below, so callers share and can
        /// change them; the lock guards only the read of the reference.
        /// </summary>
        protected readonly List<Bit> bitsList = new List<Bit>();
        protected readonly List<Field> fieldsList = new List<Field>();

        protected RegisterDataTypeTemplate(string myId, string baseRange)
            : base(myId)
        {}

        public List<Bit> BitsList
        {
            get
            {
                lock (this)
                {
                    return bitsList;
                }
            }
        }

        public List<Field> FieldsList
        {
            get
            {
                lock (this)
                {
                    return fieldsList;
                }
            }
        }

        public override void Initialize(XmlElement dataTypeElement)
        {
            lock (this)
            {
                // XmlElement.GetAttribute returns an empty string when the attribute is absent, so
                // a missing defaultValue becomes an empty default.
                string defaultValue = dataTypeElement.GetAttribute("defaultValue");
                // Children that are not elements, such as text or comments, are skipped. Element
                // names other than Bit and Field fall through the switch and are ignored.
                foreach (XmlNode typeComposingNode in dataTypeElement.ChildNodes)
                {
                    XmlElement typeComposingElement = typeComposingNode as XmlElement;
                    if (typeComposingElement == null)
                        continue;
                    switch (typeComposingElement.Name)
                    {
                        case "Bit":
                            string bitid = typeComposingElement.GetAttribute("id");
                            string position = typeComposingElement.GetAttribute("position");
                            var bit = new Bit
                                          {
                                              _id = bitid,
                                              _registerPosition = int.Parse(position)
                                          };
                            // Lists are never cleared, so calling Initialize twice appends every
                            // bit and field again.
                            bitsList.Add(bit);
                            break;
                        case "Field":
                            string fieldId = typeComposingElement.GetAttribute("id");
                            var field = new Field
                                            {
                                                _bitsIdList = new List<string>(),
                                                _id = fieldId
                                            };
                            // Every element child adds its bitId attribute in document order,
                            // whatever the child's name; <Field id="F"><B bitId="b0"/><B
                            // bitId="b1"/></Field> yields ["b0","b1"].
                            foreach (XmlNode bitComposingNode in typeComposingElement.ChildNodes)
                            {
                                XmlElement bitComposingElement = bitComposingNode as XmlElement;
                                if (bitComposingElement == null)
                                    continue;
                                string bitId = bitComposingElement.GetAttribute("bitId");
                                field._bitsIdList.Add(bitId);
                            }
                            fieldsList.Add(field);
                            break;
                    }
                }
                // Runs after the children are read; the nested lock on the same instance is
                // re-entrant.
                SetDefaultValue(defaultValue);
            }
        }

        public abstract bool TryParse(string inValue, out BaseType outValue);

        /// <summary>
        /// Only reports whether TryParse succeeds.
        /// </summary>
        public override bool CanParse(string value)
        {
            lock (this)
            {
                BaseType innerRes;
                return TryParse(value, out innerRes);
            }
        }
    }
}
