// Stand-in for the FDT frame application: creates the DTM from its ProgId, drives its functions, hosts its ActiveX controls and answers what the DTM asks of its frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Linq;
using Jigfdt.COMInterop;
using Jigfdt.Fdt100;
using ZallanexElectric.Cet.FrameDtm;

namespace Frame
{
    public class FrameWindow : Form, IFdtContainer, IDtmEvents, IDtmEvents2, IFdtActiveX, IFdtActiveX2, IFdtDialog, IFdtTopology, ICetFrame, IDtmSingleDeviceDataAccessEvents
    {
        public string SystemTag = "Lexium28_1";
        private const string OperationPhase = "engineering";
        private const string UserInfo = "<FDT xmlns=\"x-schema:FDTUserInformationSchema.xml\"><FDTUserInformation projectName=\"Frame\" userName=\"frame\" userLevel=\"planningEngineer\"/></FDT>";

        public readonly ConcurrentQueue<string> Log = new ConcurrentQueue<string>();
        public readonly Dictionary<string, bool> Functions = new Dictionary<string, bool>();
        public bool Interactive = true;
        /// <summary>Without a user, the text typed into the text boxes of a dialog before its accept button answers.</summary>
        public string DialogInput;
        /// <summary>Without a user, what is done in a dialog (its control) before its accept button answers.</summary>
        public Action<Control> DialogUser;
        public string Bus = "canopen";
        /// <summary>The import and export format that the frame names to the DTM, or null for its default format.</summary>
        public string Format;
        public string ProjectFile;

        private readonly TextBox logPane = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, WordWrap = false };
        /// <summary>The lines that the log pane has not shown yet: it shows them a few times a second, as the drive's polling writes many.</summary>
        private readonly ConcurrentQueue<string> paneLines = new ConcurrentQueue<string>();
        private readonly Timer paneTimer = new Timer { Interval = 250 };
        private readonly ToolStripMenuItem functionsMenu = new ToolStripMenuItem("Functions");
        private readonly Dictionary<string, Form> controlWindows = new Dictionary<string, Form>();
        private readonly Dictionary<string, string> properties = new Dictionary<string, string>();
        private readonly HashSet<string> finishedInvokes = new HashSet<string>();
        /// <summary>The DTM's subscriptions to the frame's properties, by property id.</summary>
        private readonly Dictionary<string, ICetEventable> subscribers = new Dictionary<string, ICetEventable>();
        /// <summary>The frame's properties that tell a compare: its mode (PROJECT_COMPARE, DOWNLOAD_COMPARE, UPLOAD_COMPARE) and the compared project's name.</summary>
        private static readonly string[] CompareProperties = { "CompareMode", "ProjectCompareName" };
        private int invokeIds;
        private bool online;
        private FrameWindow compared;

        public object Dtm { get; private set; }

        /// <summary>The windows that host the DTM's open controls.</summary>
        public IEnumerable<Form> ControlWindows
        {
            get { return controlWindows.Values; }
        }

        /// <summary>The drive behind the communication channel, once the frame went online.</summary>
        public SimulatedDrive Drive { get; private set; }

