/*
 * Contract for a control fed through a parameters-manager port. It accepts configuration,
 * optionally for a model id, and a model's data source. It then selects a displayed data set,
 * optionally with a label attribute. Every method returns a bool.
 */
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;

namespace ExtGUILibrary.Interfaces
{
	public interface ICtrlParameterModels
	{
		#region Methods/interface

        bool SetConfigurationPM(IParametersManagerPort paramManagerPort);

        bool SetConfigurationPM(IParametersManagerPort paramManagerPort, string modelId);

		bool SetDataSourcePM(IParametersManagerPort paramManagerPort, string modelId);

        bool SelectDisplayedData(string dataSetId);

        bool SelectDisplayedData(string dataSetId, IExtendedAttribute attribLabel);

		#endregion //Methods/interface
	}//interface ICtrlParameterModels
}//namespace ExtGUILibrary.Interfaces
