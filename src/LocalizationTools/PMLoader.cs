/*
 * Sets up a parameters manager from two fixed configuration files at construction. Each call to
 * loadModel pushes every Model element of an XML file into the manager, hands each resulting model
 * with the file name to the given IModelHandler, and then unloads it. ConsoleLog is an ILog
 * singleton that writes to the console.
 */
#region using

using System;
using System.Collections.Generic;
using System.Xml;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using LocalizationTools.PM.Architecture;

#endregion

namespace LocalizationTools
{
	public class PMLoader
	{
		#region const

		/// <summary>
		/// Relative paths, resolved against the current working directory rather than the
		/// executable's folder.
		/// </summary>
		private readonly string _CONFIG_FILE = @".\data\FmkTools\ModelViewer\CD.PM.Config";
		private readonly string _CONTEXT_FILE = @".\data\FmkTools\ModelViewer\CD.PM.Context.xml";

		#endregion

		#region "private ref"

		private ILog logger;
		private IModelHandler modelHandler;
		private IParametersManagerPort parametersManagerPort;
		private PmBrickTestInitializer pmBrickTestInitializer;

		private IDictionary<string, IModel> fileModels = new Dictionary<string, IModel>();

		#endregion

		public PMLoader(IModelHandler modelHandler_p, ILog logger_p)
		{
			logger = logger_p;
			modelHandler = modelHandler_p;
			initPM();
		}

		public void loadModel(String fileName_p)
		{
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(fileName_p);
				XmlNodeList list = doc.SelectNodes("//Model");
				foreach (XmlNode model in list)
				{
					parametersManagerPort.LoadModelFromResource(model.OuterXml, null);
				}
			}
			catch (Exception exc)
			{
				// Parsing errors are only printed; models loaded before the failure are still
				// handed to the handler below.
				Console.WriteLine("Error during models parsing : " + exc.Message);
			}

			foreach (IModel model in parametersManagerPort.GetModels())
			{
				modelHandler.handleModel(model, fileName_p);

				// Free memory
				parametersManagerPort.UnloadModel(model.Id);
			}

		}

		private void initPM()
		{
			pmBrickTestInitializer = new PmBrickTestInitializer(_CONFIG_FILE, _CONTEXT_FILE, logger);
			parametersManagerPort = pmBrickTestInitializer.parametersManagerPort;
		}
	}
	public class ConsoleLog : ILog
	{
		public static readonly ILog INSTANCE = new ConsoleLog();
		private ConsoleLog() { }
		#region ILog Members

		public void Log(string message)
		{
			Console.WriteLine(message);
		}

		#endregion
	}
}
