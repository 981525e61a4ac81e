using System;
using System.Xml;

using Jigfdt.Fdt100;

using TechnologicalKernel.DtmCore;
using ZallanexElectric.Cet.FrameDtm;
using System.IO;
using TechnologicalKernel.Shared;
using KernelInterfaces.Techno;

#region using bloc for ActiveX
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using KernelInterfaces.Architecture;
using Tools.Xml;
using System.Reflection;
using System.Diagnostics;
#endregion

namespace TechnologicalKernel.Functions
{
	/// <summary>
	/// The HMI Active X class.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public partial class HMIActiveX : UserControl, IDtmActiveXControl, IScreenContainer, ICetDtmActiveX, ICetPropertyServer, ICetEventable
	{
		/// <summary>
		/// Entries in activeXPresenterProperties marked PROPERTY are read once when the screen
		/// opens. Entries marked EVENT are subscribed to, and later arrive through Event.
		/// </summary>
		private const string SHOW_AREA_PROPERTY = "ShowArea";
		private const string WIZARD_BUTTON_PRESSED_EVENT = "ButtonPressed";

		/// <summary>
		/// Default width size
		/// </summary>
		public static int width = 500;
		/// <summary>
		/// Default height size
		/// </summary>
		public static int height = 500;

		/// <summary>
		/// Manages the manage of whether a base Dtm is being displayed
		/// </summary>
		private bool isBaseDtmView;
		/// <summary>
		/// this is the associated function call
		/// </summary>
		private HMIFunctionCall hmiFunctionCall;
		/// <summary>
		/// This is the screen associated to this active Ax
		/// </summary>
		private Control embeddedScreen;
		/// <summary>
		/// This is the Dtm that is associated to the screen.
		/// </summary>
		private IDtm dtmDevice;
		/// <summary>
		/// This refers to the presenter that must be used
		/// </summary>
		private ICetFrameActiveXPresenter activeXPresenter;
		private IScreenProvider screenProvider;

		string internalInvokeId;

		/// <summary>
		/// The keys are also the only event ids that Event forwards to the screen.
		/// </summary>
		private Dictionary<string, string> activeXPresenterProperties = new Dictionary<string, string>()
		{
			{WIZARD_BUTTON_PRESSED_EVENT,    "EVENT"},
			{SHOW_AREA_PROPERTY,    "PROPERTY"},
		};

		IDTMUIMessaging.IDtmUiMessaging dtmUIMessaging;

		IPanelLoader iHmiManager;
		IAKUIMessaging akuiMessaging;

		private delegate bool ReleasingDelegate();

		#region Constructor For ActiveX

		/// <summary>
		/// Initializes a new instance of the <see cref="HMIActiveX"/> class.
		/// </summary>
		public HMIActiveX()
		{
			InitializeComponent();
			Dock = DockStyle.Fill;
			// The static width and height set the size and a hard minimum size; Init later lowers
			// the minimum to zero once a DTM is attached.
			Size = new Size(width, height);
			MinimumSize = new Size(width, height);
		}

		/// <summary>
		/// Adds environement variable access path for dll
		/// </summary>
		private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			Assembly assemblyResolved = null;

			if (!string.IsNullOrEmpty(args.Name) && args.Name.Split(',').Length > 0)
			{
				// The assembly is looked up only by simple name, the text before the first comma,
				// in one fixed folder. If no file is found, null is returned so that normal
				// resolution carries on.
				string resolveAssemblyPath = @"d:\Temp\Nano3Dtm\" + args.Name.Split(',')[0] + ".dll";
				bool exist = File.Exists(resolveAssemblyPath);
				if (exist)
				{
					assemblyResolved = Assembly.LoadFrom(resolveAssemblyPath);
				}
			}
			return assemblyResolved;
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			SuspendLayout();
			// 
			// HMIActiveX
			// 
			MinimumSize = new Size(150, 150);
			Name = "HMIActiveX";
			Size = new Size(50, 50);
			ResumeLayout(false);
		}
		#endregion

		#region Specific IDtmActiveXControl interface implementation

		/// <summary>
		/// Gets the invoker id.
		/// </summary>
		/// <value>The invoker id.</value>
		public string InvokeId
		{
			get
			{
				return internalInvokeId;
			}
		}

