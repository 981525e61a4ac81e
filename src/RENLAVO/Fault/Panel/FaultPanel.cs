/*
 * Hosts a fault screen: the panel picked in the left tree view is shown in the right-hand area,
 * and every hosted panel is coloured by a synchronization attribute read from the parameters
 * manager. Setting the "KERNEL" property looks up three attributes in the kernel's
 * ParametersManagerBrick elements and subscribes to synchronization changes. BuildLayout then
 * applies the checkbox visibility and state from those attributes. Node selection goes through
 * DisplayPanel, which also pushes the current colour pair. Unchecking the persist box asks for
 * confirmation before the new value is written back to its attribute, and Unload or Dispose drop
 * the synchronization subscription.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using RENLAVO.FM;
using RENLAVO.FM.Architecture;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using ExtGUILibrary.Panels;
using GUILibraryInterfaces.BaseClassContainer;
using static GUILibraryInterfaces.Common.PropertyModel;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Model;
using Syncfusion.Windows.Forms.Tools;

namespace RENLAVO.Fault.Panel
{
    public partial class FaultPanel : TreeViewScreenPanel
    {
        /// <summary>
        /// Property names passed to UpdatePanelProperty on hosted panels: one carries a two-colour
        /// array, the other a flag sent on every node selection.
        /// </summary>
        private const string _COLORS = "COLORS";
        private const string _EXPAND_ALL = "EXPAND_ALL";

        private const string _ENVIRONMENT_MODELID = "Environment";

        private const string _EXTRA_DATA_MODELID = "ExtraDataPM";

        /// <summary>
        /// Resolved with GetAttribute on the first brick that has the "Environment" model; the
        /// persist path below is resolved on the first brick that has the "ExtraDataPM" model,
        /// which may be a different brick.
        /// </summary>
        private const string _SYNCHRONIZATION_ATTR_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        private const string _FAULT_ROOTNAME = "Fault.";

        private const string _PERSIST_ATTR_PATH = "MDL#ExtraDataPM|CFG#ErrorStaus|ATB#Persist";

        private const string _SHOW_PERSIST_ATTR_PATH = "MDL#Environment|CFG#ApplicativeStates|ATB#ShowPersistCheckbox";

        /// <summary>
        /// Current colour pair pushed to panels. It starts as the not-synchronized pair and is
        /// switched only by OnSynchronizationChanged.
        /// </summary>
        Color mainColor, darkColor;
        readonly Color notSynchronizedMainColor = Color.FromArgb(147, 198, 227);
        readonly Color notSynchronizedDarkColor = Color.FromArgb(0, 153, 203);
        readonly Color synchronizedMainColor = Color.FromArgb(255, 205, 122);
        readonly Color synchronizedDarkColor = Color.FromArgb(254, 159, 65);

        /// <summary>
        /// Filled when "KERNEL" is set and left null when no brick provides them. BuildLayout then
        /// keeps the checkbox panel's designer visibility and leaves the box unchecked.
        /// </summary>
        private IAttribute synchronizedAttr;
        private IAttribute showPersistCheckboxAttribute;
        private IAttribute persistAttribute;

        public bool IsSynchronized
        {
            get { return isSynchronized; }
        }

        public FaultPanel()
        {
            RootConfigName = _FAULT_ROOTNAME;

            InitializeComponent();
            InitDisplayArea();

            mainColor = notSynchronizedMainColor;
            darkColor = notSynchronizedDarkColor;

            OnNodeSelected += TreeViewsTabs_OnNodeSelected;
        }

        ~FaultPanel()
        {
            OnNodeSelected -= TreeViewsTabs_OnNodeSelected;
        }

        /// <inheritdoc></inheritdoc>
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);

            // While loading is true, setting chkPersist.Checked still raises CheckedChanged, but
            // the handler returns at once, so no dialog is shown and nothing is written back to
            // the attribute.
            loading = true;
            if (showPersistCheckboxAttribute != null)
            {
                checkBoxPanel.Visible = showPersistCheckboxAttribute.AsBoolean();
            }

            if (persistAttribute != null)
            {
                chkPersist.Checked = persistAttribute.AsBoolean();
            }

            loading = false;
        }

        /// <inheritdoc></inheritdoc>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            base.SetPropertyValue(propertyName, propertyValue);

            switch (propertyName)
            {
                case "KERNEL":
                    // A null kernel only detaches the synchronization handler. A non-null one
                    // scans the bricks twice, and each loop stops at the first brick whose model
                    // exists, even if the attribute lookup there returns null.
                    kernel = (IKernel)propertyValue;
                    if (kernel == null)
                    {
                        if (synchronizedAttr == null)
                        {
                            break;
                        }

                        synchronizedAttr.ValueChanged -= OnSynchronizationChanged;
                    }
                    else
                    {
                        IList<ParametersManagerBrick> bricks = kernel.ElementsProvider.GetElements<ParametersManagerBrick>();
                        foreach (ParametersManagerBrick brick in bricks)
                        {
                            //Environement
                            IModel envModel = brick.parameterManagerPort.GetModel(_ENVIRONMENT_MODELID);
                            if (envModel != null)
                            {
                                synchronizedAttr = brick.parameterManagerPort.GetAttribute(_SYNCHRONIZATION_ATTR_PATH);
                                if (synchronizedAttr != null)
                                {
                                    synchronizedAttr.ValueChanged += OnSynchronizationChanged;

                                    // Called once right away so the colours match the attribute's
                                    // current value without waiting for a change.
                                    OnSynchronizationChanged(this, synchronizedAttr);
                                }

                                showPersistCheckboxAttribute = brick.parameterManagerPort.GetAttribute(_SHOW_PERSIST_ATTR_PATH);
                                break;
                            }
                        }

                        foreach (ParametersManagerBrick brick in bricks)
                        {
                            IModel extraDataModel = brick.parameterManagerPort.GetModel(_EXTRA_DATA_MODELID);
                            if (extraDataModel != null)
                            {
                                persistAttribute = brick.parameterManagerPort.GetAttribute(_PERSIST_ATTR_PATH);
                                break;
                            }
                        }
                    }
                    break;
                // Nothing beyond the base handling is done for client registration.
                case "REGISTER_CLIENT":
                case "UNREGISTER_CLIENT":
                    break;
                case "UPDATE_CURRENT_SELECTED_PANEL":
                    // Re-shows CurrentSelectedPanel, which also re-applies the current colours to
                    // it.
                    DisplayPanel(CurrentSelectedPanel);
                    break;
            }
        }

        public override void Unload()
        {
            base.Unload();

            OnNodeSelected -= TreeViewsTabs_OnNodeSelected;

            // Nulling the field after detaching makes the later Dispose skip its own
            // unsubscription.
            if(synchronizedAttr!=null)
            {
                synchronizedAttr.ValueChanged -= OnSynchronizationChanged;

                synchronizedAttr = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The attribute outlives a closed view, whose BeginInvoke would throw inside the
            // attribute's change event and keep its later handlers (the disconnection waiting for
            // the end of the synchronisation) from hearing it.
            if (disposing && synchronizedAttr != null)
            {
                synchronizedAttr.ValueChanged -= OnSynchronizationChanged;
            }

            base.Dispose(disposing);
        }

        #region Private methods
        private void InitDisplayArea()
        {
        }

        private delegate void InvokeDisplayPanel(IPanelContainer panelToDisplay);

        private void DisplayPanel(IPanelContainer panelToDisplay)
        {
            // Calls from another thread are queued on the UI thread with BeginInvoke and return at
            // once, so the panel appears after this call ends.
            if (InvokeRequired)
            {
                BeginInvoke(new InvokeDisplayPanel(DisplayPanel), new object[] { panelToDisplay });
                return;
            }

            // The previous panel is always removed. A null panel leaves the area empty.
            displayPanel.Controls.Clear();

            if (panelToDisplay != null)
            {
                displayPanel.Controls.Add((Control)panelToDisplay);
                UpdatePanelColors(panelToDisplay);
            }
        }

        private void TreeViewsTabs_OnNodeSelected(ExtPSTreeView trView, TreeNodeAdv selectedNode,
            IPanelContainer panel)
        {
            // The panel is re-displayed only when it differs from the current one, but the
            // expand-all property is sent on every selection.
            if (panel != CurrentSelectedPanel)
            {
                DisplayPanel(panel);
            }
            UpdatePanelProperty(panel, _EXPAND_ALL, true);
        }

        private delegate void InvokeOnSynchronizationChanged(object sender, IAttribute attribute);

        private void OnSynchronizationChanged(object sender, IAttribute attribute)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new InvokeOnSynchronizationChanged(OnSynchronizationChanged), new object[] { sender, attribute });
                return;
            }

            // Only an EnumAttribute<uint> changes state: 0 selects the not-synchronized pair and 1
            // the synchronized pair. Any other value or type keeps the previous colours, yet all
            // panels are still repainted below.
            EnumAttribute<uint> enumAttr = attribute as EnumAttribute<uint>;
            if (enumAttr != null)
            {
                if ((uint)enumAttr.AsObject() == 0)//not synchro
                {
                    isSynchronized = false;
                    mainColor = notSynchronizedMainColor;
                    darkColor = notSynchronizedDarkColor;
                }
                else if ((uint)enumAttr.AsObject() == 1)//synchro
                {
                    isSynchronized = true;
                    mainColor = synchronizedMainColor;
                    darkColor = synchronizedDarkColor;
                }
            }

            // Change colors on all panels
            foreach (String clientOwnerId in ClientOwnerIds)
            {
                // Walks every panel of every client owner, so panels not currently displayed also
                // get the new colours.
                foreach (IPanelContainer panel in PanelsListClientOwners[clientOwnerId])
                {
                    UpdatePanelColors(panel);
                }
            }
        }

        private void UpdatePanelColors(IPanelContainer panel)
        {
            // A new array is built on each call, so no panel shares the array another panel
            // received.
            Color[] colors = { mainColor, darkColor };

            if (panel != null)
            {
                UpdatePanelProperty(panel, _COLORS, colors);
            }
        }

        private void chkPersist_CheckedChanged(object sender, EventArgs e)
        {
            if (loading)
            {
                return;
            }

            // Only unchecking needs confirmation. The functions manager is looked up once from the
            // kernel's domain id and cached in functionManager.
            if (!chkPersist.Checked)
            {
                if (functionManager == null)
                {
                    functionManager = kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(kernel.DomainId +
                                                                     "#FunctionModule#FunctionModule.DD.UserFunctions");
                }
                
                MsgConf conf = new MsgConf(MsgIco.Exclamation, MsgStyle.SystemModal, MsgBt.OkCancel, Properties.Resources.Warning_Persist_Error_Status_Title);
                MsgBt res = functionManager.DisplayMessageDialogBox(conf, new List<string> {Properties.Resources.Warning_Persist_Error_Status});
                if (res == MsgBt.Cancel)
                {
                    // Re-checking raises CheckedChanged again with loading false and Checked true,
                    // so that nested call skips the dialog and writes true to the attribute before
                    // this return.
                    chkPersist.Checked = true;
                    return;
                }

            }
            persistErrorStatus = chkPersist.Checked;
            if (persistAttribute != null)
            {
                // Passes this panel as the source of the change together with the new value.
                persistAttribute.ChangeFrom(this, persistErrorStatus);
            }
        }

        #endregion

        /// <summary>
        /// False at start, matching the not-synchronized colours chosen in the constructor.
        /// </summary>
        private bool isSynchronized;
        private bool loading;
        private bool persistErrorStatus;
        private FunctionsManagerBrick functionManager;
        protected override void OnSizeChanged(EventArgs e)
        {
            // The base handler runs later on the UI thread. Before the handle exists the base
            // method is not called at all, so size changes made then raise no SizeChanged event.
            if (IsHandleCreated)
            {
                BeginInvoke((MethodInvoker)delegate { base.OnSizeChanged(e); });
            }
        }
    }
}
