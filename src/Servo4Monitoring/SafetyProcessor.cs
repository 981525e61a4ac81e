/*
 * Routes an attribute to a handler picked by a substring of its path, and returns that handler's
 * success flag wrapped in a one-element object array. Each handler takes the parameter that
 * contains the attribute and writes a derived value into sibling attributes through ChangeFrom,
 * passing the source attribute along. The derived values are a formatted duration, a version
 * string, the raw field value, or a state code with its displayed symbol. Paths that match no key,
 * and calls without an attribute, report success without changing anything.
 */
using ArchitectureLayer.Services;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Servo4utils;
using System;
using System.Collections.Generic;
using System.Globalization;
using Servo4CommonUtils;

namespace Servo4Monitoring
{
    /// <summary>
    /// Servizio sincrono da assegnare ai campi safety che richiedono un
    /// trattamento personalizzato, ad esempio un formato particolare o la
    /// correlazione tra più campi. 
    /// </summary>
    internal class SafetyProcessor : SynchronousService
    {
        #region Fields

        /// <summary>
        /// Dizionario che associa un <see cref="IAttribute.Path">percorso</see>
        /// ad un metodo con cui deve essere elaborata l'informazione
        /// contenuta nell'attributo richiesto.
        /// </summary>
        private readonly Dictionary<string, ProcessAttributeDelegate> processors =
            new Dictionary<string, ProcessAttributeDelegate>()
            {
                {"STATESAM", ProcessSftyaStatesam},
                {"SWREVISION", ProcessSftybSwrevision},
                {"DIAGNOSE_OperatingHours", ProcessSftyaDiagnose},
                {"DIAGNOSE_TimeOfLastConfiguration", ProcessSftyaDiagnose},
                {"OPMODE", ProcessSftyaOpmode}
            };

        #endregion

        /// <summary>
        /// Registers the service under the name "SafetyProcessor" with the given owner.
        /// </summary>
        public SafetyProcessor(IServiceOwner serviceOwner) :
            base("SafetyProcessor", serviceOwner)
        { }

        #region Overridden Members

        protected override object[] DoExecute(params object[] arguments)
        {
            // Takes the first argument as an attribute; if none is usable the call succeeds as a
            // no-op.
            IAttribute attribute =
                ServoUtils.CheckArgumentAs(arguments, (IAttribute) null);
            if (attribute == null)
                return new object[] {true};

            bool result = true;
            // The first key found anywhere inside the path wins and the loop stops. If a path
            // contains more than one key, the handler chosen depends on the dictionary's
            // enumeration order. If nothing matches, result stays true.
            foreach (
                KeyValuePair<string, ProcessAttributeDelegate> processor
                    in processors)
            {
                if (attribute.Path.Contains(processor.Key))
                {
                    result = processor.Value(attribute);
                    break;
                }
            }
            return new object[] {result};
        }

        #endregion

