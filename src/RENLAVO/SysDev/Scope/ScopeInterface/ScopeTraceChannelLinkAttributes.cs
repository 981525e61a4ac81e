using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using System.Collections.Generic;
using System.Diagnostics;
namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    /// <summary>
    /// Resolves, for one scope channel link, its ActiveTrace attribute and its Trace1 to Trace4
    /// attributes.
    /// </summary>
    public class ScopeTraceChannelLinkAttributes : ScopeAttributes
    {
        #region fields
        /// <summary>
        /// The scope channel link number
        /// </summary>
        private readonly int scopeChannelLinkNumber = -1;
        /// <summary>
        /// Keys run from 1 to 4; a value is null when the matching TraceN attribute is missing or
        /// is not a StringAttribute.
        /// </summary>
        private readonly Dictionary<int, StringAttribute> tracesAttrsDic = new Dictionary<int, StringAttribute>();
        #endregion

        #region properties
        /// <summary>
        /// Gets the active trace attribute of the channel link parameter.
        /// </summary>
        /// <value>
        /// The active trace attribute.
        /// </value>
        public Int32Attribute ActiveTraceAttr
        {
            get
            {
                return activeTraceAttr;
            }
        }
        /// <summary>
        /// Gets the dictionary trace/attribute of the channel link parameter.
        /// </summary>
        /// <value>
        /// The traces attrs dic.
        /// </value>
        public Dictionary<int, StringAttribute> TracesAttrsDic
        {
            get { return tracesAttrsDic; }
        }

        #endregion

        #region fields
        /// <summary>
        /// The active trace attribute
        /// </summary>
        private Int32Attribute activeTraceAttr;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopeTraceChannelLinkAttributes"/> class.
        /// </summary>
        /// <param name="scopeIntPM">The scope int pm.</param>
        /// <param name="scpChannelLinkNumber">The SCP channel link number.</param>
        public ScopeTraceChannelLinkAttributes(
               IParametersManagerPort scopeIntPM
            , int scpChannelLinkNumber
            ) : base(scopeIntPM)
        {
            this.scopeChannelLinkNumber = scpChannelLinkNumber;
        }

        /// <summary>
        /// Gets the attributes.
        /// </summary>
        /// <returns></returns>
        public override bool GetAttributes()
        {
            bool success = false;
            if (ScopeModel != null)
            {
                IConfiguration channelLinksConf = ScopeModel.GetConfiguration("ScopeTraceChannelLinks");

                if (channelLinksConf != null)
                {
                    // The parameter name is built from the link number, e.g. 2 gives
                    // "ChannelLink2".
                    IParameter channelLinkParam = channelLinksConf.GetParameter("ChannelLink" + this.scopeChannelLinkNumber);
                    if (channelLinkParam != null)
                    {
                        activeTraceAttr = channelLinkParam.GetAttribute("ActiveTrace") as Int32Attribute;
                        if (activeTraceAttr != null)
                            success = true;
                        StringAttribute stringAttr;
                        // Every slot is added even when its attribute is missing. Calling
                        // GetAttributes twice throws ArgumentException on the duplicate key.
                        for (int i = 1; i <= 4; i++)
                        {
                            stringAttr = channelLinkParam.GetAttribute("Trace" + i) as StringAttribute;
                            tracesAttrsDic.Add(i, stringAttr);
                            // Success needs ActiveTrace and all four traces; any missing one makes
                            // the result false.
                            if (stringAttr != null)
                                success = success;
                            else
                                success = false;
                        }
                    }
                }
            }
            return success;
        }
    }
}