		/// <summary>
		/// Initializes the specified invoke id.
		/// </summary>
		/// <param name="invokeId">The invoke id.</param>
		/// <param name="functionCall">The function call.</param>
		/// <param name="dtm">The DTM.</param>
		/// <returns></returns>
		public bool Init(string invokeId, string functionCall, IDtm dtm)
		{
			bool success = false;
			if (dtm != null)
			{
				IHMIEntryPoint hmiEntryPoint = null;
				IScreenProvider provider = null;
				try
				{
					dtmDevice = dtm;
					// The DTM must implement IHMIEntryPoint and IDtmUiMessaging. A failed cast is
					// caught, and Init then returns false.
					hmiEntryPoint = (IHMIEntryPoint)dtm;
					provider = (hmiEntryPoint).GetScreenProvider();
					dtmUIMessaging = ((IDTMUIMessaging.IDtmUiMessaging)dtm);

					MinimumSize = new Size(0, 0);
					AutoScrollMinSize = new Size(0, 0);
					// try and sent IScreenContainer to the provider
					success = Init(invokeId, functionCall, provider);
				}
				catch (Exception)
				{

				}
			}
			return success;
		}

		#endregion

		private bool Init(string invokeId, string functionCall, IScreenProvider provider)
		{
			bool success = false;
			SuspendLayout();
			internalInvokeId = invokeId;
			hmiFunctionCall = DecodeFunctionCall(functionCall);
			screenProvider = provider;

			Control screen = null;

			// Needs dtmUIMessaging from the public Init, so this overload must not be called
			// before that field is set.
			akuiMessaging = new COMConvertor(dtmUIMessaging);

			string nameToLoad = ResolveNameToLoad(); string typeToLoad = "";

			// Assembly.Load throws rather than returning null when the assembly is missing, so the
			// null check does not cover that case.
			Assembly assemblyToLoad = Assembly.Load(nameToLoad); if (assemblyToLoad != null)
			{
				typeToLoad = assemblyToLoad.GetType("HMIManager.Manager.HMIManager").FullName;
				iHmiManager = (KernelInterfaces.Architecture.IPanelLoader)assemblyToLoad.CreateInstance(typeToLoad, false, System.Reflection.BindingFlags.Default, null, new KernelInterfaces.Techno.IAKUIMessaging[1] { akuiMessaging }, null, null);
				// The help filter is installed once per DtmWrapper, by the first control opened
				// for it. Only that control sets isBaseDtmView, and only that control removes the
				// filter again in OnReadyToRelease.
				if (!((DtmWrapper)dtmDevice).HelpFilterSet && !isBaseDtmView)
				{
					iHmiManager.SetHelpFilter();
					isBaseDtmView = true;
					((DtmWrapper)dtmDevice).HelpFilterSet = true;
				}
				screen = (Control)iHmiManager.RetreiveUseOfScreen(functionCall);
			}

			if (screen != null)
			{
				Size = screen.Size;

				embeddedScreen = screen;
				// Called after embeddedScreen is set, because the presenter values are pushed
				// straight into the screen.
				SubscribeActiveXPresenterCETProperties(hmiFunctionCall.functionId);
				Control localScreen = embeddedScreen;
				localScreen.Dock = DockStyle.Fill;
				Controls.Add(localScreen);
				localScreen.SuspendLayout();
				((IScreen)embeddedScreen).Display(this, hmiFunctionCall.operationPhase);
				localScreen.ResumeLayout();
				localScreen.PerformLayout();
				success = true;
				// When no screen is returned, layout stays suspended and the method returns false.
				ResumeLayout(false);
				PerformLayout();
			}
			return success;
		}

		/// <summary>
		/// Given the current context, it resolns the name of the assembly that have to be used 
		/// </summary>
		/// <returns></returns>
		string ResolveNameToLoad()
		{
			// Loads Dtm.dll, which holds HMIManager, from beside the executing assembly, so that
			// Assembly.Load in Init can later find it by its full name.
			Assembly tempAssembly = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Dtm.dll"));
			return tempAssembly.FullName;
		}

		/// <summary>
		/// Decodes the function call.
		/// </summary>
		/// <param name="fdtFunctionCall">The FDT function call.</param>
		/// <returns></returns>
		public HMIFunctionCall DecodeFunctionCall(string fdtFunctionCall)
		{
			XmlReader input = fdtFunctionCall.CreateXmlReader(true, true, true);

			string functionId = null;
			string operationPhase = null;
			while (input.Read())
			{
				string name = input.Name;
				if (name == "FDTFunctionCall")
				{
					// Each attribute is read in its own schema namespace. A missing element or
					// attribute leaves the value null.
					functionId = input.GetAttribute("functionId", "x-schema:DTMFunctionsSchema.xml");
					operationPhase = input.GetAttribute("operationPhase", "x-schema:FDTOperationPhaseSchema.xml");
					break;
				}
			}
			return new HMIFunctionCall(functionId, operationPhase);
		}

