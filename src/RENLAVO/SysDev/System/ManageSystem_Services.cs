/*
 * Three input services on the system device cover setting the current language, listing the
 * supported languages and releasing the working protocol. Each splits its work into three
 * overrides. DecodeParameters turns the raw arguments into typed values. ExecuteService calls into
 * the SystemDeviceBrick. EncodeResult turns the array ExecuteService returns into a one-element
 * array holding an XML reply string. The services share no state; each calls only the brick that
 * owns it.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using Tools;
using Tools.Xml;
using System.Xml;
using System.Globalization;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;
using System.Text;
using System.Windows.Forms;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
	/// <summary>
	/// Services related to Language management
	/// </summary>
	#region SetCurrentLanguageService

	/// <summary>
	/// Service that sets the current language of the system device.
	/// The current language determines the language of all ManMachine
	/// elements being currently displayed by the View and its brick
	/// children.
	/// </summary>
	[DefaultService(true)]
	class SetCurrentLanguageService : InputService
	{
		private SystemDeviceBrick systemDevice = null;

		public SetCurrentLanguageService(SystemDeviceBrick serviceOwner)
			: base("SetCurrentLanguage", serviceOwner)
		{
			systemDevice = serviceOwner as SystemDeviceBrick;
		}

		protected override object[] DecodeParameters(object[] parameters)
		{
			// The first parameter must be a string, or the cast throws InvalidCastException.
			string setCurrentLanguageArgsStr = (string)parameters[0];
			XmlReader setCurrentLanguageArgs = Tools.Xml.Reading.CreateXmlReader(setCurrentLanguageArgsStr, true, true, true);
			// For <SetCurrentLanguageArgs languageId="3"/> this decodes to {3}; without that
			// element or attribute GetAttribute returns null, and Int32.Parse then throws
			// ArgumentNullException.
			setCurrentLanguageArgs.ReadToFollowing("SetCurrentLanguageArgs");
			String languageIdStr = setCurrentLanguageArgs.GetAttribute("languageId");
			// Parsed with the current culture; a non-numeric value throws FormatException before
			// the reader is closed.
			Int32 languageId = Int32.Parse(languageIdStr);
			object[] decodedParameters = new object[1] { languageId };
			setCurrentLanguageArgs.Close();
			return decodedParameters;
		}

		protected override object[] ExecuteService(object[] parameters)
		{
			// The ID is passed on unchecked; any range check is left to the languages manager.
			systemDevice.languagesManager.SetCurrentLanguage((Int32)parameters[0]);
			return new object[0];
		}

		protected override object[] EncodeResult(object[] parameters)
		{
			StringBuilder builder = new StringBuilder();
			XmlWriter resultWr = Tools.Xml.Writing.CreateXmlWriter(true, true, builder);
			Tools.Xml.Writing.StartBuffer(resultWr,"SetCurrentLanguageRet", null);
			// The reply is fixed: accepted is always "True" whenever this step is reached.
			resultWr.WriteAttributeString("accepted", true.ToString());
			Tools.Xml.Writing.CloseBuffer(resultWr);
			return new object[] { builder.ToString() };
		}
	}

	#endregion

	#region GetSupportedLanguagesService

	[DefaultService(true)]
	class GetSupportedLanguagesService : InputService
	{
		private SystemDeviceBrick systemDevice = null;

		public GetSupportedLanguagesService(SystemDeviceBrick serviceOwner)
			: base("GetSupportedLanguages", serviceOwner)
		{
			systemDevice = serviceOwner as SystemDeviceBrick;
		}

		protected override object[] DecodeParameters(object[] parameters)
		{
			return new object[0];
		}

		protected override object[] ExecuteService(object[] parameters)
		{
			IEnumerable<Int32> languages = systemDevice.languagesManager.GetSupportedLanguages();
			return new object[1] { languages };
		}

		protected override object[] EncodeResult(object[] parameters)
		{
			// Expects the enumerable that ExecuteService returned; a cast failure throws here.
			IEnumerable<Int32> languages = (IEnumerable<Int32>)parameters[0];
			StringBuilder builder = new StringBuilder();
			XmlWriter resultWr = Tools.Xml.Writing.CreateXmlWriter(true, true, builder);
			Tools.Xml.Writing.StartBuffer(resultWr, "GetSupportedLanguagesRet", null);
			// One LanguageId element per ID: {1, 2} gives id="1" and id="2"; an empty set gives a
			// root element with no children.
			foreach (Int32 language in languages)
			{
				resultWr.WriteStartElement("LanguageId");
				resultWr.WriteAttributeString("id", language.ToString());
				resultWr.WriteEndElement();
			}
			Tools.Xml.Writing.CloseBuffer(resultWr);
			return new object[] { builder.ToString() };
		}
	}
	#endregion
	/// <summary>
	/// Services related to Protocol management
	/// </summary>

	#region ReleaseCurrentProtocolService

	/// <summary>
	/// Service that releases the our on the current protocol.
	/// The protocol object is released (part managed by nodes + node's managed part)
	/// Then notification is sent thanks to the SetWorkingProtocol method and the EventErroneousProtocol event 
	/// that the protocol is not working anymore
	/// </summary>
	[DefaultService(true)]
	class ReleaseCurrentProtocolService : InputService
	{
		private const string _ReleaseCurrentProtocolRetNodeName = "ReleaseCurrentProtocolRet";
		private const string _ReleasedAttributeName = "released";


		private SystemDeviceBrick systemDevice = null;

		public ReleaseCurrentProtocolService(SystemDeviceBrick serviceOwner)
			: base("ReleaseCurrentProtocol", serviceOwner)
		{
			systemDevice = serviceOwner as SystemDeviceBrick;
		}

		protected override object[] DecodeParameters(object[] parameters)
		{
			return new object[0];
		}

		protected override object[] ExecuteService(object[] parameters)
		{
			// Passing null clears the working protocol; the brick's boolean result becomes the
			// released attribute of the reply.
			bool released = systemDevice.SetWorkingProtocol(null);
			return new object[] { released };

		}

		protected override object[] EncodeResult(object[] parameters)
		{
			XmlDocument doc = new XmlDocument();

			// The declaration is appended first because XmlDocument accepts a declaration only as
			// the first node.
			XmlNode structure = doc.CreateNode(XmlNodeType.XmlDeclaration, null, null);

			doc.AppendChild(structure);

			XmlElement node = doc.CreateElement(_ReleaseCurrentProtocolRetNodeName);
			// With invariant culture a true flag is written as "True".
			node.SetAttribute(_ReleasedAttributeName, global::System.Convert.ToString(parameters[0], global::System.Globalization.CultureInfo.InvariantCulture));
			doc.AppendChild(node);

			// InnerXml gives the declaration followed by the single element, for example
			// <ReleaseCurrentProtocolRet released="True" />.
			return new object[] { doc.InnerXml };
		}
	}
	#endregion
}
