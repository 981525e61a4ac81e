using System.Xml;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
//___________________
using RENLAVO.SysDev.Architecture ;
using RENLAVO.SysDev.Properties ;

using FM = RENLAVO.FM ;

using ArchitectureLayer.Services;
using Tools;
using Xml = Tools.Xml;
using ArchitectureLayer.Architecture.Attributes;

namespace RENLAVO.SysDev.System
{
	/// <summary>
	/// Service import.
	/// </summary>
	[DefaultService(true)]
	internal class Import : InputService
	{
		private const string MULTILOADER_FORMAT = "Loader";
		private const string PS2IMPORT_FORMAT = "PS2Import";
		private const string CONVERSION_FORMAT = "Conversion";
		protected readonly SystemDeviceBrick systemDevice;

		public Import(SystemDeviceBrick serviceOwner) : base("Import", serviceOwner)
		{
			systemDevice = serviceOwner;
		}

		/// <summary>
		/// Function used to decode the parameters of the import service.
		/// </summary>
		/// <param name="parameters">
		/// parameters[0] : (string) will contain an XML buffer containing the type of the file to import and its content.
		/// </param>
		/// <returns></returns>
		protected override object[] DecodeParameters(object[] parameters)
		{
			object[] args = null;
			// Expects an ImportArg root element that has a formatId attribute; anything else
			// leaves args null.
			if((parameters.Length > 0) && (parameters[0] is string))
			{
				string textToImport = (string)parameters[0];
				try
				{
					XmlReader importArgReader = Xml.Reading.CreateXmlReader(textToImport, true, true, true);
					importArgReader.Read();
					if(importArgReader.Name == "ImportArg")
					{
						string format = string.Empty;
                        string fId = importArgReader.GetAttribute("formatId");
                        if (fId != null)
                        {
                            format = fId;
                            // The inner XML of ImportArg becomes the buffer passed to the import
                            // service matching the format.
                            args = new object[] { format, importArgReader.ReadInnerXml() };
                        }
					}
					importArgReader.Close();
				}
				catch(XmlException ex)
				{
					// Malformed XML is reported as unrecoverable and then also triggers the import
					// error dialog below.
					this.kernel.ServicesManager.NotifyError(ArchitectureLayer.Services.ErrorLevel.UNRECOVERABLE, ex.Message + "\tBUFFER TO IMPORT: " + textToImport);
				}
			}

			if(args == null)
			{
				this.systemDevice.functionManager.DisplayMessageDialogBox (new FM.MsgConf (FM.MsgIco.Error, FM.MsgStyle.SystemModal, FM.MsgBt.OK, Resources.MESSAGE_IMPORT_ERROR_TITLE), 
                    new List<string> { Resources.MESSAGE_IMPORT_ERROR });
			}

			return args;
		}

		/// <summary>
		/// Service invocation.
		/// Depending on the type of the format to import, a service is called.
		/// </summary>
        /// <remarks>
        /// The service has two arguments :
        /// - parameters[0] (string) : format of the buffer to import.
        /// - parameters[1] (string) : buffer to import.
        /// </remarks>
		protected override object[] ExecuteService(object[] parameters)
		{
			object[] result = null;

			string importType = (string)parameters[0];
			string buffer = (string)parameters[1];

			Trace.WriteLine("Import Service: importType=" + importType);
			// An unknown format matches no case and returns null.
			switch(importType)
			{
				case MULTILOADER_FORMAT:
					result = systemDevice.ExecuteSynchronousDeviceService("ImportLoaderData", buffer);
					break;
				case PS2IMPORT_FORMAT:
					result = systemDevice.ExecuteSynchronousDeviceService("ImportPS2Data", buffer);
					break;
                case CONVERSION_FORMAT:
                    result = systemDevice.ExecuteSynchronousDeviceService("ImportConversionData", buffer);
                    break;
			}

			return result;
		}

		/// <summary>
		/// Function used to encode the return buffer of the import service.
		/// </summary>
		/// <example>
		/// <ImportRet success = "false|true"/>
		/// </example>
		/// <param name="success"></param>
		/// <returns></returns>
		protected override object[] EncodeResult(object[] parameters)
		{
			object[] result = new object[1];

			// Element 0 must not be null; its ToString gives the success value, e.g. "True" for a
			// boolean.
			string success = parameters[0].ToString();

			StringBuilder buffer = new StringBuilder();
			XmlWriter importRetNode = Xml.Writing.CreateXmlWriter(true, true, buffer);

			Xml.Writing.StartBuffer(importRetNode, "ImportRet", null);
			importRetNode.WriteAttributeString("success", success);
			Xml.Writing.CloseBuffer(importRetNode);


			result[0] = buffer.ToString();
			return result;
		}

	}
}
