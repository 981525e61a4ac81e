/*
 * Stores an enumeration attribute's value as a code plus the matching value object from its
 * EnumType, and translates codes, displayed labels, raw values and hex strings through that type.
 * Each From* method first resolves a code. It then checks the code against Range when
 * RangeCheckRequired is set and a range exists. Finally it goes through ChangeCurrentValue, which
 * updates both fields and notifies only when the code actually changes. The constructor subscribes
 * to the type's DisplayedValueChanged event, so a relabelled current code is reported with
 * IsDisplayedValueChanged set during that notification. Subclasses supply only the conversion from
 * an arbitrary object to BaseType.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Enums;

namespace ParametersManager.Valorizations.Attributes.Enum
{
    public abstract class EnumAttribute<BaseType>
        : AbstractEnumAttribute, IEnumAttribute
        where BaseType : IComparable
    {
        /// <summary>
        /// Set once in the constructor by casting the data type; every code, label and value lookup
        /// goes through it.
        /// </summary>
        protected EnumType<BaseType> enumType;

        /// <summary>
        /// The code is the primary state: AsString returns it and ChangeCurrentValue compares
        /// against it.
        /// </summary>
        protected string currentCode;

        /// <summary>
        /// Value object matching currentCode; the byte, hex and object exports read from it.
        /// </summary>
        protected IAttribute currentValue;

        protected bool isDisplayedValueChanged;

        protected abstract BaseType ConvertFromObject(object value);

        /// <summary>
        /// Constructeur.
        /// </summary>
        /// <param name="myDataType">Le type de donnée original de l'attribut à créer.</param>
        protected EnumAttribute(IDataType myDataType, string myId, bool asConstant, string myInitialValue)
            : base(myDataType, myId, asConstant, myInitialValue)
        {
            // Throws InvalidCastException if the data type is not an EnumType of the same
            // BaseType.
            this.enumType = (EnumType<BaseType>)myDataType;

            this.currentValue = this.enumType.GetValueByCode(myInitialValue);
            // An unknown initial code is not kept: currentCode becomes empty, so AsString returns
            // an empty string, and currentValue stays null.
            if (this.currentValue == null)
            {
                this.currentCode = string.Empty;
            }
            else
            {
                this.currentCode = myInitialValue;
            }

            this.enumType.DisplayedValueChanged += enumType_DisplayedValueChanged;
        }

        void enumType_DisplayedValueChanged(string code)
        {
            // Only a relabel of the selected code matters; the flag is true just around the
            // notification, so listeners can tell a label change from a value change, and the type
            // itself is passed as sender.
            if (code == this.currentCode)
            {
                this.isDisplayedValueChanged = true;
                this.NotifyValueChanged(this.enumType);
                this.isDisplayedValueChanged = false;
            }
        }

        public bool IsDisplayedValueChanged
        {
            get
            {
                return this.isDisplayedValueChanged;
            }
        }

        #region Exportation ...

        public override byte[] AsBytes()
        {
            return this.currentValue.AsBytes();
        }

        public override string AsHexString()
        {
            return this.currentValue.AsHexString();
        }

        public override string AsString()
        {
            return this.currentCode;
        }

        public override object AsObject()
        {
            return this.currentValue.AsObject();
        }
        #endregion

        #region Valorization

        public override string AsDisplayedValue()
        {
            return this.enumType.GetDisplayedValue(this.currentCode);
        }

        /// <summary>
        /// The label is mapped to a code first, and the range is checked against that code, not the
        /// label; an unknown label returns false without touching the value.
        /// </summary>
        protected override bool FromDisplayedValue(object sender, string displayedValue)
        {
            bool retour = false;
            string newCode = this.enumType.GetCodeFromDisplayedValue(displayedValue);

            if (newCode != null)
            {
                #region Check if the new value is in the acceptable range of values
                if (this.RangeCheckRequired && this.Range != null)
                {
                    retour = this.Range.IsInRange(newCode);
                }
                else
                {
                    retour = true;
                }
                #endregion

                if (retour)
                {
                    IAttribute newValue = this.enumType.GetValueByCode(newCode);
                    this.ChangeCurrentValue(sender, newCode, newValue);
                }
            }

            return retour;
        }

        protected override bool From(object sender, object value)
        {
            bool retour = false;
            // Converts the raw value to BaseType, then asks the type which code holds that value;
            // a null or empty code means no match, and the method returns false.
            BaseType convertedValue = this.ConvertFromObject(value);
            string newCode = this.enumType.GetCodeFromPossibleValue(convertedValue);

            if (!String.IsNullOrEmpty(newCode))
            {
                retour = true;

                #region Check if the new value is in the acceptable range of values
                if (this.RangeCheckRequired && this.Range != null)
                {
                    retour = this.Range.IsInRange(newCode);
                }
                #endregion

                if (retour)
                {
                    IAttribute newValue = this.enumType.GetValueByCode(newCode);
                    this.ChangeCurrentValue(sender, newCode, newValue);
                }
            }

            return retour;
        }

        /// <summary>
        /// Valorise l'attribut via une donnée de type chaîne.
        /// </summary>
        /// <param name="value">Le chaîne contenant la valeur de l'attribut.</param>
        /// <returns>true si la valeur est stockée correctement false sinon.</returns>
        protected override bool FromString(object sender, string value)
        {
            bool retour = false;
            // Here the string must already be a code; a label or raw value is rejected because
            // GetValueByCode finds nothing for it.
            IAttribute newValue = this.enumType.GetValueByCode(value);

            if (newValue != null)
            {
                #region Check if the new value is in the acceptable range of values
                if (this.RangeCheckRequired && this.Range != null)
                {
                    retour = this.Range.IsInRange(value);
                }
                else
                {
                    retour = true;
                }
                #endregion

                if (retour)
                {
                    this.ChangeCurrentValue(sender, value, newValue);
                }
            }

            return retour;
        }

        protected override bool FromHexString(object sender, string value)
        {
            bool retour = false;

            // A null hex string is rejected before any lookup; otherwise the flow matches From.
            if (value != null)
            {
                string newCode = this.enumType.GetCodeFromPossibleHexValue(value);

                if (!String.IsNullOrEmpty(newCode))
                {
                    #region Check if the new value is in the acceptable range of values
                    if (this.RangeCheckRequired && this.Range != null)
                    {
                        retour = this.Range.IsInRange(newCode);
                    }
                    else
                    {
                        retour = true;
                    }
                    #endregion

                    if (retour)
                    {
                        IAttribute newValue = this.enumType.GetValueByCode(newCode);
                        this.ChangeCurrentValue(sender, newCode, newValue);
                    }
                }
            }

            return retour;
        }

        public override bool SetDefaultValue(string defaultValue)
        {
            // Defaults take the same code lookup and range check as any string, with a null
            // sender, and notify if the code changes.
            return this.FromString(null, defaultValue);
        }

        private void ChangeCurrentValue(object sender, string newCode, IAttribute newValue)
        {
            // Setting the current code again makes the caller return true but changes nothing and
            // raises no notification; for example, code A set to A stays silent, while A set to B
            // notifies.
            if (this.currentCode != newCode)
            {
                this.currentCode = newCode;
                this.currentValue = newValue;
                this.NotifyValueChanged(sender);
            }
        }

        #endregion

        /// <summary>
        /// Renvoie la liste des valeurs possibles de cet attribut.
        /// </summary>
        /// <returns>La liste des valeurs possibles de cet attribut.</returns>
        public override IEnumerable<string> GetPossibleDisplayedValues()
        {
            return this.enumType.GetDisplayedValues();
        }

        public override string GetDisplayedValueFromCode(string code)
        {
            return this.enumType.GetDisplayedValue(code);
        }

        public override string GetCodeValueFromDisplayedValue(string displayedValue)
        {
            return this.enumType.GetCodeFromDisplayedValue(displayedValue);
        }

        public override IElement GetChild(string childPath)
        {
            // Children known to the base class take precedence; only a path whose first element
            // type is ATB falls back to looking up an enum value by the path's first id.
            IElement retour = base.GetChild(childPath);

            if (retour == null)
            {
                string firstElementType = ElementPath._GetFirstElementType(childPath);

                if (firstElementType == "ATB")
                {
                    // C'est un enfant direct : on split le path pour récupérer l'id de l'enfant
                    string childId = ElementPath._GetFirstElementId(childPath);

                    if (!string.IsNullOrEmpty(childId))
                    {
                        retour = this.enumType.GetValueByCode(childId);
                    }
                }
            }
            return retour;
        }
    }
}