        public FrameWindow()
        {
            Text = "Frame";
            Width = 900;
            Height = 600;
            MenuStrip menu = new MenuStrip();
            menu.Items.Add(new ToolStripMenuItem("Project", null,
                new ToolStripMenuItem("Save", null, (s, e) => Save(ProjectFile ?? "project.xml")),
                // The file to load is not saved into when the DTM asks to be saved before its release.
                new ToolStripMenuItem("Load", null, (s, e) => { string file = ProjectFile ?? "project.xml"; ProjectFile = null; Release(); Start(file); }),
                new ToolStripMenuItem("Export data set...", null, (s, e) => AskFile(new SaveFileDialog(), null, Export)),
                new ToolStripMenuItem("Export Loader file...", null, (s, e) => AskFile(new SaveFileDialog(), "Loader", Export)),
                new ToolStripMenuItem("Import data set...", null, (s, e) => AskFile(new OpenFileDialog(), null, Import)),
                new ToolStripMenuItem("Import Loader file...", null, (s, e) => AskFile(new OpenFileDialog(), "Loader", Import)),
                new ToolStripMenuItem("Documentation", null, (s, e) => Documentation()),
                new ToolStripMenuItem("Exit", null, (s, e) => Close())));
            menu.Items.Add(functionsMenu);
            menu.Items.Add(new ToolStripMenuItem("Communication", null,
                new ToolStripMenuItem("Connect the drive", null, (s, e) => GoOnline()),
                new ToolStripMenuItem("Release the communication", null, (s, e) => GoOffline()),
                new ToolStripMenuItem("Upload from the drive", null, (s, e) => Upload()),
                new ToolStripMenuItem("Download to the drive", null, (s, e) => Download()),
                new ToolStripMenuItem("Compare with the drive", null, (s, e) => CompareWithDrive()),
                new ToolStripMenuItem("Online compare with the drive", null, (s, e) => OnlineCompare())));
            menu.Items.Add(new ToolStripMenuItem("Language", null,
                new ToolStripMenuItem("English", null, (s, e) => SetLanguage(1033)),
                new ToolStripMenuItem("French", null, (s, e) => SetLanguage(1036))));
            Controls.Add(logPane);
            paneTimer.Tick += (s, e) => ShowPaneLines();
            paneTimer.Start();
            Controls.Add(menu);
            MainMenuStrip = menu;
            FormClosing += (s, e) => Release();
        }

        private IDtm Idtm
        {
            get { return (IDtm)Dtm; }
        }

        /// <summary>Creates the DTM and takes it to the configured state, as a frame does.</summary>
        public bool Start(string projectFile)
        {
            // The DTM's threads reach the frame through its window, as they would a frame's user-interface thread.
            CreateHandle();
            Dtm = Activator.CreateInstance(FindProgId("Lexium28"));
            Write("created " + Dtm.GetType().FullName + " from ProgId Lexium28");
            UCOMIPersistPropertyBag persist = (UCOMIPersistPropertyBag)Dtm;
            if (projectFile == null)
            {
                Call("InitNew()", () => { persist.InitNew(); return "done"; });
            }
            else
            {
                ProjectFile = projectFile;
                Call("Load(" + projectFile + ")", () => { persist.Load(PropertyBag.LoadFile(projectFile), null); return "done"; });
            }
            lock (properties)
            {
                foreach (string name in CompareProperties.Where(name => !properties.ContainsKey(name)))
                {
                    properties[name] = "";
                }
                properties["fdtDomainId"] = "FDT";
            }
            bool ok = Call("Environment", () => Idtm.Environment(SystemTag, this)) is true;
            Call("SetFrameCallback", () => ((ICetDtmCore)Dtm).SetFrameCallback(SystemTag, this));
            if (projectFile == null)
            {
                ok &= Call("InitNew(deviceType)", () => Idtm.InitNew(DeviceType())) is true;
            }
            Call("SetLanguage", () => Idtm.SetLanguage(CultureInfo.CurrentUICulture.LCID));
            ok &= Call("Config", () => Idtm.Config(UserInfo)) is true;
            LoadFunctions();
            return ok;
        }

        public static Type FindProgId(string progId)
        {
            Assembly dtmAssembly = Assembly.Load("Dtm");
            Type[] types;
            try
            {
                types = dtmAssembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
            }
            return types.First(t => t.GetCustomAttributes(typeof(ProgIdAttribute), false).Cast<ProgIdAttribute>().Any(a => a.Value == progId));
        }

        private string DeviceType()
        {
            string information = Call("GetInformation", () => ((IDtmInformation)Dtm).GetInformation()) as string;
            XElement deviceType = null;
            if (!string.IsNullOrEmpty(information))
            {
                deviceType = XElement.Parse(information).Descendants().FirstOrDefault(e => e.Name.LocalName == "DtmDeviceType");
            }
            if (deviceType == null)
            {
                XNamespace fdt = "x-schema:FDTDataTypesSchema.xml";
                deviceType = new XElement("DtmDeviceType", new XElement(fdt + "VersionInformation", new XAttribute("name", "Lexium28")));
            }
            return new XElement("FDT", new XAttribute(XNamespace.Xmlns + "fdt", "x-schema:FDTDataTypesSchema.xml"), deviceType).ToString();
        }

