/*
 * Base for services that handle parameters addressed by an index and sub-index pair. DoExecute
 * treats CLEAR_ALL and REBUILD_ALL as table commands, and any other text as an XML request, which
 * it parses and passes to the subclass's DoXetParameters and then GetResult. The table maps each
 * pair to a parameter's Value attribute, found by walking all sub-devices, models and
 * configurations. alreadyBuilt keeps that walk to once until the table is cleared.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using Servo4Debug;
using Tools.Collection;

namespace Servo4Modbus
{
	/// <summary>
	/// Base class for the services handling parameters identified by their index and sub index.
	/// </summary>
	public abstract class XetParameters : SynchronousService
	{
		protected readonly SystemDeviceBrick systemDevice;
		protected volatile bool alreadyBuilt;

		protected DoubleDictionnary<uint, uint, IAttribute> registeredParameters = new DoubleDictionnary<uint, uint, IAttribute>();

		protected abstract void DoXetParameters (List<XParameter> parametersList);

		protected abstract object[] GetResult (List<XParameter> xetResult);

		// ------------------------------------------
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="serviceId">The service id.</param>
		/// <param name="serviceOwner">The service owner.</param>
		// ------------------------------------------
		protected XetParameters(string serviceId, IServiceOwner serviceOwner) : base(serviceId, serviceOwner)
		{
			// systemDevice is null when the owner is not a SystemDeviceBrick, and RebuildAll needs
			// it.
			systemDevice = serviceOwner as SystemDeviceBrick;
		}

		protected virtual void ClearAll()
		{
			alreadyBuilt = false;
			registeredParameters.Clear();
		}

		/// <summary>
		/// DoEXecute.
		/// </summary>
		/// <param name="arguments">The arguments</param>
		/// <returns>An object of array containing the result.</returns>
		protected override object[] DoExecute(params object[] arguments)
		{
			// Every early exit and both table commands return the subclass's empty form;
			// GetParameters, for example, returns one empty string.
			object[] emptyResult = GetEmptyResult();

			if (arguments == null || arguments.Length < 1)
				return emptyResult;

			string command = arguments[0] as string;
			if (string.IsNullOrEmpty(command))
				return emptyResult;

			if (command == "CLEAR_ALL")
			{
				ClearAll();
			}
			else if (command == "REBUILD_ALL")
			{
				RebuildAll();
			}
			else
			{
				RebuildAll();
				List<XParameter> parametersList = GetParametersList(command);
				DoXetParameters(parametersList);
				return GetResult(parametersList);
			}

			return emptyResult;
		}

		protected virtual object[] GetEmptyResult()
		{
			return new object[0];
		}

		protected virtual void RebuildAll()
		{
			if (alreadyBuilt)
				return;

			foreach (IDeviceBrick subDevice in systemDevice.SubDevices.Values)
			{
				RebuildDevice(subDevice);
			}
			alreadyBuilt = true;
		}

		private List<XParameter> GetParametersList(string xmlBuffer)
		{
			List<XParameter> parametersList = new List<XParameter>();
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;

			try
			{
				document.LoadXml(xmlBuffer);
			}
			catch (XmlException exception)
			{
				DebugOutput.WriteException(exception);
				return parametersList;
			}

			// Param elements are matched at any depth. One with a missing or non-numeric index or
			// subIndex is logged and skipped; for example, Param index="5" subIndex="1" beside
			// Param index="x" yields only the pair 5/1.
			XmlNodeList paramNodes = document.SelectNodes("//Param");
			uint index, subIndex;
			if (paramNodes != null)
			{
				foreach (XmlElement paramNode in paramNodes)
				{
					try
					{
						index = uint.Parse(paramNode.GetAttribute("index"));
						subIndex = uint.Parse(paramNode.GetAttribute("subIndex"));
						parametersList.Add(new XParameter(index, subIndex, "0"));
					}
					catch (Exception exception)
					{
						DebugOutput.WriteException(exception);
					}
				}
			}
			return parametersList;
		}

		private void RebuildConfiguration(IConfiguration configuration)
		{
			UInt16Attribute indexAttribute, subIndexAttribute;
			IAttribute valueAttribute;
			uint index, subIndex;

			foreach (IParameter parameter in configuration.GetParameters())
			{
				indexAttribute = parameter.GetAttribute("COIndex") as UInt16Attribute;
				subIndexAttribute = parameter.GetAttribute("COSubIndex") as UInt16Attribute;
				valueAttribute = parameter.GetAttribute("Value");
				if (indexAttribute != null && subIndexAttribute != null && valueAttribute != null)
				{
					index = indexAttribute.Value;
					subIndex = subIndexAttribute.Value;
					// The first attribute found for a pair is kept and later duplicates are
					// ignored, so the walk order decides which one answers.
					if (!registeredParameters.ContainsKeys(index, subIndex))
						registeredParameters.Add(index, subIndex, valueAttribute);
				}
			}

			foreach (IConfiguration subConfiguration in configuration.GetSubConfigurations())
			{
				RebuildConfiguration(subConfiguration);
			}
		}

		private void RebuildDevice(IDeviceBrick deviceBrick)
		{
			IParametersManagerPort parametersManager = deviceBrick.ParametersManager;
			if (parametersManager != null)
			{
				foreach (IModel model in parametersManager.GetModels())
				{
					foreach (IConfiguration configuration in model.GetRootConfigurations())
					{
						RebuildConfiguration(configuration);
					}
				}
			}

			foreach (IDeviceBrick subDevice in deviceBrick.SubDevices.Values)
			{
				RebuildDevice(subDevice);
			}
		}

		/// <summary>
		/// A parameter identified by its index and sub index.
		/// </summary>
		public class XParameter
		{
			private readonly uint index;
			private readonly uint subIndex;

			public XParameter(uint index, uint subIndex, string value)
			{
				this.index = index;
				this.subIndex = subIndex;
				Value = value;
			}

			public uint Index
			{
				get { return index; }
			}

			public uint SubIndex
			{
				get { return subIndex; }
			}

			/// <summary>
			/// This starts as the placeholder from parsing and is overwritten by the subclass.
			/// Index and SubIndex are fixed at construction.
			/// </summary>
			public string Value { get; set; }
		}
	}
}