		#region IScreenContainer Members

		private readonly object prepareReleaseSyncObject = new object();
		bool _prepareToReleaseCalled = false;
		bool disposeCalled = false;
		bool closeActiveXRequestSent = false;
		/// <summary>
		/// Prepares to release.
		/// </summary>
		/// <returns></returns>
		public bool PrepareToRelease()
		{
			bool rc = false;

			// Guards against a concurrent release. Both Dispose and the frame can reach this
			// method.
			lock (prepareReleaseSyncObject)
			{
				 
Trace.WriteLine("HMIActiveX:PrepareToRelease Start...2..before _prepareToReleaseCalled.." + _prepareToReleaseCalled);
				_prepareToReleaseCalled = true; 
Trace.WriteLine("HMIActiveX:PrepareToRelease Start...2..after _prepareToReleaseCalled.." + _prepareToReleaseCalled);
				try
				{
Trace.WriteLine("HMIActiveX:PrepareToRelease disposeCalled .." + disposeCalled);
					// Only function id "0" asks the provider for consent, and only when the
					// control is not already being disposed. If the provider refuses, the method
					// returns false and _prepareToReleaseCalled stays true.
					if (screenProvider != null && hmiFunctionCall != null && hmiFunctionCall.functionId == "0" &&
						!disposeCalled)
					{
Trace.WriteLine("HMIActiveX:PrepareToRelease BeforeCloseHMI() call");
						rc = screenProvider.BeforeCloseHMI();
Trace.WriteLine("HMIActiveX:PrepareToRelease BeforeCloseHMI() operationAccepted.." + rc);
						// do not close hmi if refused by provider
						if (!rc)
						{
							return rc;
						}
					}
Trace.WriteLine("HMIActiveX:PrepareToRelease embeddedScreen != null.." + (embeddedScreen != null));
					// The screen must be released on the thread that owns it.
					if (embeddedScreen != null && embeddedScreen.InvokeRequired)
					{
Trace.WriteLine("HMIActiveX:PrepareToRelease embeddedScree.InvokeRequired.." + embeddedScreen.InvokeRequired);
						ReleasingDelegate release = new ReleasingDelegate(ReleaseScreen);
						rc = (bool)embeddedScreen.Invoke(release);
					}
					else
					{
Trace.WriteLine("HMIActiveX:PrepareToRelease  ReleaseScreen() call");
						rc = ReleaseScreen(); 
					}

Trace.WriteLine("HMIActiveX:PrepareToRelease  activeXPresenter != null.." + (activeXPresenter != null));
					if (activeXPresenter != null)
					{
						ICetDtmCore cetDtm = dtmDevice as ICetDtmCore;
						if (cetDtm != null)
						{
							try
							{
								activeXPresenter.Unsubscribe(cetDtm.GetDtmID(), WIZARD_BUTTON_PRESSED_EVENT);

							}
							catch
							{

							}
						}
					}
					// Cleared even when unsubscribing fails, so the presenter is never
					// unsubscribed twice.
					activeXPresenter = null;
				}
				catch (Exception)
				{

				}
				// Any exception above leaves rc false, so the call is recorded as refused.
				_prepareToReleaseCalled = rc;
				return rc;
			}
		}

		/// <summary>
		/// Called when screen can be released
		/// </summary>
		public void OnReadyToRelease()
		{
			// The provider is told, and the screen reference dropped, only when this is not a
			// dispose path. During Dispose, screenProvider may already be going away.
			if (screenProvider != null && !disposeCalled)
			{
				screenProvider.OnHmiRelease(internalInvokeId);
				embeddedScreen = null;
			}
			// Throws if Init never loaded the manager, because iHmiManager is then null.
			iHmiManager.Release();
			this.Controls.Clear();
			if (isBaseDtmView)
			{
				iHmiManager.RemoveHelpFilter();
				isBaseDtmView = false;
				((DtmWrapper)dtmDevice).HelpFilterSet = false;
			}
			dtmDevice = null;
            if (akuiMessaging != null)
            {
                (akuiMessaging as COMConvertor).Dispose();
                akuiMessaging = null;
            }
		}