        private void LoadFunctions()
        {
            Functions.Clear();
            functionsMenu.DropDownItems.Clear();
            // A function change queued before the release finds no DTM.
            string list = Dtm == null ? null : Call("GetFunctions", () => Idtm.GetFunctions(new XElement("FDT", new XAttribute("operationPhase", OperationPhase)).ToString())) as string;
            if (string.IsNullOrEmpty(list))
            {
                return;
            }
            foreach (XElement function in XElement.Parse(list).Descendants().Where(e => e.Name.LocalName.EndsWith("Function")))
            {
                // A frame leaves the functions that the DTM marks hidden off its menu.
                XAttribute hidden = function.Elements().Where(e => e.Name.LocalName == "Status").Select(e => e.Attribute("hidden")).FirstOrDefault();
                string enabled = function.Elements().Where(e => e.Name.LocalName == "Status").Select(e => (string)e.Attribute("enabled")).FirstOrDefault();
                if ((string)hidden == "1" || (string)hidden == "true")
                {
                    continue;
                }
                string id = (string)function.Attribute("functionId");
                string label = (string)function.Attribute("label") ?? function.Attributes().FirstOrDefault(a => a.Name.LocalName == "name")?.Value ?? id;
                Functions[id] = (string)function.Attribute("hasGUI") == "true" || (string)function.Attribute("hasGUI") == "1";
                functionsMenu.DropDownItems.Add(label, null, (s, e) => OpenFunction(id)).Enabled = enabled != "0" && enabled != "false";
            }
            Write("functions: " + string.Join(", ", Functions.Keys));
        }

        public static string FunctionCall(string functionId)
        {
            XNamespace call = "x-schema:DTMFunctionCallSchema.xml";
            return new XElement(call + "FDT",
                new XAttribute(XNamespace.Xmlns + "func", "x-schema:DTMFunctionsSchema.xml"),
                new XAttribute(XNamespace.Xmlns + "ops", "x-schema:FDTOperationPhaseSchema.xml"),
                new XElement(call + "FDTFunctionCall",
                new XAttribute(XName.Get("functionId", "x-schema:DTMFunctionsSchema.xml"), functionId),
                new XAttribute(XName.Get("operationPhase", "x-schema:FDTOperationPhaseSchema.xml"), OperationPhase))).ToString();
        }

