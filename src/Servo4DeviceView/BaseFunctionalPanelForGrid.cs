/*
 * Wraps a grid control in a functional panel. The constructor seeds a set of named properties with
 * defaults through SetPropertyValue. That method stores each value in the base panel, resolves a
 * device brick when the "KERNEL" property arrives, and forwards the value to the grid returned by
 * GridPanel. Reads, updates and configuration go straight to that grid. BuildLayout and
 * DestroyLayout walk the control tree for controls implementing IControlProperties, and either
 * initialise each from its parameter in the device brick's parameters manager or destroy it.
 * Initialisation therefore reads parameters through whatever device brick the last "KERNEL"
 * assignment resolved.
 */
using System.Collections.Generic;
using GUILibraryInterfaces.BaseClassContainer;
using ParametersManager.Valorizations;
using static ParametersManager.Architecture.ParametersManagerPort;
using System.Collections;
using System.Windows.Forms;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Architecture;
using DeviceView.TabsPanel;
using GUILibraryInterfaces.FunctionalPanel;
using Servo4GraphicControls.Base;
using RENLAVO.SysDev.Architecture;

namespace Servo4DeviceView
{
    namespace Grid
    {
        /// <summary>
        /// FunctionalPanel synsthesis
        /// </summary>
        internal class BaseFunctionalPanelForGrid : FunctionalPanel
        {
            #region Constants

                                    
            /// <summary>
            /// Keys of the panel properties seeded in the constructor; each one is stored in the
            /// base and also reaches the grid once GridPanel returns one.
            /// </summary>
            protected const string _DATA_SOURCE_PMPORT_MODELID  = "DATA_SOURCE_PMPORT_MODELID";
            protected const string _DATA_SOURCE_DATASET         = "DATA_SOURCE_DATASET";
            /// <summary>
            /// Unlike the other keys, this one is public, so code outside the class hierarchy can
            /// name the filter-set property.
            /// </summary>
            public const string _DATA_SOURCE_FILTERSET         = "DATA_SOURCE_FILTERSET";
            protected const string _EXPAND_ALL                  = "EXPAND_ALL";
            protected const string _EXPAND_SUPPORTED            = "EXPAND_SUPPORTED";
            protected const string _SEARCH_SUPPORTED            = "SEARCH_SUPPORTED";
            protected const string _SEARCH                      = "SEARCH";
            protected const string _LAST_SEARCH_SUCCESSFULL     = "LAST_SEARCH_SUCCESSFULL";
            protected const string _VISIBLE_COLUMNS_ORDER       = "VISIBLE_COLUMNS_ORDER";
            protected const string _COLORS                      = "COLORS";
            protected const string _SYNCHRONIZED_STATE          = "SYNCHRONIZED_STATE";
            protected const string _DTM_THREADING_MODEL         = "DTM_THREADING_MODEL";

            #endregion

            #region private members

            /// <summary>
            /// Resolved from the kernel's element provider when the "KERNEL" property is assigned;
            /// InitialiseServoControls looks up parameters through its ParametersManager.
            /// </summary>
            private DeviceBrick deviceBrick;

            #endregion

            #region Properties

            /// <summary>
            /// Returns null here, so SetPropertyValue skips forwarding until a subclass overrides
            /// this property with its grid.
            /// </summary>
            protected virtual Servo4Grid GridPanel
            {
                get
                {
                    return null;
                }
            }

            #endregion

            #region Constructors
            
            /// <summary>
            /// Each default is stored through the virtual SetPropertyValue below, so a subclass
            /// GridPanel that already returns a grid at this point receives the defaults too.
            /// </summary>
            protected BaseFunctionalPanelForGrid()
            {
                KeyValuePair<IParametersManagerPort, string> pmPort = new KeyValuePair<IParametersManagerPort, string>();
                KeyValuePair<string, KeyValuePair<string, string>> search = new KeyValuePair<string, KeyValuePair<string, string>>();
                Dictionary<string, string> visibleColumnsOrder = new Dictionary<string, string>();
                Dictionary<string, string> dataSourceFilterSet = new Dictionary<string, string>();
                this.SetPropertyValue(_DATA_SOURCE_PMPORT_MODELID, pmPort);
                this.SetPropertyValue(_DATA_SOURCE_DATASET, "");
                this.SetPropertyValue(_EXPAND_ALL, false);
                this.SetPropertyValue(_EXPAND_SUPPORTED, false);
                // Colors start as null, while the collection-valued properties start as empty
                // instances.
                this.SetPropertyValue(_COLORS, null);
                this.SetPropertyValue(_SEARCH_SUPPORTED, false);
                this.SetPropertyValue(_LAST_SEARCH_SUCCESSFULL, false);
                this.SetPropertyValue(_SEARCH, search);
                this.SetPropertyValue(_VISIBLE_COLUMNS_ORDER, visibleColumnsOrder);
                this.SetPropertyValue(_SYNCHRONIZED_STATE, false);
                this.SetPropertyValue(_DTM_THREADING_MODEL, "");
                this.SetPropertyValue(_DATA_SOURCE_FILTERSET, dataSourceFilterSet);
            }

