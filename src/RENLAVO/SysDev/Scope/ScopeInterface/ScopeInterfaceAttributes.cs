/*
 * Loads the scope-related attribute groups from a parameters-manager port so the scope services
 * and GUI can use them. ScopeInterfaceAttributes creates six attribute-group objects on the same
 * port and loads them together. Each group is exposed through a read-only property after
 * GetAttributes has run. ScopeChannelsConfigAttributes follows a fixed configuration path, built
 * from the scope type name given at construction, to fill ten channel slots. Each slot is a
 * ChannelAttributes pair holding a device name and a parameter path.
 */
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;
using GroupHierarchyTools;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    /// <summary>
    /// Groups the scope attribute objects; every property stays null until GetAttributes has been
    /// called.
    /// </summary>
    public class ScopeInterfaceAttributes : ScopeAttributes
    {
        #region Member variables

        /// <summary>
        /// Each group below is replaced by a new instance on every GetAttributes call, so
        /// references taken before a reload keep pointing at the previous objects.
        /// </summary>
        private ScopeConfigAttributes           scopeConfig;
        private ScopeTracesAttributes           scopeTraces;
        private ScopeTraceChannelLinksAttributes scopeTraceChannelLinks;
        private ScopeAcquisitionAttributes      scopeAcquisition;
        private ScopeServicesAttributes         scopeServices;
        private DeviceScopeAttributeMappingAttributes deviceScopeAttributeMapping;

        #endregion //Member variables

        #region Properties

        public ScopeConfigAttributes ScopeConfig
        {
            get { return scopeConfig; }
        }

        public ScopeTracesAttributes ScopeTraces
        {
            get { return scopeTraces; }
        }

        public ScopeTraceChannelLinksAttributes ScopeTraceChannelLinks
        {
            get { return scopeTraceChannelLinks; }
        }

        public ScopeAcquisitionAttributes ScopeAcquisition
        {
            get { return scopeAcquisition; }
        }

        public ScopeServicesAttributes ScopeServices
        {
            get { return scopeServices; }
        }

        public DeviceScopeAttributeMappingAttributes DeviceScopeAttributeMapping
        {
            get { return deviceScopeAttributeMapping; }
        }

        #endregion //Properties

        #region Constructor

        /// <summary>
        /// The port goes to the base class; the groups are created later in GetAttributes, which
        /// hands ScopeInterfacePM to each of them.
        /// </summary>
        public ScopeInterfaceAttributes(IParametersManagerPort scopeIntPM)
            : base(scopeIntPM)
        {
        }

        #endregion //Constructor


        #region Public methods

        // Get all Attributes and return true if everything was successful
        public override bool GetAttributes()
        {
            bool success = false;

            scopeConfig = new ScopeConfigAttributes(ScopeInterfacePM);
            scopeTraces = new ScopeTracesAttributes(ScopeInterfacePM);
            scopeTraceChannelLinks = new ScopeTraceChannelLinksAttributes(ScopeInterfacePM);
            scopeAcquisition = new ScopeAcquisitionAttributes(ScopeInterfacePM);
            scopeServices = new ScopeServicesAttributes(ScopeInterfacePM);
            deviceScopeAttributeMapping = new DeviceScopeAttributeMappingAttributes(ScopeInterfacePM);

            // The compound &= on bool does not short-circuit, so every group is loaded even after
            // an earlier one fails, and the result is true only if all six report success.
            success = scopeConfig.GetAttributes();
            success &= scopeTraces.GetAttributes();
            success &= scopeTraceChannelLinks.GetAttributes();
            success &= scopeAcquisition.GetAttributes();
            success &= scopeServices.GetAttributes();
            success &= deviceScopeAttributeMapping.GetAttributes();

            return success;
        }
        #endregion // Public methods
    }

    // This class is shared over all scope DTMs to access the parameters for the scope parametrization from the GUI
    public class ScopeChannelsConfigAttributes : ScopeAttributes
    {
        #region Member variables
        /// <summary>
        /// Sized for the Channel1 to Channel10 parameters read in GetAttributes; a slot whose
        /// parameter is not found keeps its earlier content, which is null before the first read.
        /// </summary>
        private readonly ChannelAttributes[] channelsArray = new ChannelAttributes[10];
        private readonly string scopeTypeName;
        #endregion //Member variables

        #region Properties
        public ChannelAttributes[] ChannelsArray
        {
            get { return channelsArray; }
        }
        #endregion //Properties

        #region Constructor

        public ScopeChannelsConfigAttributes(IParametersManagerPort scopeIntPM, string scTypeName)
            : base(scopeIntPM)
        {
            // Used to build the sub-configuration names: for a type name X the lookup goes
            // ScopeConfig, then XScope, then XChannels.
            scopeTypeName = scTypeName;
        }
        #endregion //Constructor
        #region Public methods

        // Get all Attributes and return true if everything was successful
        public override bool GetAttributes()
        {
           bool success = false;

           // If any level of the path is missing (model, root configuration, type name, scope or
           // channels configuration), success stays false and no slot is touched.
           if (ScopeModel != null)
           {
              IConfiguration rootC = ScopeModel.GetConfiguration("ScopeConfig");
              
              if ((rootC != null) && (scopeTypeName != null))
              {
                 IConfiguration scopeC = rootC.GetSubConfiguration(scopeTypeName + "Scope");
                 
                 if (scopeC != null)
                 {
                    IConfiguration channelsC = scopeC.GetSubConfiguration(scopeTypeName + "Channels");
                    
                    if (channelsC != null)
                    {
                       // The result ends true only if all ten channels resolve. Channel 1 sets it
                       // true, later valid channels keep it, and any missing parameter or
                       // attribute sets it false, which no later channel can undo. For example,
                       // channels 1 to 4 valid and channel 5 missing give false even when channels
                       // 6 to 10 are valid.
                       for (int channelIndex = 0; channelIndex < 10; channelIndex++)
                       {
                          IParameter chP = channelsC.GetParameter("Channel" + (channelIndex + 1));
                          
                          if (chP != null)
                          {
                             // Create Channel object.
                             channelsArray[channelIndex] = new ChannelAttributes();
                             // The as casts yield null when the returned attribute is null or is
                             // not a StringAttribute, and the check below treats that as a failed
                             // channel.
                             channelsArray[channelIndex].ParameterDeviceName = chP.GetAttribute("ParameterDeviceName") as StringAttribute;
                             channelsArray[channelIndex].ParameterPath = chP.GetAttribute("ParameterPath") as StringAttribute;

                             // Check if the Channel Information could be read from the PM
                             if ((channelsArray[channelIndex].ParameterDeviceName != null) && (channelsArray[channelIndex].ParameterPath != null))
                             {
                                if (channelIndex == 0)
                                {
                                   success = true;
                                }
                                else
                                {
                                   success = success;
                                }
                             }
                             else
                             {
                                success = false;
                             }
                          }
                          else
                          {
                             success = false;
                          }
                       }
                    }
                 }
              }
           }
           return success;
        }

        #endregion //Public methods
    }

    /// <summary>
    /// Pairs a device name with a parameter path; ScopeChannelsConfigAttributes.GetAttributes fills
    /// it from a channel parameter's attributes.
    /// </summary>
    public class ChannelAttributes
    {
        #region Properties

        // Name of the device the channel is linked to
        public StringAttribute ParameterDeviceName
        {
            get;
            set;
        }
        // The path within the device the parameter is linked to
        public StringAttribute ParameterPath
        {
            get;
            set;
        }

        #endregion //Properties
    }
}