        /// <summary>Opens the function's control, or invokes the function when it has no user interface.</summary>
        public bool OpenFunction(string functionId)
        {
            bool hasGui;
            string functionCall = FunctionCall(functionId);
            if (!Functions.TryGetValue(functionId, out hasGui) || hasGui)
            {
                if (ShowControl(functionCall, false))
                {
                    return true;
                }
            }
            string invokeId = NewInvokeId();
            bool started = Call("InvokeFunctionRequest(" + functionId + ")", () => Idtm.InvokeFunctionRequest(invokeId, functionCall)) is true;
            // Without a user the frame waits for the function's end, handling the screens it opens meanwhile.
            DateTime end = DateTime.Now.AddSeconds(20);
            while (started && !Interactive && !Finished(invokeId) && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return started;
        }

        private bool Finished(string invokeId)
        {
            lock (finishedInvokes)
            {
                return finishedInvokes.Contains(invokeId);
            }
        }

        private string NewInvokeId()
        {
            return "invoke" + System.Threading.Interlocked.Increment(ref invokeIds);
        }

        private bool ShowControl(string functionCall, bool modal)
        {
            if (InvokeRequired)
            {
                return (bool)Invoke(new Func<string, bool, bool>(ShowControl), functionCall, modal);
            }
            string progId = Call("GetActiveXProgId", () => ((IDtmActiveXInformation)Dtm).GetActiveXProgId(functionCall)) as string;
            if (string.IsNullOrEmpty(progId))
            {
                return false;
            }
            Control control = (Control)Activator.CreateInstance(FindProgId(progId));
            string invokeId = NewInvokeId();
            if (!(Call("Init(" + invokeId + ")", () => ((IDtmActiveXControl)control).Init(invokeId, functionCall, Idtm)) is true))
            {
                control.Dispose();
                return false;
            }
            // The panels that the control shows, for the log.
            Write("shows " + string.Join(", ", Descendants(control).Where(c => c is UserControl).Select(c => c.GetType().FullName).Distinct()));
            Form window = new Form { Text = progId + " " + invokeId, ClientSize = control.Size };
            control.Dock = DockStyle.Fill;
            window.Controls.Add(control);
            window.FormClosing += (s, e) => e.Cancel = !(Call("PrepareToRelease(" + invokeId + ")", () => ((IDtmActiveXControl)control).PrepareToRelease()) is true);
            window.FormClosed += (s, e) => controlWindows.Remove(invokeId);
            controlWindows[invokeId] = window;
            if (Interactive && modal)
            {
                // Under Mono a button's dialog result closes the window before the button's click handlers answer: the DTM
                // closes its dialogs itself. A closed dialog is not disposed by itself: its control hands the answer on when disposed.
                foreach (Button button in Descendants(control).OfType<Button>())
                {
                    button.DialogResult = DialogResult.None;
                }
                window.ShowDialog(this);
                window.Dispose();
            }
            else if (!modal)
            {
                // Without a user too, so its screens load.
                window.Show(this);
            }
            else if (modal)
            {
                // Without a user the dialog's accept button answers.
                foreach (Control child in new[] { window }.Concat(Descendants(window)))
                {
                    child.Handle.ToString();
                }
                foreach (TextBoxBase box in Descendants(control).OfType<TextBoxBase>().Where(box => DialogInput != null))
                {
                    box.Text = DialogInput;
                }
                DialogUser?.Invoke(control);
                Button accept = Descendants(control).OfType<Button>().FirstOrDefault(b => b.DialogResult == DialogResult.OK);
                if (accept != null)
                {
                    Write("dialog " + progId + " -> " + accept.Name);
                    typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(accept, new object[] { EventArgs.Empty });
                }
                // As a modal loop does, the messages are handled until the control asks to be closed.
                DateTime end = DateTime.Now.AddSeconds(10);
                while (controlWindows.ContainsKey(invokeId) && DateTime.Now < end)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
            }
            return true;
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }

        public bool Save(string projectFile)
        {
            PropertyBag bag = new PropertyBag();
            Call("Save(" + projectFile + ")", () => { ((UCOMIPersistPropertyBag)Dtm).Save(bag, true, true); return bag.Count + " value(s)"; });
            bool ok = bag.Count > 0;
            if (ok)
            {
                bag.SaveFile(projectFile);
                ProjectFile = projectFile;
            }
            return ok;
        }

        /// <summary>Asks the DTM for its documentation (the printable data chosen for it, with its stylesheet).</summary>
        public string Documentation()
        {
            return Call("GetDocumentation", () => ((IDtmDocumentation)Dtm).GetDocumentation(new XElement("FDT").ToString())) as string;
        }

        /// <summary>Asks the DTM to change its language; its open screens follow.</summary>
        public bool SetLanguage(int lcid)
        {
            return Call("SetLanguage(" + lcid + ")", () => Idtm.SetLanguage(lcid)) is true;
        }

        public bool GoOnline()
        {
            Drive = Drive ?? new SimulatedDrive(Bus, Write);
            int logged = Log.Count;
            online = Call("SetCommunication(" + Bus + ")", () => Idtm.SetCommunication(Drive)) is true;
            // Without a user the frame waits for the connection to settle: the DTM then changes its functions,
            // twice when connect first rebuilds the topology from the drive, so the frame waits for a quiet half second.
            DateTime end = DateTime.Now.AddSeconds(30);
            int changes = 0;
            DateTime changed = DateTime.Now;
            while (online && !Interactive && DateTime.Now < end && !ConnectionSettled(logged, ref changes, ref changed))
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return online;
        }

        private bool ConnectionSettled(int logged, ref int changes, ref DateTime changed)
        {
            int count;
            lock (Log)
            {
                count = Log.Skip(logged).Count(line => line == "event OnFunctionChanged");
            }
            if (count != changes)
            {
                changes = count;
                changed = DateTime.Now;
            }
            return changes > 0 && DateTime.Now - changed > TimeSpan.FromMilliseconds(500);
        }

        /// <summary>Uploads the drive's values into the DTM; without a user the frame waits for the upload's end.</summary>
        public bool Upload()
        {
            return Transfer("Upload", invokeId => ((IDtmOnlineParameter)Dtm).UploadRequest(invokeId, ""));
        }

        /// <summary>Downloads the DTM's values into the drive; without a user the frame waits for the download's end.</summary>
        public bool Download()
        {
            return Transfer("Download", invokeId => ((IDtmOnlineParameter)Dtm).DownloadRequest(invokeId, ""));
        }

        private bool Transfer(string name, Func<string, bool> request)
        {
            int logged = Log.Count;
            bool started = Call(name + "Request", () => request(NewInvokeId())) is true;
            DateTime end = DateTime.Now.AddSeconds(30);
            while (started && !Interactive && DateTime.Now < end && !Logged(logged, "event On" + name + "Finished"))
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return Logged(logged, "event On" + name + "Finished True");
        }

        /// <summary>Exports the DTM's data into the file, through the frame's stream, in the format that the frame names.</summary>
        public bool Export(string file)
        {
            NameFormat();
            return Call("Export(" + file + ")", () => { using (FrameStream stream = new FrameStream(File.Create(file))) return ((IDtmImportExport)Dtm).Export(stream); }) is true;
        }

        /// <summary>Imports the file's data into the DTM, through the frame's stream, in the format that the frame names.</summary>
        public bool Import(string file)
        {
            NameFormat();
            return Call("Import(" + file + ")", () => { using (FrameStream stream = new FrameStream(File.OpenRead(file))) return ((IDtmImportExport)Dtm).Import(stream); }) is true;
        }

        private void NameFormat()
        {
            lock (properties)
            {
                properties["ImportExportFormat"] = Format;
            }
        }

        private void AskFile(FileDialog dialog, string format, Func<string, bool> job)
        {
            Format = format;
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                job(dialog.FileName);
            }
            dialog.Dispose();
        }

