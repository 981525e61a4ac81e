/*
 * Polls a group tree's parameters from a Modbus device, one parameter per call, in a repeating
 * cycle. The constructor flattens the tree into a list of per-group parameter enumerators and
 * positions the first one. Each UpdateNextParameter call reads the current parameter over the
 * given connection and writes the result into its Value attribute as hex. It then advances,
 * switching to the next group's enumerator when one runs out. A false return marks the end of a
 * full pass; the next call starts again at the first parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Groups;
using RENLAVO.ProtMgr.Architecture;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.DefaultServicesModbus.Common;
using KernelInterfaces.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Descriptors.DataTypes;

namespace DefaultServicesModbus.Connect
{
    internal class UpdateGroup
    {
        private delegate void UpdateParam(IParameter param, string connectionId);

        private IGroup toMonitor;
        /// <summary>
        /// One enumerator per group that has parameters, in depth-first order;
        /// currentEnumeratorIndex selects the active one.
        /// </summary>
        private List < IEnumerator<IParameter> > enumerators;
        private IEnumerator<IParameter> currentEnumerator;
        private int currentEnumeratorIndex;       
        private IProtocolsManagerPort protocolManager;
        private IMessageExecutor messageExecutor;
        private IDeviceBrick deviceToUpdate;        
        private TransferConfig transferConfiguration;

        public UpdateGroup(IDeviceBrick deviceBrick, IGroup toMonitor, IProtocolsManagerPort protocolsManager,
            IMessageExecutor messageExecutor, TransferConfig transferConfiguration)
        {
            deviceToUpdate = deviceBrick;
            this.toMonitor = toMonitor;
            this.transferConfiguration = transferConfiguration;
            protocolManager = protocolsManager;
            this.messageExecutor = messageExecutor;
            
            enumerators = new List<IEnumerator<IParameter>>();
            AppendEnumerator(toMonitor);
            if (enumerators.Count != 0)
            {
                currentEnumeratorIndex = 0;
                currentEnumerator = enumerators[currentEnumeratorIndex];
                // Positions the first enumerator on its first element, since UpdateNextParameter
                // reads Current before moving; the list only holds groups with at least one
                // parameter.
                currentEnumerator.MoveNext();
            }

        }

        /// <summary>
        /// Adds a group's own parameters before recursing into its subgroups, so a parent's
        /// parameters come before its children's; a group whose parameter list is null or empty
        /// gets no enumerator.
        /// </summary>
        private void AppendEnumerator(IGroup rootGroup)
        {
            IList<IParameter> rootParams = rootGroup.GetParameters();
            if ((rootParams != null) && (rootParams.Count != 0))
            {
                enumerators.Add(rootParams.GetEnumerator());
            }
            IList<IGroup> subGroups = rootGroup.GetSubgroups();
            foreach (IGroup subGroup in subGroups)
            {
                AppendEnumerator(subGroup);
            }
        }

        /// <summary>
        /// Example: a group with p1 and p2 and a subgroup with p3 yields two enumerators;
        /// successive calls read p1 (true), p2 (true, switches to the subgroup), p3 (false, wraps
        /// to index 0). With no enumerators nothing is read and true is returned.
        /// </summary>
        public bool UpdateNextParameter(string connectionId)
        {
            bool moveNextSucceed = false;
            bool haveMore = true;
            if (currentEnumerator != null)
            {
                IParameter currentParameter = currentEnumerator.Current;          
                UpdateOneParameter(currentParameter, connectionId);
                moveNextSucceed = currentEnumerator.MoveNext();
                if (!moveNextSucceed)
                {
                    // The exhausted enumerator is rewound so it can be reused on the next pass.
                    currentEnumerator.Reset();
                    currentEnumeratorIndex++;
                    if (currentEnumeratorIndex == enumerators.Count)
                    {
                        currentEnumeratorIndex = 0;
                        haveMore = false;
                    }
                    currentEnumerator = enumerators[currentEnumeratorIndex];
                    currentEnumerator.MoveNext();
                }
            }

            return haveMore;
        }

        private void UpdateOneParameter(IParameter param, string connectionId)
        {
            // Parameters whose editing attribute is true are skipped, leaving their current value
            // untouched by the device read.
            IAttribute editingAttribute = param.GetAttribute("editing");
            bool isEditing = editingAttribute.AsBoolean();
            if (!isEditing)
            {
                IAttribute mbAddrAttribute = param.GetAttribute("mbAddress");
                string mbAddressStr = mbAddrAttribute.AsString();
                // UInt16.Parse throws if the address is not a decimal number in the range 0 to
                // 65535.
                ushort numAdr = UInt16.Parse(mbAddressStr);
                IAttribute valueAttribute = param.GetAttribute("Value");
                IDataType dataType = valueAttribute.DataType;
                ushort numReg = 1;
                // 32-bit integer types span two 16-bit registers; every other type is read as a
                // single register.
                if ((dataType.GetType() == typeof(UInt32Type)) || (dataType.GetType() == typeof(Int32Type)) || dataType is RegisterUInt32Type)
                {
                    numReg = 2;
                }
                string result = CommonSyncMBService.ReadAsHexString(protocolManager, connectionId, numAdr,
                    numReg, transferConfiguration.littleEndian, transferConfiguration.blockSize);
                if (result != null)
                {
                    // Leading zeros are stripped and letters lowercased, e.g. "00A1" becomes "a1";
                    // an all-zero read such as "0000" becomes empty and is restored to "0".
                    result = result.TrimStart(new char[] { '0' }).ToLower();
                    if (result == string.Empty)
                    {
                        result = "0";
                    }
                    valueAttribute.ChangeFromHexString(deviceToUpdate, result);
                }
            }
        }
    }
}
