using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Device;
using ScopeGUI;

namespace ScopePanel.UserFunction
{
    /// <summary>
    /// A menu function of the scope: it runs on the scope brick of the DTM, once that brick has
    /// built its controller.
    /// </summary>
    public abstract class ScopeFunction : FunctionService
    {
        protected ScopeFunction(string serviceId, string functionModelId, IArchitectureElement serviceOwner)
            : base(functionModelId, serviceId, serviceOwner)
        {
        }

        /// <summary>
        /// The started scope brick of the DTM; null before it has built its controller.
        /// </summary>
        protected ScopeGUIBrick ScopeGui
        {
            get
            {
                if (kernel == null)
                {
                    return null;
                }
                IList<ScopeGUIBrick> bricks = kernel.ElementsProvider.GetElements<ScopeGUIBrick>();
                if (bricks == null || bricks.Count == 0 || bricks[0].Controller == null)
                {
                    return null;
                }
                return bricks[0];
            }
        }
    }
}
