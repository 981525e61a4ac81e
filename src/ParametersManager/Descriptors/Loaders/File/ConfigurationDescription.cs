/*
 * Describes a file's content as the values of one configuration's parameters, found in the model
 * through a stored path.
 */
using System.Collections.Generic;

using ParametersManager.Descriptors.Attributes;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Files;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Descriptors.Loaders.File
{
	internal sealed class ConfigurationDescription : ReferenceDescription
	{
		#region private fields

		private string fullPath;

		#endregion

		#region constructors

		public ConfigurationDescription(string configPath)
		{
			lock (lockObject)
			{
				fullPath = configPath;
			}
		}
		#endregion

		/// <summary>
		/// Resolves the path to a model child and casts it to IConfiguration. It then wraps each
		/// parameter's "Value" attribute, paired with the configuration, in a FileContentElement. A
		/// configuration with no parameters yields an empty list, and a child that is not a
		/// configuration makes the cast throw.
		/// </summary>
		public override IEnumerable<FileContentElement> CreateNew(IModel model)
		{
			lock (lockObject)
			{
				IElement element   = model.GetChild(fullPath);
				List<FileContentElement> result = new List<FileContentElement>();
				IConfiguration config = (IConfiguration)element;
                IAttribute currentValue = null;
                FileContentElement item = null;
                foreach (IParameter currentParam in config.GetParameters())
                {
                    currentValue = currentParam.GetAttribute("Value");
                    item = new FileContentElement(currentValue, null, config);
                    result.Add(item);
                }
				return result;
			}
			
		}
	}
}
