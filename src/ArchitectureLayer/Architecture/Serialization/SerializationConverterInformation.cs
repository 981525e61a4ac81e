using ArchitectureLayer.Architecture.Shared;
using ArchitectureLayer.Architecture.Constants;
using System;

namespace ArchitectureLayer.Architecture.Serialization
{
    /// <summary>
    /// Contains informations (type, assembly, from and to versions) on a serialization converter.
    /// </summary>
    public class  SerializationConverterInformation
    {
        #region Constants

        /// <summary>
        /// Error message used when version is not loadable.
        /// </summary>
        private const string _VERSION_NOT_LOADABLE = "Converter.version (" + ConstantMessages._MESSAGE_ARG1 + " or " + ConstantMessages._MESSAGE_ARG2 + ") is not loadable (" + ConstantMessages._MESSAGE_ARG3 + ")";

        /// <summary>
        /// Fallback used by the fields until the constructor parses the versions it is given.
        /// </summary>
        public const string _DEFAULT_VERSION = "1.0.0.0";
        #endregion

        #region Attributs

        /// <summary>
        /// Converter instance.
        /// </summary>
        private ISerializationConverter converter = null;

        /// <summary>
        /// Boolean that indicates if the converter is not loadable.
        /// </summary>
        private bool converterNotLoadable = false;

        /// <summary>
        /// Converter type.
        /// </summary>
        private string converterType = String.Empty;

        /// <summary>
        /// Converter assembly path.
        /// </summary>
        private string converterAssemblyPath = String.Empty;

        /// <summary>
        /// From version.
        /// </summary>
        private Version fromVersion = new Version(_DEFAULT_VERSION);

        /// <summary>
        /// To version.
        /// </summary>
        private Version toVersion = new Version(_DEFAULT_VERSION);
        #endregion

        #region Properties


        /// <summary>
        /// FromVersion getter.
        /// </summary>
        public Version FromVersion
        {
            get
            {
                return fromVersion;
            }
        }

        /// <summary>
        /// ToVersion getter.
        /// </summary>
        public Version ToVersion
        {
            get
            {
                return toVersion;
            }
        }

        #endregion
                
        #region Constructor

        /// <summary>
        /// SerializationConverterInformation constructor.  
        /// </summary>
        /// <param name="readConverterType">The converter type.</param>
        /// <param name="readConverterAssemblyPath">The converter assembly path.</param>
        /// <param name="readFromVersion">The from version.</param>
        /// <param name="readToVersion">The version version.</param>
        public SerializationConverterInformation(string readConverterType, string readConverterAssemblyPath, string readFromVersion, string readToVersion)
        {
            converterType = readConverterType;
            converterAssemblyPath = readConverterAssemblyPath;

            try
            {
                fromVersion = new Version(readFromVersion);
                toVersion = new Version(readToVersion);
            }
            catch (Exception exception)
            {
                // Any parse failure in either version is rewrapped with both input strings, so the
                // caller sees which pair was invalid.
                throw new Exception(_VERSION_NOT_LOADABLE.Replace(ConstantMessages._MESSAGE_ARG1, readFromVersion).Replace(ConstantMessages._MESSAGE_ARG2, readToVersion).Replace(ConstantMessages._MESSAGE_ARG3, exception.Message));
            }
        } 
        #endregion

        #region Methods

        /// <summary>
        /// Loads the converter.
        /// </summary> 
        /// <returns>The instance of ISerializationConverter</returns> 
        public ISerializationConverter LoadConverter()          
        {
            // A failed load is remembered, and reflection is never retried for this instance.
            if (!converterNotLoadable)
            {
                if (converter == null)
                {
                    // The as cast gives null both for a type that is not found and for one that
                    // does not implement ISerializationConverter.
                    converter = CsUtils.InstanciateByReflection(converterAssemblyPath, converterType) as ISerializationConverter;

                    if (converter == null)
                    {
                        converterNotLoadable = true;
                    }
                }
            }
            else
            {
                converter = null;
            }

            return converter;
        }
        #endregion


    }
}
