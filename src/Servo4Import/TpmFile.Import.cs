/*
 * Reads and writes third-party motor configurations for a drive paired with an encoder module. A
 * sectioned text file is parsed into named sections of key/value pairs. Its MotorInfo type and
 * encoder pick a 3RDPARTY parameter group in the drive model, the encoder type code is written to
 * the encoder's ID_ENCGLB_ENC2TYPE, and each subgroup's parameters are filled from the matching
 * Motor, Encoder or Brake section. Saving goes the other way: CanSave caches the encoder's
 * ENC2TYPE in a field, and AppendDriveData uses it to choose which group's parameters to write,
 * followed by that one encoder parameter. XML loading checks the stored encoder type against the
 * encoder module before loading both devices.
 */
namespace Servo4Import
{
	using System.Collections.Generic;
	using System.Linq;

	using RENLAVO.FM;
	using RENLAVO.FM.Architecture;
	using RENLAVO.SysDev.Architecture;

	using ParametersManager.Valorizations;
	using ParametersManager.Valorizations.Attributes;
	using ParametersManager.Valorizations.Configurations;
	using ParametersManager.Valorizations.Groups;
	using ParametersManager.Valorizations.Parameters;

	using Properties;
	using Servo4CommonUtils;

	using Servo4utils;

	public class TpmFile : Servo4File
	{
		protected override bool LoadCTConfiguration()
		{
			// A missing file yields an empty dictionary, so it fails the MotorInfo check below as
			// not a TPM configuration.
			Dictionary<string, List<KeyValuePair<string, string>>> fileData = ReadFromFile( this.filePath );

			if ( false == fileData.ContainsKey( MOTORINFO_SECTION ) )
			{
				DebugError( "File \"" + this.filePath + "\" is not a TPM configuration" );
				return false;
			}

			string motorType = string.Empty;
			string motorEncoder = string.Empty;
			// If a key repeats in MotorInfo the last value wins, since each match overwrites the
			// variable.
			foreach ( KeyValuePair<string, string> entry in fileData[MOTORINFO_SECTION] )
			{
				if ( entry.Key == MOTORTYPE_KEY )
				{
					motorType = entry.Value;
				}
				else if ( entry.Key == MOTORENCODER_KEY )
				{
					motorEncoder = entry.Value;
				}
			}
			if ( ( string.IsNullOrEmpty( motorType ) ) || ( string.IsNullOrEmpty( motorEncoder ) ) )
			{
				DebugError( "MotorType or MotorEncoder is not set (" + motorType + "/" + motorEncoder + ")" );
				return false;
			}
			// Builds the lookup key, e.g. MotorType 'Rotary' and MotorEncoder 'Resolver' give
			// 'Rotary#Resolver', which must match a table entry exactly, case included.
			string motorCharacteristics = motorType + "#" + motorEncoder;
			if ( false == this.groupsByMotorCharacteristics.ContainsKey( motorCharacteristics ) )
			{
				DebugError( "MotorType and MotorEncoder (" + motorType + "/" + motorEncoder + ") does not map to an existing configuration" );
				return false;
			}
			// The value holds the group id and the decimal ENC2TYPE code, e.g.
			// 'PM.Group.3RDPARTY.LINEAREANA#258', split into parts[0] and parts[1].
			string groupAndEnc2type = this.groupsByMotorCharacteristics[motorCharacteristics];

			string[] parts = groupAndEnc2type.Split( '#' );
			string groupId = parts[0];

			// The group id is appended to a fixed model path under PM.Group.3RDPARTY; saving
			// builds the same path form.
			IGroup group = this.drive.ParametersManager.GetElement( "MDL#DeviceParameters|GRP#PM.Group.3RDPARTY|GRP#" + groupId ) as IGroup;
			if ( null == group )
			{
				DebugError( "Model does not contain group \"" + groupId + "\"" );
				return false;
			}

			// Motor and Encoder are required up front; Brake is optional and only checked when a
			// BRAKE subgroup is reached.
			if ( ( false == fileData.ContainsKey( MOTOR_SECTION ) ) || ( false == fileData.ContainsKey( ENCODER_SECTION ) ) )
			{
				DebugError( "File does not contain all expected sections (Motor and Encoder)" );
				return false;
			}

			// The encoder type is written before any drive parameter; the prompt appears only if
			// that write fails, and only a No answer aborts the import.
			if ( ( false == this.ChangeEncglbEnc2type( parts[1] ) )
			&& ( MsgBt.mbNo == this.ShowImportToContinueMessageBox( motorEncoder ) ) )
			{
				return false;
			}

			foreach ( IGroup subgroup in group.GetSubgroups() )
			{
				// Subgroups are matched by id suffix, MOTOR first and then BRAKE; any other
				// subgroup reads the Encoder section.
				string sectionName = ENCODER_SECTION;
				if ( subgroup.Id.EndsWith( MOTOR_GROUP_SUFFIX ) )
				{
					sectionName = MOTOR_SECTION;
				}
				else if ( subgroup.Id.EndsWith( BRAKE_GROUP_SUFFIX ) )
				{
					sectionName = BRAKE_SECTION;
					if ( false == fileData.ContainsKey( BRAKE_SECTION ) )
					{
						DebugInfo( string.Format( "File does not contain section \"{0}\" ->ignore and continue", BRAKE_SECTION ) );
						// A missing Brake section skips only that subgroup; the other subgroups
						// still import.
						continue;
					}
				}
				List<KeyValuePair<string, string>> sectionParameters = fileData[sectionName];
				// Section keys gain the 'ID_' prefix to match parameter ids, e.g. key 'X' becomes
				// 'ID_X'; a key repeated in a section keeps its first value.
				Dictionary<string, string> uniqueParameters = new Dictionary<string, string>();
				foreach ( KeyValuePair<string, string> entry in sectionParameters )
				{
					string key = "ID_" + entry.Key;
					if ( false == uniqueParameters.ContainsKey( key ) )
					{
						uniqueParameters.Add( key, entry.Value );
					}
				}
				foreach ( IParameter parameter in subgroup.GetParameters() )
				{
					// Every parameter of the subgroup needs a value in the file; one missing value
					// stops the import with false, and ChangeFrom calls already made for earlier
					// parameters are not undone here.
					if ( false == uniqueParameters.ContainsKey( parameter.Id ) )
					{
						DebugError( "File does not contain expected value for " + parameter.Id );
						return false;
					}
					IExtendedAttribute attribute = parameter.GetAttribute( VALUE_ATTRIBUTE_ID );
					if ( null == attribute )
					{
						DebugError( "Parameter " + parameter.Id + " does not have a \"Value\" attribute" );
						return false;
					}
					string stringValue = uniqueParameters[parameter.Id];
					// Values are parsed as Int64 with invariant rules; a parse failure or a
					// rejected change is only logged and the loop goes on, so neither makes the
					// import return false.
					ConvertionResult convertInt64 = Converters.GetInt64ValueInvariant( stringValue );
					if ( convertInt64.Success )
					{
						bool success = attribute.ChangeFrom( this.drive, convertInt64.Value );

						if ( false == success )
						{
							DebugError( "Parameter " + parameter.Id + " could not be changed from " + attribute.AsObject() + " to " + convertInt64.Value );
						}
						else
						{
							DebugInfo( "IMPORT " + parameter.Id.PadRight( 25 ) + " new Value is " + convertInt64.Value.ToString().PadLeft( 11 ) + "(" + attribute.AsString() + ")" );
						}
					}
					else
					{
						DebugError( "Parameter " + parameter.Id + " failed to convert newValue(" + stringValue + ")" );
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Asks a Yes/No question, always on top with an exclamation icon; format arguments 0 and 2
		/// are the encoder name and 1 is the file path. Returns the button pressed.
		/// </summary>
		private MsgBt ShowImportToContinueMessageBox( string encoderTypeName )
		{
			string messageText = string.Format( Resources.IMPORT_THIRD_PARTY_FILE_MESSAGE_Text, encoderTypeName, this.filePath, encoderTypeName );
			IFunctionsProvider functionManager = this.drive.functionManager;
			MsgConf conf = new MsgConf( MsgIco.exclamation, MsgStyle.AlwaysOnTop, MsgBt.yesNo, Resources.IMPORT_THIRD_PARTY_FILE_TITLE_Text );
			return functionManager.DisplayMessageDialogBox( conf, new List<string> { messageText } );
		}

		#region SAVE

		/// <summary>
		/// Section names match the bracketed headers of the text file; the two suffixes are
		/// compared with the ends of subgroup ids.
		/// </summary>
		private const string BRAKE_GROUP_SUFFIX = "BRAKE";
		private const string BRAKE_SECTION = "Brake";
		private const string ENCODER_SECTION = "Encoder";
		private const string MOTORENCODER_KEY = "MotorEncoder";
		private const string MOTORINFO_SECTION = "MotorInfo";
		private const string MOTORTYPE_KEY = "MotorType";
		private const string MOTOR_GROUP_SUFFIX = "MOTOR";
		private const string MOTOR_SECTION = "Motor";
		private const string TPM_CONFIGTYPE = "TPM";

		private readonly DeviceBrick drive;
		private readonly DeviceBrick encoder;

		/// <summary>
		/// Maps an ENC2TYPE code to the 3RDPARTY group whose parameters are saved.
		/// </summary>
		private readonly Dictionary<long, string> groupsByEnc2type;
		/// <summary>
		/// Maps 'MotorType#MotorEncoder' from the text file to 'groupId#code', where the code is
		/// the decimal form of the matching groupsByEnc2type key, e.g. 0x0102 is 258, so a load and
		/// a later save pick the same group.
		/// </summary>
		private readonly Dictionary<string, string> groupsByMotorCharacteristics;
		/// <summary>
		/// Gives the continue prompt a name for an encoder type number; a number not in the table
		/// leaves the name empty.
		/// </summary>
		private readonly Dictionary<long, string> encoderNamesByEncoderValue;

		/// <summary>
		/// Encoder type set by CanSave or ChangeEncglbEnc2type and read by AppendDriveData.
		/// </summary>
		private long encglbEnc2type;

		/// <summary>
		/// Walks the group and all nested subgroups depth first, adding each parameter to the list
		/// of its parent configuration; a parameter reached twice is listed once.
		/// </summary>
		private static void FillParameters( IGroup group, IDictionary<IConfiguration, List<IParameter>> parametersByConfigurations )
		{
			foreach ( IParameter parameter in group.GetParameters() )
			{
				// The parent is cast, so every parameter reached must belong directly to a
				// configuration.
				IConfiguration parameterConfiguration = (IConfiguration)parameter.Parent;
				List<IParameter> parametersInConfiguration;
				if ( parametersByConfigurations.ContainsKey( parameterConfiguration ) )
				{
					parametersInConfiguration = parametersByConfigurations[parameterConfiguration];
				}
				else
				{
					parametersInConfiguration = new List<IParameter>();
					parametersByConfigurations.Add( parameterConfiguration, parametersInConfiguration );
				}
				if ( false == parametersInConfiguration.Contains( parameter ) )
				{
					parametersInConfiguration.Add( parameter );
				}
			}
			foreach ( IGroup subgroup in group.GetSubgroups() )
			{
				FillParameters( subgroup, parametersByConfigurations );
			}
		}

		public TpmFile( DeviceBrick drive, DeviceBrick encoder )
			: base( "TpmFile", TPM_CONFIGTYPE )
		{
			this.drive = drive;
			this.encoder = encoder;
			this.groupsByEnc2type = new Dictionary<long, string>()
			{
				{ 0x0006, "PM.Group.3RDPARTY.ROTARYERES" },   // RESOLVER
				{ 0x0002, "PM.Group.3RDPARTY.ROTARYEANA" },   // SINCOS_1VPP
				{ 0x0003, "PM.Group.3RDPARTY.ROTARYHALL" },   // SINCOS_1VPP_HALL
				{ 0x0001, "PM.Group.3RDPARTY.ROTARYHIFA" },   // SINCOS_HIPERFACE
				{ 0x0102, "PM.Group.3RDPARTY.LINEAREANA" },   // SINCOS_1VPP_LINEAR
				{ 0x0103, "PM.Group.3RDPARTY.LINEARHALL" },   // SINCOS_1VPP_LINEAR_HALL 
			};
			this.groupsByMotorCharacteristics = new Dictionary<string, string>()
			{
				{ "Rotary#Resolver", "PM.Group.3RDPARTY.ROTARYERES#6" },   // RESOLVER
				{ "Rotary#SinCos 1Vpp", "PM.Group.3RDPARTY.ROTARYEANA#2" },   // SINCOS_1VPP
				{ "Rotary#SinCos 1Vpp+Hall", "PM.Group.3RDPARTY.ROTARYHALL#3" },   // SINCOS_1VPP_HALL
				{ "Rotary#SinCos Hiperface", "PM.Group.3RDPARTY.ROTARYHIFA#1" },   // SINCOS_HIPERFACE
				{ "Linear#SinCos 1Vpp", "PM.Group.3RDPARTY.LINEAREANA#258" },   // SINCOS_1VPP_LINEAR
				{ "Linear#SinCos 1Vpp+Hall", "PM.Group.3RDPARTY.LINEARHALL#259" },   // SINCOS_1VPP_LINEAR_HALL 
			};
			this.encoderNamesByEncoderValue = new Dictionary<long, string>()
			{
				{ 0x0001, "SinCos Hiperface" },
				{ 0x0002, "SinCos 1Vpp" },
				{ 0x0003, "SinCos 1Vpp+Hall" },
				{ 0x0005, "EnDat 2.2" },
				{ 0x0006, "Resolver" },
				{ 0x0008, "BISS" },
				{ 0x0009, "A/B/I" },
				{ 0x000A, "SSI" },
				{ 0x0101, "SinCos Hiperface" },
				{ 0x0102, "SinCos 1Vpp" },
				{ 0x0103, "SinCos 1Vpp Hall" },
				{ 0x0105, "EnDat 2.2" },
				{ 0x0109, "A/B/I" },
			};
		}

		/// <summary>
		/// Writes the drive data before the encoder data and stops at the first failure.
		/// </summary>
		protected override bool AppendConfiguration()
		{
			if ( false == AppendDriveData() )
			{
				return false;
			}
			if ( false == AppendEncoderData() )
			{
				return false;
			}
			return true;
		}

		protected override bool CanSave()
		{
			// Reads the encoder's current ENC2TYPE; a missing parameter, a missing attribute or an
			// unconvertible value blocks the save.
			ConvertionResult convertEnc2type = this.GetEncglbEnc2type();
			if ( false == convertEnc2type.Success )
			{
				return false;
			}
			// AppendDriveData reads this field, so it has to be set before the drive data is
			// written.
			this.encglbEnc2type = convertEnc2type.Value;
			return true;
		}

		#region Save DRIVE data

		private bool AppendDriveData()
		{
			// Only the six codes in groupsByEnc2type can be saved; e.g. 0x0006 selects
			// PM.Group.3RDPARTY.ROTARYERES.
			if ( false == this.groupsByEnc2type.ContainsKey( this.encglbEnc2type ) )
			{
				DebugError( "ENCGLB.ENC2TYPE (" + this.encglbEnc2type + ") is not supported for save" );
				return false;
			}
			string groupId = this.groupsByEnc2type[this.encglbEnc2type];

			IGroup group = this.drive.ParametersManager.GetElement( "MDL#DeviceParameters|GRP#PM.Group.3RDPARTY|GRP#" + groupId ) as IGroup;
			if ( null == group )
			{
				DebugError( "Model does not contain group \"" + groupId + "\"" );
				return false;
			}

			Dictionary<IConfiguration, List<IParameter>> parametersByConfigurations = new Dictionary<IConfiguration, List<IParameter>>();
			// Collects the parameters of the group and its subgroups by configuration, so each
			// configuration is written once.
			FillParameters( group, parametersByConfigurations );

			// One device element for the drive holds one model element, and each configuration is
			// written under it; any failing configuration ends the save.
			var deviceDataElement = this.AppendDeviceDataElement( this.drive );
			var modelDataElement = this.AppendModelDataElement( deviceDataElement );
			foreach ( KeyValuePair<IConfiguration, List<IParameter>> entry in parametersByConfigurations )
			{
				IConfiguration configuration = entry.Key;
				List<IParameter> parameters = entry.Value;
				if ( false == this.AppendConfigurationData( modelDataElement, configuration, parameters ) )
				{
					return false;
				}
			}
			return true;
		}

		#endregion Save DRIVE data

		#region Save ENCODER data

		/// <summary>
		/// Writes only ID_ENCGLB_ENC2TYPE from the encoder's EEPROM configuration; a missing
		/// configuration or parameter returns false without a log message.
		/// </summary>
		private bool AppendEncoderData()
		{
			var deviceDataElement = this.AppendDeviceDataElement( this.encoder );
			var modelDataElement = this.AppendModelDataElement( deviceDataElement );
			IConfiguration eepromConfiguration = this.encoder.ParametersManager.GetElement( "MDL#DeviceParameters|CFG#Main|CFG#EEPROM" ) as IConfiguration;
			if ( null == eepromConfiguration )
			{
				return false;
			}
			IParameter enc2type = eepromConfiguration.GetParameter( "ID_ENCGLB_ENC2TYPE" );
			if ( null == enc2type )
			{
				return false;
			}
			return this.AppendConfigurationData( modelDataElement, eepromConfiguration, new List<IParameter>() { enc2type } );
		}

		// Change ENCGLB.ENC2TYPE value force generating encoder file content
		private bool ChangeEncglbEnc2type( string newValue )
		{
			// The text code is parsed and narrowed to ushort, e.g. '258' becomes 258 (0x0102). The
			// field is set before the parameter lookup, so it holds the new code even when this
			// method later returns false.
			ConvertionResult convertEnc2type = Converters.GetInt64ValueInvariant( newValue );
			this.encglbEnc2type = (ushort)convertEnc2type.Value;
			IParameter enc2type = this.encoder.ParametersManager.GetElement( "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_ENCGLB_ENC2TYPE" ) as IParameter;
			if ( null == enc2type )
			{
				this.DebugError( "Parameter ID_ENCGLB_ENC2TYPE does not exist for encoder module" );
				return false;
			}
			IExtendedAttribute attribute = enc2type.GetAttribute( VALUE_ATTRIBUTE_ID );
			if ( null == attribute )
			{
				DebugError( "Parameter ID_ENCGLB_ENC2TYPE does not have a \"Value\" attribute" );
				return false;
			}
			// Writes the code into the encoder device's Value attribute; a failure is logged and
			// returned as false.
			bool success = attribute.ChangeFrom( this.encoder, this.encglbEnc2type );

			if ( false == success )
			{
				this.DebugError( "Parameter ID_ENCGLB_ENC2TYPE could not be changed from " + attribute.AsObject() + " to " + this.encglbEnc2type );
				return false;
			}
			else
			{
				DebugInfo( "IMPORT " + enc2type.Id.PadRight( 25 ) + " new Value is " + convertEnc2type.Value.ToString().PadLeft( 11 ) + "(" + attribute.AsString() + ")" );
			}

			return true;
		}

		/// <summary>
		/// Returns an unsuccessful result when the parameter or its Value attribute is missing,
		/// otherwise the conversion of the attribute's current object value.
		/// </summary>
		private ConvertionResult GetEncglbEnc2type()
		{
			ConvertionResult returnedValue = new ConvertionResult( false );
			IParameter enc2type = this.encoder.ParametersManager.GetElement( "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_ENCGLB_ENC2TYPE" ) as IParameter;
			if ( null == enc2type )
			{
				this.DebugError( "Parameter ID_ENCGLB_ENC2TYPE does not exist for encoder module" );
				return returnedValue;
			}

			IExtendedAttribute attribute = enc2type.GetAttribute( VALUE_ATTRIBUTE_ID );
			if ( null == attribute )
			{
				this.DebugError( "Parameter ID_ENCGLB_ENC2TYPE does not have a \"Value\" attribute" );
				return returnedValue;
			}
			object attributeValue = attribute.AsObject();
			return Converters.GetInt64ValueInvariant( attributeValue );
		}

		#endregion Save ENCODER data

		#endregion SAVE

		#region LOAD

		/// <summary>
		/// Decides whether an encoder type code from an XML file is accepted by the encoder module.
		/// A code the enumerated attribute can display is accepted when its displayed text is among
		/// the possible displayed values; an unknown code is accepted only if the user agrees in
		/// the prompt. A missing parameter, a missing attribute or a non-enumerated attribute gives
		/// false.
		/// </summary>
		private bool CheckEncoderTypeIsSupported( string encoderTypeParameterId, string encoderTypeValue )
		{
			bool encoderTypeSupported = false;
			IParameter encoderTypeParameter = this.encoder.parametersManager.GetElement( "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#" + encoderTypeParameterId ) as IParameter;

			if ( null != encoderTypeParameter )
			{
				IExtendedAttribute encoderTypeAttribute = encoderTypeParameter.GetAttribute( VALUE_ATTRIBUTE_ID );
				if ( null != encoderTypeAttribute )
				{
					ParametersManager.Valorizations.Attributes.Enum.IEnumerableAttribute encoderTypeEnumeratedAttribute = encoderTypeAttribute as ParametersManager.Valorizations.Attributes.Enum.IEnumerableAttribute;
					if ( null != encoderTypeEnumeratedAttribute )
					{
						string encoderTypeDisplayed = encoderTypeEnumeratedAttribute.GetDisplayedValueFromCode( encoderTypeValue );
						if ( string.IsNullOrEmpty( encoderTypeDisplayed ) )
						{
							// Takes the text after the last underscore as the type number, e.g.
							// 'X_6' gives 6 and the name 'Resolver'; with no underscore
							// LastIndexOf returns -1 and the whole string is parsed. An unparsable
							// or unknown number leaves the prompt's name empty.
							int lastUnderscoreIndex = encoderTypeValue.LastIndexOf( '_' );
							string encoderTypeNumber = encoderTypeValue.Substring( lastUnderscoreIndex + 1 );
							long longValue;
							string encoderTypeName = string.Empty;
							if ( long.TryParse( encoderTypeNumber, out longValue ) )
							{
								if ( this.encoderNamesByEncoderValue.ContainsKey( longValue ) )
								{
									encoderTypeName = this.encoderNamesByEncoderValue[longValue];
								}
							}

							this.DebugError( "encoder type is not supported in encoder module" );
							MsgBt res = this.ShowImportToContinueMessageBox( encoderTypeName );
							// The prompt shows Yes/No buttons, and only Yes marks the type as
							// supported here.
							if ( res == MsgBt.Yes )
							{
								encoderTypeSupported = true;
							}
						}
						else
						{
							// The code's displayed text must also be one of the attribute's
							// possible displayed values, compared with ordinal string equality.
							IEnumerable<string> possibleValues = encoderTypeEnumeratedAttribute.GetPossibleDisplayedValues();
							foreach ( string element in possibleValues )
							{
								if ( element.Equals( encoderTypeDisplayed ) )
								{
									encoderTypeSupported = true;
									break;
								}
							}
						}
					}
				}
			}
			return encoderTypeSupported;
		}

		#region Load XML data

		/// <summary>
		/// Requires DeviceData elements for both device ids and an ENC2TYPE parameter element, then
		/// checks the encoder type before loading the drive and then the encoder; the first
		/// matching element is used each time.
		/// </summary>
		protected override bool LoadXmlConfiguration()
		{
			System.Xml.XmlNodeList driveDataList = this.configurationElement.SelectNodes( "DeviceData[@deviceId='" + this.drive.DeviceId + "']" );
			if ( ( null == driveDataList ) || ( driveDataList.Count <= 0 ) )
			{
				DebugError( "Configuration does not contain data for " + this.drive.DeviceId );
				return false;
			}
			System.Xml.XmlNodeList encoderDataList = this.configurationElement.SelectNodes( "DeviceData[@deviceId='" + this.encoder.DeviceId + "']" );
			if ( ( null == encoderDataList ) || ( encoderDataList.Count <= 0 ) )
			{
				DebugError( "Configuration does not contain data for " + this.encoder.DeviceId );
				return false;
			}
			// The ENC2TYPE entry is searched under every DeviceData, not only the encoder's, and
			// the first match is taken.
			System.Xml.XmlNodeList enc2type = this.configurationElement.SelectNodes( "DeviceData/ModelData/Config/Par[@setId='ID_ENCGLB_ENC2TYPE']" );
			if ( ( null == enc2type ) || ( enc2type.Count <= 0 ) )
			{
				DebugError( "Configuration does not contain data for " + this.encoder.DeviceId );
				return false;
			}
			System.Xml.XmlElement enc2typeParameterElement = enc2type[0] as System.Xml.XmlElement;
			if ( null == enc2typeParameterElement )
			{
				return false;
			}
			string encoderTypeParameterId = enc2typeParameterElement.GetAttribute( SETID_XML_ATTRIBUTE );

			// The value is read from the parameter's first child, which must be an element rather
			// than a text node.
			System.Xml.XmlElement enc2typeValueElement = enc2typeParameterElement.FirstChild as System.Xml.XmlElement;
			if ( null == enc2typeValueElement )
			{
				return false;
			}
			string encoderTypeValue;
			// A value element without attributes skips the encoder type check, and the load goes
			// on.
			if ( enc2typeValueElement.HasAttributes )
			{
				encoderTypeValue = enc2typeValueElement.GetAttribute( VALUE_XML_ATTRIBUTE );
				bool encoderTypeIsSupported = this.CheckEncoderTypeIsSupported( encoderTypeParameterId, encoderTypeValue );
				if ( false == encoderTypeIsSupported )
				{
					this.DebugError( "Encoder Type " + encoderTypeValue + "is not supported by encoder module " );
					return false;
				}
			}

			System.Xml.XmlElement driveDataElement = driveDataList[0] as System.Xml.XmlElement;
			// The drive is loaded before the encoder; if the drive load fails, the encoder is not
			// touched.
			if ( false == this.LoadDataInDevice( this.drive, driveDataElement ) )
			{
				DebugError( "No ModelData element in file \"" + this.filePath + "\" for " + this.drive.DeviceId );
				return false;
			}
			System.Xml.XmlElement encoderDataElement = encoderDataList[0] as System.Xml.XmlElement;
			if ( false == this.LoadDataInDevice( this.encoder, encoderDataElement ) )
			{
				return false;
			}
			return true;
		}

		#endregion Load XML data

		#region Load TPM data

		/// <summary>
		/// Splits lines into sections: a trimmed line in brackets starts a new section, and the
		/// non-empty lines after it become key/value pairs split at the first '='. Lines before the
		/// first header are ignored, a line without '=' gets an empty value, and a repeated header
		/// makes Dictionary.Add throw.
		/// </summary>
		private static Dictionary<string, List<KeyValuePair<string, string>>> GetSections( string[] fileContent )
		{
			int i = 0;
			Dictionary<string, List<KeyValuePair<string, string>>> sections = new Dictionary<string, List<KeyValuePair<string, string>>>();
			List<KeyValuePair<string, string>> currentSection = null;
			while ( i < fileContent.Length )
			{
				string currentLine = fileContent[i].Trim();
				if ( currentLine.StartsWith( "[" ) && currentLine.EndsWith( "]" ) )
				{
					string sectionName = currentLine.Substring( 1, currentLine.Length - 2 );
					sections.Add( sectionName, new List<KeyValuePair<string, string>>() );
					currentSection = sections[sectionName];
				}
				else if ( ( null != currentSection ) && ( false == string.IsNullOrEmpty( currentLine ) ) )
				{
					// KeyName = ParameterName lines
					string[] parts = currentLine.Split( new char[] { '=' }, 2, System.StringSplitOptions.RemoveEmptyEntries );
					// The line is trimmed as a whole but key and value are not, so 'A = 1' yields
					// key 'A ' and value ' 1'.
					string key = parts.Length > 0 ? parts[0] : string.Empty;
					if ( string.IsNullOrEmpty( key ) )
					{
						// A line that yields no key is skipped; the index is advanced here because
						// continue bypasses the increment at the end of the loop.
						i++;
						continue;
					}
					string value = parts.Length > 1 ? parts[1] : string.Empty;
					KeyValuePair<string, string> entry = new KeyValuePair<string, string>( key, value );
					currentSection.Add( entry );
				}
				i++;
			}
			return sections;
		}

		/// <summary>
		/// Reads all lines of an existing file; a path that does not exist gives an empty
		/// dictionary instead of an exception.
		/// </summary>
		private static Dictionary<string, List<KeyValuePair<string, string>>> ReadFromFile( string filePath )
		{
			if ( System.IO.File.Exists( filePath ) )
			{
				string[] fileContent = System.IO.File.ReadAllLines( filePath );
				return GetSections( fileContent );
			}
			else
			{
				return new Dictionary<string, List<KeyValuePair<string, string>>>();
			}
		}

		#endregion Load TPM data

		#endregion LOAD
	}
}
