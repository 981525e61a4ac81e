/*
 * Answers a parameter request by setting each requested index and sub-index pair to the current
 * text of its registered attribute, then writes the answered pairs out as XML. The base class
 * parses the request and rebuilds the lookup table, then calls DoXetParameters and GetResult in
 * that order. Pairs with no registered attribute are removed before the reply is built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using ArchitectureLayer.Services;

namespace Servo4Modbus
{
	/// <summary>
	/// Class for the service SystemGetParameters.
	/// </summary>
	public class GetParameters : XetParameters
	{
		// ------------------------------------------
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="serviceOwner"></param>
		// ------------------------------------------
		public GetParameters(IServiceOwner serviceOwner) : base("SystemGetParameters", serviceOwner)
		{
		}

		protected override void ClearAll()
		{
			base.ClearAll();
		}

		protected override void DoXetParameters (List<XParameter> parametersList)
		{
			// Until the topology exists the list is left unchanged, so every requested pair comes
			// back with the placeholder value "0" set during parsing.
			if (!systemDevice.TopologyCreated)
				return;

			List<XParameter> unknownParameters = new List<XParameter>();
			foreach (XParameter parameter in parametersList)
			{
				if (registeredParameters.ContainsKeys(parameter.Index, parameter.SubIndex))
					parameter.Value = registeredParameters[parameter.Index, parameter.SubIndex].AsString();
				else
					unknownParameters.Add(parameter);
			}

			// Unknown pairs are removed in a second pass because removing items from
			// parametersList inside the first foreach would break its enumerator.
			foreach (XParameter parameter in unknownParameters)
			{
				parametersList.Remove(parameter);
			}
		}

		protected override object[] GetEmptyResult()
		{
			List<XParameter> emptyList = new List<XParameter>();
			return GetResult(emptyList);
		}

		protected override object[] GetResult (List<XParameter> xetResult)
		{
			XmlDocument document = new XmlDocument();
			// With no answered pairs the document stays empty and InnerXml is an empty string, so
			// an empty request and one with only unknown pairs give the same reply.
			if (xetResult.Count > 0)
			{
				XmlElement rootElement = document.CreateElement("GetParametersRet");
				document.AppendChild(rootElement);

				XmlElement paramElement;
				foreach (XParameter parameter in xetResult)
				{
					paramElement = document.CreateElement("Param");
					rootElement.AppendChild(paramElement);
					paramElement.SetAttribute("index", parameter.Index.ToString(CultureInfo.InvariantCulture));
					paramElement.SetAttribute("subIndex", parameter.SubIndex.ToString(CultureInfo.InvariantCulture));
					paramElement.SetAttribute("value", parameter.Value);
				}
			}
			return new object[] { document.InnerXml };
		}

		protected override void RebuildAll()
		{
			base.RebuildAll();
			// The event fires on every call, even when the base class skipped the rebuild because
			// the table was already built.
			kernel.ServicesManager.NotifyEvent("OnParameterChanged", string.Empty);
		}
	}
}