		/// <summary>
		/// Asks the embedded screen to release; the screen calls OnReadyToRelease once it can go.
		/// </summary>
		/// <returns>True when the screen accepted, or when there is no screen to release.</returns>
		private bool ReleaseScreen()
		{
			ArchitectureLayer.HMI.IDomainScreen screen = embeddedScreen as ArchitectureLayer.HMI.IDomainScreen;
			return screen == null || screen.Releasing();
		}

		/// <summary>
		/// Requests to release screen.
		/// </summary>
		/// <returns></returns>
		public bool RequestToReleaseScreen()
		{
			if (screenProvider != null)
			{
				// Marks that the provider drives the close, so that Dispose skips PrepareToRelease
				// and only releases the manager.
				closeActiveXRequestSent = true;
				return screenProvider.CloseHMI(InvokeId);
			}

			// This fallback runs only when no provider is present.
			return ReleaseScreen();
		}

		#endregion

		/// <summary>
		/// Clean Up any resources being used.
		/// </summary>
		/// <param name="disposing">If disposing equals true, managed resources should be disposed of.</param>
		protected override void Dispose(bool disposing)
		{
			// Must be set before PrepareToRelease so that BeforeCloseHMI is not asked for consent
			// during teardown.
			disposeCalled = true;
			if (!closeActiveXRequestSent)
			{
				PrepareToRelease();
			}
			else if (iHmiManager != null)
			{
				iHmiManager.Release();
				this.Controls.Clear();
			}
			// Dropped after the release steps above, which still need the provider.
			screenProvider = null;
			base.Dispose(disposing);

		}