        /// <summary>
        /// Pads each version part to at least two digits (5 gives "05", 123 stays "123"). A missing
        /// field becomes "00", so the version string is always complete.
        /// </summary>
        private static string GetVersionPartValue(UInt32Attribute field)
        {
            return field == null
                ? "00"
                : field.Value.ToString("D2", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A handler returns false when the child field, container parameter or target attribute it
        /// needs is absent, or when ChangeFrom reports failure.
        /// </summary>
        private delegate bool ProcessAttributeDelegate(IAttribute attribute);

        #region Static Members

        /// <summary>
        /// Shared by both DIAGNOSE keys. The attribute value is read as a count of seconds.
        /// </summary>
        private static bool ProcessSftyaDiagnose(IAttribute sftyaDiagnoseAttribute)
        {
            ConvertionResult val =
                Converters.GetInt64ValueInvariant(
                    sftyaDiagnoseAttribute.AsObject());
            // Non-numeric values abort before any attribute is touched.
            if (!val.Success)
                return false;

            IParameter container = sftyaDiagnoseAttribute.Parent as IParameter;
            if (container == null)
                return false;

            IExtendedAttribute interpretetValueAttribute =
                container.GetAttribute("InterpretedValue");
            if (interpretetValueAttribute != null)
            {
                // Splits seconds by truncating division. For example, 3725 gives 1 hour with 125
                // left over, then 2 minutes with 5 left over, so the result is "1:2:5". The parts
                // are not zero-padded and the hours are not capped at 24.
                long durationInSeconds = val.Value;
                long durationInHours =
                    Math.DivRem(durationInSeconds, 3600, out durationInSeconds);
                long durationInMinutes =
                    Math.DivRem(durationInSeconds, 60, out durationInSeconds);
                long durationInNewSeconds = durationInSeconds;
                string durationFormat = "%1:%2:%3"
                    .Replace("%1",
                        durationInHours.ToString(CultureInfo.InvariantCulture))
                    .Replace("%2",
                        durationInMinutes.ToString(CultureInfo.InvariantCulture))
                    .Replace("%3",
                        durationInNewSeconds.ToString(CultureInfo.InvariantCulture));
                return interpretetValueAttribute.ChangeFrom(sftyaDiagnoseAttribute,
                    durationFormat);
            }
            return false;
        }

        /// <summary>
        /// Copies the FIELD#Value child into the container's Value1 unchanged. Unlike the STATESAM
        /// handler, it sets no interpreted value.
        /// </summary>
        private static bool ProcessSftyaOpmode(IAttribute sftyaOpModeAttribute)
        {
            UInt16Attribute opModeInFields =
                sftyaOpModeAttribute.GetChild("FIELD#Value") as UInt16Attribute;
            if (opModeInFields == null)
                return false;

            IParameter container = sftyaOpModeAttribute.Parent as IParameter;
            if (container != null)
            {
                IExtendedAttribute value1 = container.GetAttribute("Value1");
                if (value1 != null)
                    return value1.ChangeFrom(
                        sftyaOpModeAttribute, opModeInFields.AsObject());
            }
            return false;
        }

        /// <summary>
        /// Updates Value1 and Value2 from FIELD#Value and then builds the interpreted text. Only
        /// the last ChangeFrom decides the returned flag, so a failed Value1 or Value2 update goes
        /// unreported.
        /// </summary>
        private static bool ProcessSftyaStatesam(IAttribute sftyaStatesamAttribute)
        {
            UInt16Attribute samstateInFields =
                sftyaStatesamAttribute.GetChild("FIELD#Value")
                    as UInt16Attribute;
            if (samstateInFields == null)
                return false;

            // Legge l'elemento contenitore del parametro safety da calcolare
            // l'interpretazione dello stato del Safety.
            IParameter container =
                sftyaStatesamAttribute.Parent as IParameter;
            if (container == null)
                return false;

            // Aggiorna i campi valore e valore interpretato.
            IExtendedAttribute value1 =
                container.GetAttribute("Value1");
            if (value1 != null)
                value1.ChangeFrom(
                    sftyaStatesamAttribute, samstateInFields.AsObject());
            IExtendedAttribute value2 =
                container.GetAttribute("Value2");
            if (value2 != null)
                value2.ChangeFrom(
                    sftyaStatesamAttribute, samstateInFields.AsObject());
            IExtendedAttribute interpretedValue =
                container.GetAttribute("InterpretedValue");
            if (interpretedValue != null)
            {
                // Interpreta il valore dello stato del Safety.
                string interpretetSymbol = value2 == null
                    ? "Unknown state"
                    : value2.AsDisplayedValue();
                // With a field value of 3, this produces "[3] " followed by the symbol text.
                string interpretetValue = "[%1] %2".Replace("%1",
                    samstateInFields.AsString())
                    .Replace("%2", interpretetSymbol);
                return interpretedValue.ChangeFrom(sftyaStatesamAttribute,
                    interpretetValue);
            }
            return false;
        }

        /// <summary>
        /// Composes a revision string from three optional numeric children. Without an
        /// InterpretedValue attribute the children are never read.
        /// </summary>
        private static bool ProcessSftybSwrevision(IAttribute sftybSwrevisionAttribute)
        {
            IParameter container =
                sftybSwrevisionAttribute.Parent as IParameter;
            if (container == null)
                return false;

            // Aggiorna il campo valore interpretato.
            IExtendedAttribute interpretetValueAttribute =
                container.GetAttribute("InterpretedValue");
            if (interpretetValueAttribute != null)
            {
                UInt32Attribute xxValue =
                    sftybSwrevisionAttribute.GetChild("FIELD#xx")
                        as UInt32Attribute;
                UInt32Attribute yyValue =
                    sftybSwrevisionAttribute.GetChild("FIELD#yy")
                        as UInt32Attribute;
                UInt32Attribute zzValue =
                    sftybSwrevisionAttribute.GetChild("FIELD#zz")
                        as UInt32Attribute;

                // The placeholders are replaced in order, and each inserted part holds only
                // digits, so a later replacement cannot hit an earlier one. Parts 1, 2 and 3 give
                // "V01.02 IE03".
                string versionFormat = "V%1.%2 IE%3".Replace("%1",
                    GetVersionPartValue(xxValue))
                    .Replace("%2",
                        GetVersionPartValue(yyValue))
                    .Replace("%3",
                        GetVersionPartValue(zzValue));
                return interpretetValueAttribute.ChangeFrom(
                    sftybSwrevisionAttribute, versionFormat);
            }
            return false;
        }

        #endregion

    }
}
