/*
 * Models one node of a device tree. The constructor splits the identifier into a name and a label,
 * then builds one ScopeSettings for the slow scope and one for the fast scope from the parameter
 * provider. Setting ActiveScopeType walks down every descendant, so ActiveScopeSettings on each
 * node returns the settings for that type. GetSubDeviceById searches the children depth-first.
 * Child models are never added here: callers fill the list that DeviceModels returns.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Architecture;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture
{
    public class DeviceModel : IDeviceModel, IParameterModelAware
    {
        /// <summary>
        /// DeviceModels returns this same list, so callers add and remove child nodes directly in
        /// it.
        /// </summary>
        private readonly List<IDeviceModel> deviceModels;

        private ScopeType activeScopeType;

        private ScopeSettings fastScopeSettings;

        private readonly string id;

        private readonly string deviceName;

        private IDeviceModel parent;

        private ScopeSettings slowScopeSettings;

        private readonly string deviceLabel;

        public DeviceModel( string devId,
                            IParametersManagerPort deviceParameter,
                            IDeviceModel parent,
                            ServiceManager servicesManager )
        {
            deviceModels = new List<IDeviceModel>();
            this.parent = parent;
            id = devId;
            String label = null;
            // The text after the last comma becomes the name and the text before it becomes the
            // label. For example, "Axis,Drive1" gives the label "Axis" and the name "Drive1". With
            // no comma, the index is -1, Substring(0) keeps the whole id as the name, and the
            // label stays null. A leading comma, as in ",X", gives index 0, so the label falls
            // back to the name "X".
            int indexComma = devId.LastIndexOf( ',' );
            var name = devId.Substring( indexComma + 1 );
            if ( indexComma == 0 )
            {
                label = name;
            }
            else if ( indexComma > 0 )
            {
                label = devId.Substring( 0, indexComma );
            }
            deviceName = name;
            deviceLabel = label;
            // This runs last because both ScopeSettings objects receive deviceName, which must
            // already be set.
            LoadFromModel( deviceParameter, servicesManager );
        }

        public ScopeType ActiveScopeType
        {
            get
            {
                return activeScopeType;
            }
            // The value is stored without checking whether it changed, then pushed to every
            // descendant through ChangeScopeType.
            set
            {
                activeScopeType = value;
                foreach ( IDeviceModel device in deviceModels )
                {
                    ChangeScopeType( device );
                }
            }
        }

        public ScopeSettings FastScopeSettings
        {
            get
            {
                return fastScopeSettings;
            }
            set
            {
                fastScopeSettings = value;
            }
        }

        public ScopeSettings SlowScopeSettings
        {
            get
            {
                return slowScopeSettings;
            }
            set
            {
                slowScopeSettings = value;
            }
        }

        public ScopeSettings ActiveScopeSettings
        {
            get
            {
                // Any value other than SlowScope selects the fast settings.
                return ActiveScopeType == ScopeType.SlowScope ? SlowScopeSettings : FastScopeSettings;
            }
        }

        public List<IDeviceModel> DeviceModels
        {
            get
            {
                return deviceModels;
            }
        }

        public string DeviceName
        {
            get
            {
                return deviceName;
            }
        }

        public string DeviceLabel
        {
            get
            {
                return deviceLabel;
            }
        }

        public string Id
        {
            get
            {
                return id;
            }
        }

        public IDeviceModel Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }

        /// <summary>
        /// This is a pre-order, depth-first search. Each child is compared to the id, and if it
        /// does not match, that child's subtree is searched before moving to the next child. The
        /// node itself is never compared. It returns null when there are no children or no match.
        /// The match uses ordinal string equality.
        /// </summary>
        public IDeviceModel GetSubDeviceById( string subDeviceId )
        {
            IDeviceModel result = null;

            foreach ( IDeviceModel device in DeviceModels )
            {
                if ( device.Id == subDeviceId )
                {
                    result = device;
                    break;
                }
                else
                {
                    result = device.GetSubDeviceById( subDeviceId );
                    if ( result != null )
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// It always returns true. It replaces both settings objects with new instances, so
        /// references taken earlier keep pointing at the old ones.
        /// </summary>
        public bool LoadFromModel( IParametersManagerPort deviceParameterProvider, ServiceManager servicesManager )
        {
            this.SlowScopeSettings = new ScopeSettings( ScopeType.SlowScope, deviceParameterProvider, deviceName, servicesManager );
            this.FastScopeSettings = new ScopeSettings( ScopeType.FastScope, deviceParameterProvider, deviceName, servicesManager );

            return true;
        }

        /// <summary>
        /// This recursive helper assigns the type to a node and then to all nodes below it. It
        /// assumes the tree has no cycles.
        /// </summary>
        private void ChangeScopeType( IDeviceModel parentDevice )
        {
            parentDevice.ActiveScopeType = activeScopeType;

            foreach ( IDeviceModel device in parentDevice.DeviceModels )
            {
                ChangeScopeType( device );
            }
        }
    }
}