		/// <summary>
		/// Com the register.
		/// </summary>
		/// <param name="t">The type.</param>
		/// <exception cref="System.Runtime.InteropServices.COMException">if registry failed.</exception>
		[System.Runtime.InteropServices.ComRegisterFunction]
		public static void ComRegister(System.Type t)
		{
			string keyName = "CLSID\\" + t.GUID.ToString("B");
			using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(keyName, true))
			{
				// The Control subkey marks the class as an ActiveX control for COM containers.
				key.CreateSubKey("Control").Close();

				using (Microsoft.Win32.RegistryKey subkey = key.CreateSubKey("MiscStatus"))
					subkey.SetValue("", "131457");

				using (Microsoft.Win32.RegistryKey subkey = key.CreateSubKey("TypeLib"))
					subkey.SetValue("", System.Runtime.InteropServices.Marshal.GetTypeLibGuidForAssembly(t.Assembly).ToString("B"));

				using (Microsoft.Win32.RegistryKey subkey = key.CreateSubKey("Version"))
				{
					System.Version v = t.Assembly.GetName().Version;
					string version = string.Format("{0}.{1}", v.Major, v.Minor);
					// An assembly without a version still registers as 1.0.
					if (version == "0.0") version = "1.0";
					subkey.SetValue("", version);
				}
			}
		}

		/// <summary>
		/// Com the unregister.
		/// </summary>
		/// <param name="t">The type.</param>
		[System.Runtime.InteropServices.ComUnregisterFunction]
		public static void ComUnregister(System.Type t)
		{
			string keyName = "CLSID\\" + t.GUID.ToString("B");
			// Removes the whole CLSID key, including the subkeys written by ComRegister.
			Microsoft.Win32.Registry.ClassesRoot.DeleteSubKeyTree(keyName);
		}

		#region Subscribing to CETPresenter properties

		/// <summary>
		/// Subscribe to events/properties supported by ActiveXPresenter
		/// </summary>
		/// <param name="functionId">ID of function to subscribe to</param>
		private void SubscribeActiveXPresenterCETProperties(string functionId)
		{
			ICetDtmCore cetDtm = dtmDevice as ICetDtmCore;
			bool getActiveXSuccessfullCall = false;
			int result = (int)EnumCetDtmResult.NOT_IMPLEMENTED;
			if (cetDtm != null)
			{
				ICetFrame cetFrame = cetDtm.GetCetFrame();
				if (cetFrame != null)
				{
					string uri;
					string value = null;
					string value1 = null;
					try
					{
						// A thrown exception and a non-SUCCESS result are both treated the same
						// way: no properties are read and no subscriptions are made.
						result = cetFrame.GetActiveXPresenter(cetDtm.GetDtmID(), functionId, this, out uri, out activeXPresenter);
						getActiveXSuccessfullCall = true;
					}
					catch (Exception)
					{
						getActiveXSuccessfullCall = false;
					}
					if (getActiveXSuccessfullCall && result == (int)EnumCetDtmResult.SUCCESS && activeXPresenter != null)
					{
						// The property list is queried only as a success gate; its returned value
						// is not used.
						int resultCode = activeXPresenter.GetProperty("PropertyList", out value);

						if (resultCode == (int)EnumCetDtmResult.SUCCESS)
						{
							foreach (KeyValuePair<string, string> kvp in activeXPresenterProperties)
							{
								if (kvp.Value == "PROPERTY")
								{
									result = activeXPresenter.GetProperty(kvp.Key, out value1);

									if (result == (int)EnumCetDtmResult.SUCCESS && embeddedScreen as IScreen != null)
									{
										(embeddedScreen as IScreen).SetPresenterProperty("PROPERTY_READ", kvp.Key, value1);
									}
								}
								else
								{
									try
									{
										result = activeXPresenter.Subscribe(cetDtm.GetDtmID(), kvp.Key, this);
										// An event subscription is reported to the screen as the
										// value "true".
										value1 = "true";
										if (result == (int)EnumCetDtmResult.SUCCESS && embeddedScreen as IScreen != null)
										{
											(embeddedScreen as IScreen).SetPresenterProperty("PROPERTY_READ", kvp.Key, value1);
										}
									}
									catch
									{
									}
								}
							}
						}
					}
					cetFrame = null;
				}
				cetDtm = null;
			}
		}
		#endregion

		#region ICetPropertyServer Members

		/// <summary>
		/// Gets the property.
		/// </summary>
		/// <param name="propID">The prop ID.</param>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		public int GetProperty(string propID, out string value)
		{
			value = null;
			ICetDtmCore cetObj = dtmDevice as ICetDtmCore;
			if (cetObj != null)
			{
				return cetObj.GetProperty(propID, out value);
			}
			else
			{
				return (int)EnumCetDtmResult.NOT_ALLOWED;
			}
		}

		#endregion

		#region ICetEventable Members

		/// <summary>
		/// Subscribes the specified target ID.
		/// </summary>
		/// <param name="targetID">The target ID.</param>
		/// <param name="propID">The prop ID.</param>
		/// <param name="target">The target.</param>
		/// <returns></returns>
		public int Subscribe(string targetID, string propID, ICetEventable target)
		{
			ICetDtmCore dtmCore = dtmDevice as ICetDtmCore;
			if (dtmCore != null)
			{
				return dtmCore.Subscribe(targetID, propID, target);
			}
			else
			{
				return (int)EnumCetDtmResult.NOT_ALLOWED;
			}
		}

		/// <summary>
		/// Unsubscribes the specified target ID.
		/// </summary>
		/// <param name="targetID">The target ID.</param>
		/// <param name="propID">The prop ID.</param>
		/// <returns></returns>
		public int Unsubscribe(string targetID, string propID)
		{
			ICetDtmCore dtmCore = dtmDevice as ICetDtmCore; ;
			if (dtmCore != null)
			{
				return dtmCore.Unsubscribe(targetID, propID);
			}
			else
			{
				return (int)EnumCetDtmResult.NOT_ALLOWED;
			}
		}

		/// <summary>
		/// Events the specified source ID.
		/// </summary>
		/// <param name="sourceID">The source ID.</param>
		/// <param name="eventID">The event ID.</param>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		public int Event(string sourceID, string eventID, string value)
		{
			// Only ids from activeXPresenterProperties reach the screen. Every call returns 0,
			// whether or not the id was forwarded.
			if (activeXPresenterProperties.ContainsKey(eventID) && embeddedScreen as IScreen != null)
			{
				(embeddedScreen as IScreen).SetPresenterProperty("PROPERTY_CHANGED", eventID, value);
			}
			return 0;
		}

		#endregion

		#region Changing the minimum associated with the UserControl

		/// <summary>
		/// Scrolls to control.
		/// </summary>
		/// <param name="activeControl">The active control.</param>
		/// <returns></returns>
		protected override Point ScrollToControl(Control activeControl)
		{
			// Returning the current display location keeps the view from scrolling when a child
			// control receives focus.
			return this.DisplayRectangle.Location;
		}

		#endregion
	}
}
