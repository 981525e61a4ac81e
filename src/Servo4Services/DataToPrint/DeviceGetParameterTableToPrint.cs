/*
 * Supplies the sort order and the column mapping used when parameter tables are printed, on top of
 * the base print service. The comparer sorts parameters by the text of their "Mnemo" attribute and
 * falls back to Id. For each document variable, the mapping picks a column ID from the prefix of
 * the path being printed: regular parameter groups, groups whose path contains "ModifiedEDITOR",
 * and fault data sources. Any other path maps every variable to null. For a ModifiedEDITOR group,
 * mapping the Code variable also has the system device refill that group through
 * RefreshModifiedParametersService.
 */
using System.Collections.Generic;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Servo4Debug;

namespace Servo4Services.DataToPrint
{
    /// <summary>
    /// GetParameterTableToPrint service modified for Servo4 project
    /// </summary>
    /// <remarks>Overrides GetParameterTableToPrint in the FunctionsManager
    /// Manage column Modified that displays a flag when a parameter is modified
    /// Manage Print of Modified Parameters group</remarks> 
    public class DeviceGetParameterTableToPrint : GetParameterTableToPrint
    {
        /// <summary>
        /// Orders by a string comparison of both Mnemo values only when both parameters have one.
        /// If either lacks it, for example x has a Mnemo and y has none, the pair is ordered by Id
        /// instead, so Mnemo and Id orderings can mix within one sort.
        /// </summary>
        private class Servo4ParameterComparer : Comparer<IParameter>
        {
            // Inherits from Comparer class -> implement Compare method
            public override int Compare(IParameter x, IParameter y)
            {
                var mnemo1 = x.GetAttribute("Mnemo");
                var mnemo2 = y.GetAttribute("Mnemo");

                if (mnemo1 != null && mnemo2 != null)
                {
                    return mnemo1.AsString().CompareTo(mnemo2.AsString());
                }

                return x.Id.CompareTo(y.Id);
            }
        }

        public DeviceGetParameterTableToPrint(DeviceBrick serviceOwner) :
            base(serviceOwner)
        {
        }

        /// <summary>
        /// Specific order for Parameters 
        /// overrides the ParameterComparer property in GetParameterTableToPrint
        /// </summary>
        protected override Comparer<IParameter> ParameterComparer 
        { 
            // A new comparer instance is returned on each read. It holds no state, so recreating
            // it does not change the order.
            get 
            {
                return new Servo4ParameterComparer(); 
            } 
        }

        /// <summary>
        /// Column mapping for Servo4 project
        /// Overrides the GetFdtDocumentVariableMapping of GetParameterTableToPrint
        /// </summary>
        /// <returns>The columnId to display</returns>
        protected override string GetFdtDocumentVariableMapping(GetParameterTableToPrint.eFdtDocVariable fdtDocVariable)
        {
            string columnId = null;

            // The path prefix decides the column set. A path matching neither branch leaves
            // columnId null for every variable.
            if (m_elementToPrint.Path.StartsWith("MDL#DeviceParameters|GRP#PM.Group"))
            {
                // Modified-parameter groups print only the Code and CurrentValue columns, and
                // every other variable maps to null here.
                if (m_elementToPrint.Path.Contains("ModifiedEDITOR") == true)
                {
                    switch (fdtDocVariable)
                    {
                        case eFdtDocVariable.Code:
                            columnId = "Code";
                            // the service to refresh the Modified parameters group is called
                            UpdateModifiedParametersPrintGroup(m_elementToPrint.Path);
                            break;
                        case eFdtDocVariable.CurrentValue:
                            columnId = "CurrentValue";
                            break;
                    }
                }
                else
                {
                    switch (fdtDocVariable)
                    {
                        case eFdtDocVariable.Code:
                            columnId = "Code";
                            break;
                        case eFdtDocVariable.Description:
                            columnId = "LongLabel";
                            break;
                        case eFdtDocVariable.CurrentValue:
                            columnId = "CurrentValue";
                            break;
                        case eFdtDocVariable.MinimalValue:
                            columnId = "MinValue";
                            break;
                        case eFdtDocVariable.MaximalValue:
                            columnId = "MaxValue";
                            break;
                        case eFdtDocVariable.ModifiedFSColor:
                            columnId = "Modified";
                            break;
                        default:
                            columnId = null;
                            break;
                    }
                }
            }
            else if (m_elementToPrint.Path.StartsWith("MDL#DeviceParameters|GRP#FaultDataSources"))
            {
                switch (fdtDocVariable)
                {
                    case eFdtDocVariable.Code:
                        columnId = "Code";
                        break;
                    case eFdtDocVariable.Description:
                        columnId = "Description";
                        break;
                    case eFdtDocVariable.CurrentValue:
                        // Under the board TVFault subtree, both CurrentValue and ModifiedFSColor
                        // read the "Status" column. Other fault data sources use "Value" and
                        // "CANopen" respectively.
                        if (m_elementToPrint.Path.StartsWith("MDL#DeviceParameters|GRP#FaultDataSources|GRP#FaultDataSources.TVFault.Board"))
                        {
                            columnId = "Status";
                        }
                        else
                        {
                            columnId = "Value";
                        }
                        break;
                    case eFdtDocVariable.ModifiedFSColor:
                        if (m_elementToPrint.Path.StartsWith("MDL#DeviceParameters|GRP#FaultDataSources|GRP#FaultDataSources.TVFault.Board"))
                        {
                            columnId = "Status";
                        }
                        else
                        {
                            columnId = "CANopen";
                        }
                        break;
                }

            }

            // See GetParameterTableToPrint.eFdtDocVariable enum for values
            DebugOutput.WriteInfo("DeviceGetParameterTableToPrint.GetFdtDocumentVariableMapping m_elementToPrint.Path = " + m_elementToPrint.Path
                                            + " fdtDocVariable = " + fdtDocVariable
                                            + " columnId = " + columnId);

            return columnId;
        }

        /// <summary>
        /// Asks the parent system device to run RefreshModifiedParametersService with the
        /// "MDL#DeviceParameters|CFG#EEPROM" configuration as input and the printed group path as
        /// output. That service empties the group and refills it with the parameters whose
        /// ModifiedFS flag is set. Nothing happens when the owner is not a DeviceBrick or its
        /// parent is not a SystemDeviceBrick, and the service result is ignored.
        /// </summary>
        private void UpdateModifiedParametersPrintGroup(string pathToPrint)
        {
            DeviceBrick owner = this.owner as DeviceBrick;

            if (owner != null)
            {
                SystemDeviceBrick systemDev = owner.ParentDevice as SystemDeviceBrick;

                if (systemDev != null)
                {
                    systemDev.ExecuteSynchronousDeviceService(Servo4Services.DefaultValues.RefreshModifiedParametersService.SERVICE_ID,
                        "MDL#DeviceParameters|CFG#EEPROM",
                        pathToPrint);
                }
            }
        }
    }
}