        private bool Logged(int logged, string line)
        {
            lock (Log)
            {
                return Log.Skip(logged).Any(l => l.StartsWith(line));
            }
        }

        /// <summary>Compares the project with the drive: a second instance of the DTM uploads the drive, and the project's DTM compares its data with it, in the compare mode that the frame tells. True when they are the same.</summary>
        public bool CompareWithDrive(string mode = "PROJECT_COMPARE")
        {
            SetProperty("CompareMode", mode);
            SetProperty("ProjectCompareName", "Drive");
            compared = new FrameWindow { Interactive = false, Bus = Bus, SystemTag = SystemTag + "_drive", Drive = Drive };
            bool same = compared.Start(null) && compared.GoOnline() && compared.Upload()
                && Call("InitCompare(" + compared.SystemTag + ")", () => ((IDtmDiagnosis)Dtm).InitCompare(compared.SystemTag)) is true
                && Call("Compare", () => ((IDtmDiagnosis)Dtm).Compare()) is true;
            Call("ReleaseCompare", () => ((IDtmDiagnosis)Dtm).ReleaseCompare());
            compared.Release();
            compared = null;
            return same;
        }

        /// <summary>Compares the project with the drive online (the DTM reads the drive itself); gives the DTM's result document.</summary>
        public string OnlineCompare()
        {
            return Call("OnlineCompare", () => ((IDtmOnlineDiagnosis)Dtm).Compare()) as string;
        }

