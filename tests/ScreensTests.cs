/*
 * Boots a kernel on the screens test data and opens panels the way the program does. Start has the
 * GUI manager brick load the views file, then builds an HMIManager over that brick's business UI
 * messaging through InProcessChannel, so panel requests travel over the messaging and not through
 * direct calls. Each test calls Start first. It then sets functional properties or user data on
 * the GUI manager, fetches the panel from the HMI manager, and checks what the panel shows or what
 * it sends back. Find and Click walk and press WinForms controls with no visible window, and
 * SystemDeviceCalls records what the topology dialog asks of the system device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using CommonDomain.LanguagesManager;
using CommonDomain.WizardManager.Architecture;
using CommonDomain.WizardManager.Common;
using CommonDomain.WizardManager.HMI;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView;
using ExtGUILibrary.Panels;
using GUIDeviceLibrary.SafetyPopup;
using GUIManager.Architecture;
using GUILibraryInterfaces.DialogBox;
using GUILibraryInterfaces.UIPresenter;
using ParametersManager.Architecture;
using RENLAVO.Fault.Panel;
using RENLAVO.FM.Architecture;
using RENLAVO.ParametersList.Panel;
using SYSATIX.PrintManager.Screens;
using Xunit;

namespace Tests
{
    // Plays the DTM's in-process channel between the HMI manager and the GUI manager's messaging,
    // as the DTM does for a control in its own process: the no-com requests take the same way.
    internal class InProcessChannel : KernelInterfaces.Techno.IAKUIMessaging, KernelInterfaces.Techno.INoComUIMessaging
    {
        /// <summary>
        /// Every member forwards to this messaging, including the no-com requests, so both kinds of
        /// request share one set of pending async results.
        /// </summary>
        private readonly KernelInterfaces.Techno.IAKUIMessaging business;
        public InProcessChannel(KernelInterfaces.Techno.IAKUIMessaging business) { this.business = business; }
        public IAsyncResult BeginSendMessages(KernelInterfaces.Techno.UiRequestMessage[] requests, Delegate callback, object asyncState) { return business.BeginSendMessages(requests, callback, asyncState); }
        public KernelInterfaces.Techno.UiResponseMessage[] EndSendMessages(IAsyncResult asyncResult) { return business.EndSendMessages(asyncResult); }
        public void CancelSendMessages(IAsyncResult asyncResult) { business.CancelSendMessages(asyncResult); }
        /// <summary>
        /// Reports the channel as in-process to whoever asks, whatever the business messaging
        /// itself would say.
        /// </summary>
        public bool IsMultiProc { get { return false; } }
        public event KernelInterfaces.Techno.DtmEventOccuredEventHandler DtmSpecificEventOccured
        {
            add { business.DtmSpecificEventOccured += value; }
            remove { business.DtmSpecificEventOccured -= value; }
        }
        /// <summary>
        /// No-com requests go through the ordinary BeginSendMessages with no callback and no state,
        /// and EndSendNoComMessages collects them with the ordinary EndSendMessages.
        /// </summary>
        public IAsyncResult BeginSendNoComMessages(KernelInterfaces.Techno.UiRequestMessage[] requests) { return business.BeginSendMessages(requests, null, null); }
        public KernelInterfaces.Techno.UiResponseMessage[] EndSendNoComMessages(IAsyncResult asyncResult) { return business.EndSendMessages(asyncResult); }
        /// <summary>
        /// Registration keeps nothing, so no no-com callback is ever made through this channel.
        /// </summary>
        public void RegisterNoComUICallbackMessaging(KernelInterfaces.Techno.INoComUICallBackMessaging callback) { }
        public void UnregisterNoComUICallbackMessaging(KernelInterfaces.Techno.INoComUICallBackMessaging callback) { }
    }

    // Plays the system device (RENLAVO.SysDev) for the topology dialog: it records the calls it gets.
    internal class SystemDeviceCalls : System.Runtime.Remoting.Proxies.RealProxy
    {
        /// <summary>
        /// One entry per call, in call order, written as MethodName(arg1,arg2); string.Join formats
        /// the arguments, so a bool false reads False, which is what the topology test matches.
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        public SystemDeviceCalls() : base(typeof(RENLAVO.SysDev.Architecture.ISystemDevice)) { }
        /// <summary>
        /// Every call made on the transparent proxy arrives here; nothing is forwarded anywhere,
        /// only recorded and answered.
        /// </summary>
        public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage message)
        {
            System.Runtime.Remoting.Messaging.IMethodCallMessage call = (System.Runtime.Remoting.Messaging.IMethodCallMessage)message;
            Calls.Add(call.MethodName + "(" + string.Join(",", call.InArgs) + ")");
            Type returnType = ((MethodInfo)call.MethodBase).ReturnType;
            // Value-type returns get their default, such as 0 or false, because a null result
            // cannot be unboxed into them; void and reference returns get null.
            object result = returnType.IsValueType && returnType != typeof(void) ? Activator.CreateInstance(returnType) : null;
            // No out arguments are returned (null, 0); the call context and the original call are
            // passed back so the proxy can complete the call.
            return new System.Runtime.Remoting.Messaging.ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    // Opens panels as the program does, on screenstestdata: the GUI manager brick (GUIManager) loads the
    // views file, and the HMI manager (HMIManager) asks it for each panel over the UI messaging.
    public class ScreensTests : KernelHost, IWizardProvider
    {
        /// <summary>
        /// The three fields are set by Start and stay null until a test calls it.
        /// </summary>
        private IKernel kernel;
        private GUIManagerBrick guiManager;
        private HMIManager.Manager.HMIManager hmiManager;

        public ScreensTests() : base("screenstestdata") { }

        /// <summary>
        /// Ids are prefixed with the domain and module of the test data:
        /// Brick&lt;GUIManagerBrick&gt;("GUIManager") looks up
        /// "ScreensTestDomain#ScreensTestModule#GUIManager".
        /// </summary>
        private T Brick<T>(string id) where T : class, ArchitectureLayer.Architecture.ElementsProvider.IAccessible
        {
            return kernel.ElementsProvider.GetElement<T>("ScreensTestDomain#ScreensTestModule#" + id);
        }

        private void Start()
        {
            // The kernel must be running before any brick can be looked up through its
            // ElementsProvider.
            kernel = (IKernel)StartKernel(true, "Lexium28");
            guiManager = Brick<GUIManagerBrick>("GUIManager");
            // The views file is read from the build output; loading must succeed before the HMI
            // manager can resolve any panel id, which is why it comes before the HMI manager is
            // built.
            Assert.True(guiManager.guiManagerPort.LoadGraphicalViews(new OwnerUI(guiManager, "Screens"), File.ReadAllText(Path.Combine(Bin, "screenstestdata", "Screens.Views.xml"))));
            // Built last, over the messaging of the GUI manager that has just loaded the views.
            hmiManager = new HMIManager.Manager.HMIManager(new InProcessChannel(guiManager.guiManagerPort.GetBusinessUiMessaging()));
        }

        /// <summary>
        /// Depth-first in Controls order, returning the first match. Each child is tested before
        /// its own children, so a matching container wins over matching controls inside it. Returns
        /// null when nothing matches.
        /// </summary>
        internal static T Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null) return found;
            }
            return null;
        }

        internal static void Click(Control control)
        {
            // Calls the protected OnClick through reflection, which raises the Click handlers
            // without showing the control or running a message loop.
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void APanelOpensFromTheViewsFileWithItsPresentersAndTheKernel()
        {
            Start();

            // A non-null answer shows that the views file declares a screen for the Print panel.
            Assert.NotNull(hmiManager.RetreiveUseOfScreenByPanelId("Print"));

            PrintManagerScreen panel = Assert.IsType<PrintManagerScreen>(hmiManager.GetPanel("Print"));
            Assert.IsType<HMIPresenterGeneric>(hmiManager.GetViewByPanelId("Print").Presenter);
            Assert.IsType<BusinessPresenterGeneric>(guiManager.GetPanelData("Print").Presenter);
            // The panel's KERNEL property must hold the very kernel instance that Start returned,
            // not a copy.
            Assert.Same(kernel, panel.GetPropertyValue("KERNEL"));
            // An id the views file does not declare gives null rather than an exception.
            Assert.Null(hmiManager.GetPanel("Unknown"));
            Assert.Empty(errors);
        }

        [Fact]
        public void AFunctionalPropertySetOnTheGUIManagerReachesThePanel()
        {
            Start();
            PrintManagerScreen panel = (PrintManagerScreen)hmiManager.GetPanel("Print");

            // The property reaches the panel through the messaging and not at once, hence the wait
            // below.
            guiManager.guiManagerPort.SetFunctionalProperty("Print", "Answer", 42);

            // Polls up to 100 times, 50 ms apart, about 5 s in all, and stops as soon as the panel
            // has a value.
            for (int i = 0; i < 100 && panel.GetPropertyValue("Answer") == null; i++) Thread.Sleep(50);
            Assert.Equal(42, panel.GetPropertyValue("Answer"));
        }

        [Fact]
        public void TheLanguagesManagerSwitchesToASupportedLanguageAndFallsBackTo1033()
        {
            Start();
            LanguagesManagerBrick languages = Brick<LanguagesManagerBrick>("LanguagesManager");
            // SetCurrentLanguage changes the thread's UI culture; the culture is saved here and
            // restored in finally so later tests on this thread keep theirs.
            System.Globalization.CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // The test expects 3084 to resolve to 1036, both in the manager's id and in the
                // thread culture.
                languages.SetCurrentLanguage(3084);
                Assert.Equal("1036", languages.GetCurrentLanguageId());
                Assert.Equal(1036, Thread.CurrentThread.CurrentUICulture.LCID);

                // For 1041 the test expects the fallback id 1033.
                languages.SetCurrentLanguage(1041);
                Assert.Equal("1033", languages.GetCurrentLanguageId());
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        /// <summary>
        /// Filled by OnAfterAction in the order the wizard reports its actions.
        /// </summary>
        private readonly List<string> wizardActions = new List<string>();

        string IWizardProvider.WizardSetId { get { return "Wiz"; } }
        void IWizardProvider.OnBeforeAction(CancelEventArgs cancelArgs, ACTIONTYPE actionType, string pageId, params object[] userData) { }
        /// <summary>
        /// Records each action as "actionType:pageId", for example "Next:C", and hands the user
        /// data back unchanged.
        /// </summary>
        object[] IWizardProvider.OnAfterAction(ACTIONTYPE actionType, string pageId, params object[] userData)
        {
            wizardActions.Add(actionType + ":" + pageId);
            return userData;
        }

        [Fact]
        public void TheWizardFollowsTheNextAndBackLinksOfItsPages()
        {
            Start();
            // Registering with the GUI manager and this provider lets the next line fetch the
            // Wizard panel, and the Init entry in wizardActions shows that the wizard's actions
            // come back here.
            Assert.True(Brick<WizardManagerBrick>("WizardManager").wizardPort.RegisterWizard(guiManager, this));
            WizardControl wizard = Assert.IsType<WizardControl>(hmiManager.GetPanel("Wizard"));
            // The controls exist only after BuildLayout, so Find below would otherwise return
            // null.
            wizard.BuildLayout(string.Empty);
            Syncfusion.Windows.Forms.Tools.WizardControl pages = Find<Syncfusion.Windows.Forms.Tools.WizardControl>(wizard);

            Click(pages.NextButton);
            Click(pages.BackButton);

            // Init is on A, Next from A lands on C, and Back from C returns to A, so the pages are
            // followed by their links.
            Assert.Equal(new[] { "Init:A", "Next:C", "Back:A" }, wizardActions);
            Assert.IsType<WizardPage>(pages.SelectedPage.Controls[0]);
        }

        [Fact]
        public void TheSafetyPopupShowsItsUserDataAndReturnsTheAnswer()
        {
            Start();
            // The user data is set before the panel is requested; the title and hazard text
            // checked below come from this SafetyParams.
            guiManager.guiManagerPort.SetUserDataToDialogBox("Safety", new object[] { new SafetyParams(SafetyParams.eSafetyType.Warning, "Stop", SafetyParams.ePopupButtonType.Ok_Cancel, "Motor turns", "", "", "") });
            Assert.NotNull(hmiManager.RetreiveUseOfScreenByPanelId("Safety"));
            GenericSafetyDialogBox popup = Assert.IsType<GenericSafetyDialogBox>(hmiManager.GetPanel("Safety"));
            Assert.Equal("Stop", popup.Title);
            Assert.Equal("Motor turns", popup.StatementOfHazard);

            // Presses the popup's OK button; the answer is read only after hmiManager.Release().
            Click(Find<SafetyPopupControl>(popup).Controls.Find("buttonOk", true)[0]);
            hmiManager.Release();

            // The dialog result comes back as an array whose first element is the DialogBoxResult
            // as an int.
            Assert.Equal((int)DialogBoxResult.YesOrOK, guiManager.guiManagerPort.GetDialogBoxResult("Safety")[0]);
        }

        [Fact]
        public void TheParametersListShowsTheParametersOfTheSelectedGroup()
        {
            Start();
            IParametersManagerPort device = Brick<ParametersManagerBrick>("DevicePM").parameterManagerPort;
            // Registers the device's parameters manager under the client name "Drive", passing it
            // twice, before the panel is opened.
            guiManager.guiManagerPort.SetFunctionalProperty("ParametersList", "REGISTER_CLIENT", new object[] { "Drive", device, device });
            ParametersListPanel list = Assert.IsType<ParametersListPanel>(hmiManager.GetPanel("ParametersList"));
            list.BuildLayout(string.Empty);

            ExtPSTreeView groups = list.GetTabTreeView("Groups");
            // The first group is tagged "Motion"; selecting it makes CurrentSelectedPanel the grid
            // of that group.
            Assert.Equal("Motion", (string)groups.Nodes[0].Tag);
            groups.SelectedNode = groups.Nodes[0];

            GridPanel grid = Assert.IsType<GridPanel>(list.CurrentSelectedPanel);
            // Rows are expected in the order the grid shows them, not alphabetically.
            Assert.Equal(new[] { "SpeedMax", "Torque", "SpeedMin" }, GridTests.ShownRows(Find<ExtPSGridGrouping>(grid)));
            hmiManager.Release();
        }

        [Fact]
        public void TheFaultTabShowsTheFaultGroupsAndTheFaultsOfTheSelectedOne()
        {
            Start();
            IParametersManagerPort device = Brick<ParametersManagerBrick>("DevicePM").parameterManagerPort;
            guiManager.guiManagerPort.SetFunctionalProperty("Fault", "REGISTER_CLIENT", new object[] { "Drive", device, device });
            FaultPanel faults = Assert.IsType<FaultPanel>(hmiManager.GetPanel("Fault"));
            faults.BuildLayout(string.Empty);

            ExtPSTreeView groups = faults.GetTabTreeView("Groups");
            // Two fault groups are expected; selecting the second one must fill the grid with its
            // faults only.
            Assert.Equal(2, groups.Nodes.Count);
            Assert.Equal("MotorFaults", (string)groups.Nodes[0].Tag);
            groups.SelectedNode = groups.Nodes[1];

            Assert.Equal(new[] { "Overcurrent", "Overheat" }, GridTests.ShownRows(Find<ExtPSGridGrouping>((Control)faults.CurrentSelectedPanel)));
            hmiManager.Release();
        }

        [Fact]
        public void TheTopologyDialogListsTheDevicesSettingsAndAppliesTheEditedTopology()
        {
            Start();
            IParametersManagerPort topology = Brick<ParametersManagerBrick>("DevicePM").parameterManagerPort;
            SystemDeviceCalls systemDevice = new SystemDeviceCalls();
            // The recording proxy is handed over as the system device, so every call the dialog
            // makes to it lands in systemDevice.Calls.
            guiManager.guiManagerPort.SetFunctionalProperty("Topology", "SYSTEM_DEVICE", systemDevice.GetTransparentProxy());
            guiManager.guiManagerPort.SetFunctionalProperty("Topology", "MODE", "Modify");
            guiManager.guiManagerPort.SetFunctionalProperty("Topology", "TOPOLOGY_PM", topology);
            Assert.NotNull(hmiManager.RetreiveUseOfScreenByPanelId("Topology"));
            GenericTopology.GenericTopologyPanel dialog = Assert.IsType<GenericTopology.GenericTopologyPanel>(hmiManager.GetPanel("Topology"));
            dialog.BuildLayout(string.Empty);

            GUILibrary.Controls.WindowsForms.PSComboBoxAdv encoder = Find<GUILibrary.Controls.WindowsForms.PSComboBoxAdv>(dialog);
            // The encoder combo lists the three choices in this order; index 2 picks "Sincos".
            Assert.Equal(new object[] { "None", "Resolver", "Sincos" }, encoder.Items.Cast<object>());
            encoder.SelectedIndex = 2;
            // OK applies the edit: it writes the choice into the topology parameters and calls the
            // system device.
            Click(dialog.Controls.Find("psButtonOK", true)[0]);

            // The choice ends up in the System_Temp configuration of the topology parameters.
            Assert.Equal("Sincos", topology.GetAttribute("MDL#Topology|CFG#System_Temp|PRM#Encoder|ATB#System_Encoder").AsString());
            // Only calls naming Topology are compared: the dialog must prepare for editing before
            // it applies, both times with false.
            Assert.Equal(new[] { "PrepareForEditTopology(False)", "ApplyTopology(False)" }, systemDevice.Calls.Where(c => c.Contains("Topology")));
        }

        [Fact]
        public void TheTopologyDialogsProjectNameKeepsTheSpacesBetweenItsWords()
        {
            Start();
            guiManager.guiManagerPort.SetFunctionalProperty("Topology", "SYSTEM_DEVICE", new SystemDeviceCalls().GetTransparentProxy());
            guiManager.guiManagerPort.SetFunctionalProperty("Topology", "MODE", "Create");
            guiManager.guiManagerPort.SetFunctionalProperty("Topology", "TOPOLOGY_PM", Brick<ParametersManagerBrick>("DevicePM").parameterManagerPort);
            GenericTopology.GenericTopologyPanel dialog = Assert.IsType<GenericTopology.GenericTopologyPanel>(hmiManager.GetPanel("Topology"));
            dialog.BuildLayout(string.Empty);

            // The user types the name key by key.
            Control name = dialog.Controls.Find("deviceNameValue", true)[0];
            // Appending one character at a time plays the typing, so a space must survive each
            // separate change of the text.
            foreach (char key in "My first drive")
                name.Text += key;
            Assert.Equal("My first drive", name.Text);
        }

        // "Remove project compare" hides the compare column of a grid that is not open yet: the grid keeps the hide to
        // apply when it opens, until the column is shown again.
        [Fact]
        public void AColumnHiddenBeforeTheGridOpensIsKeptForItUntilShownAgain()
        {
            Start();
            // Showing and then hiding the same column leaves only the hide stored on the panel
            // data.
            guiManager.guiManagerPort.SetFunctionalProperty("ParamGrid", "ShowColumn", "Value");
            guiManager.guiManagerPort.SetFunctionalProperty("ParamGrid", "HideColumn", "Value");
            Assert.Equal(new[] { "HideColumn" }, guiManager.GetPanelData("ParamGrid").GetFunctionnalProperties().Keys);

            // Showing the column again replaces the stored hide, so the two are never kept
            // together.
            guiManager.guiManagerPort.SetFunctionalProperty("ParamGrid", "ShowColumn", "Value");
            Assert.Equal(new[] { "ShowColumn" }, guiManager.GetPanelData("ParamGrid").GetFunctionnalProperties().Keys);
        }
    }
}