            #endregion

            #region Methods            

            /// <summary>
            /// Keeps repeated BuildLayout calls from initialising the servo controls more than once
            /// until DestroyLayout clears it.
            /// </summary>
            private bool panelBuilt;

            public override void BuildLayout(string context)
            {
                base.BuildLayout(context);

                // Example: BuildLayout, BuildLayout, DestroyLayout, BuildLayout initialises the
                // controls on the first and fourth calls only.
                if (!panelBuilt)
                {
                    InitialiseServoControls(true);
                }

                panelBuilt = true;
            }

            public override void DestroyLayout()
            {
                // Cleared so the next BuildLayout initialises the controls again; the servo
                // controls are destroyed before the base teardown is called.
                panelBuilt = false;
                InitialiseServoControls(false);
                base.DestroyLayout();
            }

            /// <summary>
            /// Depth-first search. A control implementing IControlProperties is taken and its own
            /// children are not searched; any other control is searched recursively. An exception
            /// while walking a child collection is swallowed, so that branch adds nothing. An empty
            /// collection yields an empty list.
            /// </summary>
            protected static IEnumerable<IControlProperties> GetServoControls(Control.ControlCollection controls)
            {
                List<IControlProperties> servoControls = new List<IControlProperties>();

                foreach (Control control in controls)
                {
                    if (control is IControlProperties)
                    {
                        servoControls.Add(control as IControlProperties);
                    }
                    else
                    {
                        try
                        {
                            servoControls.AddRange(GetServoControls(control.Controls));
                        }
                        catch
                        { }
                    }
                }

                return servoControls;
            }
            
            protected void InitialiseServoControls(bool init)
            {
                foreach(var control in GetServoControls(this.Controls))
                {
                    var baseControl = (BaseControl)control;

                    if (baseControl != null)
                    {
                        if (init)
                        {
                            // The element found under the control's ParameterFullPath is used only
                            // if it is an IParameter; otherwise the control is left uninitialised.
                            var paramater = deviceBrick.ParametersManager.GetElement(control.ParameterFullPath) as IParameter;

                            if (paramater != null)
                            {
                                baseControl.InitializeFromParameter(paramater);
                            }
                        }
                        else
                        {
                            // With init false, every found control is destroyed whether or not it
                            // was initialised earlier.
                            baseControl.Destroy();
                        }
                    }

                }
            }

            #endregion

            #region Methods            

            /// <summary>
            /// The value is stored in the base first, then "KERNEL" re-resolves the device brick,
            /// and finally the same name and value go to the grid if there is one.
            /// </summary>
            public override void SetPropertyValue(string propertyName, object propertyValue)
            {
                 base.SetPropertyValue(propertyName, propertyValue);

                 switch (propertyName)
                 {
                     case "KERNEL":
                         if (kernel != null)
                         {
                             // The lookup key is the kernel's DomainId followed by
                             // "#DEV#Drive#DeviceModule.DD.Device"; an element that is not a
                             // DeviceBrick leaves deviceBrick null.
                             deviceBrick = kernel.ElementsProvider.GetElement(kernel.DomainId + "#DEV#Drive#DeviceModule.DD.Device") as DeviceBrick;
                         }
                         break;
                     default:
                         break;
                 }                

                if (GridPanel != null)
                {
                    GridPanel.SetPropertyValue(propertyName, propertyValue);
                }
            }

            /// <summary>
            /// Reads come only from the grid, not from the values this panel stored in the base.
            /// </summary>
            public override object GetPropertyValue(string propertyName)
            {

                return  GridPanel.GetPropertyValue(propertyName);
            }

            /// <summary>
            /// The result is whatever the grid reports for the update.
            /// </summary>
            public override bool UpdatePropertyValue(string propertyName, object propertyValue)
            {
                return GridPanel.UpdatePropertyValue(propertyName, propertyValue);
            }

            /// <summary>
            /// The grid gets the current kernel before it is handed the configuration buffer.
            /// </summary>
            public override void SetConfiguration(string buffer)
            {
                GridPanel.SetKernel(kernel);
                GridPanel.SetConfiguration(buffer);            
            }                            
               
            #endregion
        }
    }
}