        /// <summary>Changes one of the frame's properties and tells the DTM that subscribed to it.</summary>
        public void SetProperty(string propID, string value)
        {
            ICetEventable target;
            lock (properties)
            {
                properties[propID] = value;
                subscribers.TryGetValue(propID, out target);
            }
            target?.Event("FDT", propID, value);
        }

        public bool GoOffline()
        {
            int logged = Log.Count;
            // The DTM tells when it is ready to release the communication; meanwhile the frame handles the dialogs it opens.
            bool preparing = Call("PrepareToReleaseCommunication", () => Idtm.PrepareToReleaseCommunication()) is true;
            DateTime end = DateTime.Now.AddSeconds(30);
            while (preparing && DateTime.Now < end && !Logged(logged, "event OnPreparedToReleaseCommunication"))
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            online = !(Call("ReleaseCommunication", () => Idtm.ReleaseCommunication()) is true);
            return !online;
        }

        /// <summary>Closes the controls and releases the DTM.</summary>
        public void Release()
        {
            foreach (Form window in controlWindows.Values.ToList())
            {
                window.Close();
            }
            if (Dtm != null && online)
            {
                GoOffline();
            }
            if (Dtm != null)
            {
                Call("PrepareToRelease", () => Idtm.PrepareToRelease());
                Dtm = null;
            }
        }

