/*
 * Builds the dictionary of scope trace attributes, one entry each for TraceDatas1 through
 * TraceDatas40, each loaded from the parameters model. The result is true only if the model exists
 * and all forty traces load.
 */
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    // Attributes for Scope Traces
    public class ScopeTracesAttributes : ScopeAttributes
    {
        //Dictionary of Traces 1 ~ 40
        private readonly Dictionary<string, ScopeTraceAttributes> tracesDic = new Dictionary<string, ScopeTraceAttributes>();
        public Dictionary<string, ScopeTraceAttributes> TracesDic
        {
            get { return tracesDic; }
        }

        #region Constructors
        public ScopeTracesAttributes(IParametersManagerPort scopeIntPM)
            : base(scopeIntPM)
        {
        }
        #endregion

        #region Get Attributes
        public override bool GetAttributes()
        {
            bool bRetVal = false;

            if (ScopeModel != null)
            {
                // Config Services
                IConfiguration ScopeTraces = ScopeModel.GetConfiguration("ScopeTraces");

                //Fill Traces Dictionary with TraceDatas1~40
                for (int i = 1; i <= 40; i++)
                {
                    // The flag is seeded to true on the first pass so the &= below can fold all
                    // forty results into it. With no model it stays false.
                    if (i == 1)
                    {
                        bRetVal = true;
                    }

                    string traceID = "TraceDatas" + i.ToString();
                    ScopeTraceAttributes traceAttrs = new ScopeTraceAttributes(ScopeInterfacePM, traceID);
                    bRetVal &= traceAttrs.GetAttributes();
                    // Keys run from TraceDatas1 to TraceDatas40. A second GetAttributes call would
                    // add the same keys, and Dictionary.Add would throw.
                    tracesDic.Add(traceID, traceAttrs);
                }
            }
            return bRetVal;
        }
        #endregion
    }
}