        /// <summary>A frame that is disposed releases its DTM first.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Release();
            }
            base.Dispose(disposing);
        }

        private object Call(string name, Func<object> call)
        {
            try
            {
                object result = call();
                Write(name + " -> " + result);
                return result;
            }
            catch (Exception e)
            {
                Write(name + " failed: " + e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message);
                return null;
            }
        }

        public void Write(string line)
        {
            // The DTM writes from its worker threads too: one line at a time.
            lock (Log)
            {
                Log.Enqueue(line);
                Console.WriteLine(line);
                // Without a user the log pane is not shown: the console has the log.
                if (!Interactive)
                {
                    return;
                }
                paneLines.Enqueue(line);
            }
        }

        private void ShowPaneLines()
        {
            System.Text.StringBuilder lines = new System.Text.StringBuilder();
            string line;
            while (paneLines.TryDequeue(out line))
            {
                lines.AppendLine(line);
            }
            if (lines.Length > 0)
            {
                logPane.AppendText(lines.ToString());
            }
        }

        // IFdtContainer
        public bool SaveRequest(string systemTag)
        {
            Write("event SaveRequest " + systemTag);
            return ProjectFile == null || Save(ProjectFile);
        }

        public bool LockDataSet(string systemTag)
        {
            Write("event LockDataSet " + systemTag);
            return true;
        }

        public bool UnlockDataSet(string systemTag)
        {
            Write("event UnlockDataSet " + systemTag);
            return true;
        }

        // IDtmEvents, IDtmEvents2, IDtmSingleDeviceDataAccessEvents
        public void OnErrorMessage(string systemTag, string errorMessage) { Write("event OnErrorMessage " + errorMessage); }
        public void OnProgress(string systemTag, string title, short percent, bool ongoing) { Write("event OnProgress " + title + " " + percent + "%"); }
        public void OnParameterChanged(string systemTag, string parameter) { Write("event OnParameterChanged " + parameter); }
        public void OnOnlineStateChanged(string systemTag, bool online) { Write("event OnOnlineStateChanged " + online); }
        public void OnFunctionChanged(string systemTag) { Write("event OnFunctionChanged"); if (IsHandleCreated) BeginInvoke(new Action(LoadFunctions)); }
        public void OnInvokedFunctionFinished(string invokeId, bool success) { Write("event OnInvokedFunctionFinished " + invokeId + " " + success); lock (finishedInvokes) finishedInvokes.Add(invokeId); }
        public void OnApplicationClosed(string invokeId) { Write("event OnApplicationClosed " + invokeId); }
        public void OnUploadFinished(string invokeId, bool success) { Write("event OnUploadFinished " + success); }
        public void OnDownloadFinished(string invokeId, bool success) { Write("event OnDownloadFinished " + success); }
        public void OnPreparedToRelease(string systemTag) { Write("event OnPreparedToRelease"); }
        public void OnPreparedToReleaseCommunication(string systemTag) { Write("event OnPreparedToReleaseCommunication"); }
        public void OnStateChanged(string systemTag, string stateTransition) { Write("event OnStateChanged " + stateTransition); }
        public void OnItemListResponse(string invokeId, string itemList) { Write("event OnItemListResponse " + itemList); }

        // IFdtActiveX, IFdtActiveX2
        public bool OpenActiveXControlRequest(string systemTag, string functionCall)
        {
            return ShowControl(functionCall, false);
        }

        public bool OpenDialogActiveXControlRequest(string systemTag, string functionCall)
        {
            return ShowControl(functionCall, true);
        }

        public bool CloseActiveXControlRequest(string invokeId)
        {
            Form window;
            if (controlWindows.TryGetValue(invokeId, out window))
            {
                window.BeginInvoke(new Action(window.Close));
            }
            return window != null;
        }

        // IFdtDialog: shows the message; without a user the default button answers.
        public string UserDialog(string systemTag, string userMessage)
        {
            XElement message = XElement.Parse(userMessage).Descendants().First(e => e.Name.LocalName == "FDTUserMessage");
            string text = string.Join(Environment.NewLine, message.Descendants().Where(e => e.Name.LocalName == "TextLine").Select(e => e.Attributes().First().Value));
            string answer = ((string)message.Attribute("messageDefault") ?? "buttonOk").Replace("button", "");
            MessageBoxButtons buttons;
            if (Interactive && Enum.TryParse(((string)message.Attribute("messageButtons") ?? "").Replace("buttons", ""), true, out buttons))
            {
                answer = MessageBox.Show(this, text, (string)message.Attribute("title"), buttons).ToString();
            }
            Write("dialog '" + text + "' -> " + answer);
            return new XElement("FDT", new XElement("FDTUserMessage", new XAttribute("resultMessage", "button" + answer), new XAttribute("resultStatus", "ok"))).ToString();
        }

        // IFdtTopology: the project holds this one DTM, and the one it is compared with.
        public string GetParentNodes(string systemTag)
        {
            return "<FDT/>";
        }

        public IDtm GetDtmForSystemTag(string systemTag)
        {
            return systemTag == SystemTag ? Idtm : compared != null && systemTag == compared.SystemTag ? (IDtm)compared.Dtm : null;
        }

        public bool ReleaseDtmForSystemTag(string systemTag)
        {
            return true;
        }

        // ICetFrame: the frame's properties, and the events on them.
        public int GetProperty(string propID, out string value)
        {
            lock (properties)
            {
                if (propID == "PropertyList")
                {
                    value = new XElement("PropertyList", properties.Keys.Select(name => new XElement("Property", new XAttribute("name", name)))).ToString();
                    return (int)EnumCetDtmResult.SUCCESS;
                }
                return properties.TryGetValue(propID, out value) ? (int)EnumCetDtmResult.SUCCESS : (int)EnumCetDtmResult.NOT_IMPLEMENTED;
            }
        }

        public int Subscribe(string targetID, string propID, ICetEventable target)
        {
            Write("cet Subscribe " + targetID + " " + propID);
            lock (properties)
            {
                subscribers[propID.Substring(propID.LastIndexOf(':') + 1)] = target;
            }
            return (int)EnumCetDtmResult.SUCCESS;
        }

        public int Unsubscribe(string targetID, string propID)
        {
            return (int)EnumCetDtmResult.SUCCESS;
        }

        public int Event(string sourceID, string eventID, string value)
        {
            lock (properties)
            {
                properties[eventID] = value;
            }
            Write("cet Event " + eventID);
            return (int)EnumCetDtmResult.SUCCESS;
        }

        public int GetActiveXPresenter(string dtmID, string functionID, ICetDtmActiveX activeX, out string uri, out ICetFrameActiveXPresenter presenter)
        {
            uri = null;
            presenter = null;
            return (int)EnumCetDtmResult.NOT_IMPLEMENTED;
        }
    }
}
