/*
 * Holds the scope's configuration state. This includes a slow and a fast scope description, a pool
 * of trace slots and a list of channel links, all read from the "ExtraDataPM" parameter model by
 * LoadModel and rebuilt by ReLoadModel. Trace slots are never created during acquisition or
 * import; they move between the Free, Acquired and Imported types. GetFreeTrace hands slots to
 * channels, reclaiming an imported slot when none is free, and the import path claims free slots
 * for traces read from XML files. The DtmId, UsedDevices and ActiveScopeType setters write back
 * through attributes that only LoadModel or ReLoadModel assign, so one of those must run first.
 * Update and cleared events from each slot are relayed through this object's own events.
 */
using System.Collections.Generic;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Globalization;
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Services;
using Tools.Xml;

namespace ScopeGUI.Architecture.ScopeModel
{
    /// <summary>
    /// The configuration for the scope
    /// </summary>
    public sealed class ScopeConfiguration : IScopeConfiguration, IDisposable
    {
        /// <summary>
        /// Cached string of the "DtmId" attribute, read in LoadModel and written back through
        /// dtmIdAttribute by the DtmId setter.
        /// </summary>
        private string dtmId;
        /// <summary>
        /// Comma-separated device names kept in step with usedDeviceAttribute. AddToUsedDevices and
        /// RemovedFromUsedDevices rebuild it and assign it through the UsedDevices property.
        /// </summary>
        private string usedDevices;
        private ScopeInformation slowScope;
        private ScopeInformation fastScope;
        /// <summary>
        /// Chooses what ActiveScope returns: SlowScope selects slowScope and every other value
        /// selects fastScope.
        /// </summary>
        private ScopeType activeScopeType;
        private ScopeAcquisition acquisition;
        private TraceDisplayType activeDisplayType;
        /// <summary>
        /// One link per parameter of the "ScopeTraceChannelLinks" configuration. Position i is
        /// paired with channel i of the active scope, so the list must be at least as long as that
        /// scope's channel list.
        /// </summary>
        private List<ChannelData> channelLinkList = new List<ChannelData>(40);
        /// <summary>
        /// Combined with dataFolderPath in the constructor to locate the schema that imported trace
        /// files are validated against.
        /// </summary>
        private const string _ScopeTraceDataSchemaPath = "." + @"\data\Schemas\DtmFmk\DeviceDomain\ScopeGUI\TraceData.xsd";
        /// <summary>
        /// Pool of trace slots, one per parameter of the "ScopeTraces" configuration. Acquisition
        /// and import only claim and release slots by changing their Type, so the pool size caps
        /// how many traces can exist at once.
        /// </summary>
        private List<TraceData> traceDataList = new List<TraceData>(40);
        /// <summary>
        /// Each event field starts with an empty handler, so it can be invoked without a null check
        /// even when nobody has subscribed; the remove accessors cannot detach that initial lambda.
        /// </summary>
        private System.EventHandler<TraceDataUpdateEventArgs> TraceDataUpdatedEvent = (e, n) => {};
        private System.EventHandler TraceImportedEvent = (e, n) => { };
        private System.EventHandler<KeepTraceChangedEventArgs> keepTraceChanged = (e, n) => { };
        private System.EventHandler TraceDataPointsClearedEvent = (e, n) => { };
        private System.EventHandler<TraceRemovedEventArgs> TraceRemovedEvent = (e, n) => { };
        /// <summary>
        /// Source of the parameter model, its configurations, and attributes looked up by address
        /// strings.
        /// </summary>
        private readonly ParametersManager.Architecture.IParametersManagerPort scopeParameter;
        private readonly string scopeConfigurationFileSchemaPath;
        private bool keepTrace;
        private readonly ServiceManager servicesManager;
        /// <summary>
        /// Taken while relaying TraceDataUpdated, so updates arriving from different slots on
        /// different threads reach subscribers one at a time.
        /// </summary>
        private readonly object lockObject = new object();
        private ParametersManager.Valorizations.Attributes.IAttribute dtmIdAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute usedDeviceAttribute;
        private ParametersManager.Valorizations.Attributes.IAttribute selectedScope;
        private IKernel kernel;
        /// <summary>
        /// Each trigger enum attribute is paired with a list that LoadModel or ReLoadModel fills
        /// with one EnumDataObject per displayed value; both stay null until then.
        /// </summary>
        private UInt32EnumAttribute fmkTriggerViews;
        private List<EnumDataObject> fmkTriggerViewsList;
        private UInt32EnumAttribute fmkTriggerConditionType;
        private List<EnumDataObject> fmkTriggerConditionTypeList;
        private UInt32EnumAttribute fmkTriggerMultiConditionLinks;
        private List<EnumDataObject> fmkTriggerMultiConditionLinksList;
        private UInt32EnumAttribute fmkTriggerMode;
        private List<EnumDataObject> fmkTriggerModeList;
        /// <summary>
        /// Set by Dispose(bool) so its cleanup runs only once.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// Initializes a new instance of the ScopeConfiguration class
        /// </summary>
        public ScopeConfiguration(ParametersManager.Architecture.IParametersManagerPort scopeParameter, string dataFolderPath, ServiceManager servicesManager, IKernel kernel)
        {
            // Only dependencies and the schema path are stored here. The scopes, trace pool,
            // channel links, attributes and Acquisition stay empty or null until LoadModel runs.
            this.servicesManager = servicesManager;

            Stopwatch stopwatch = new Stopwatch();
            stopwatch.Start();

            this.kernel = kernel;

            // Schemas            
            this.scopeConfigurationFileSchemaPath = System.IO.Path.Combine(dataFolderPath, _ScopeTraceDataSchemaPath);
            this.scopeParameter = scopeParameter;
        }

        public ScopeInformation FastScope
        {
            get { return fastScope; }
            set { fastScope = value; }
        }

        public ScopeInformation SlowScope
        {
            get { return slowScope; }
            set { slowScope = value; }
        }

        public string DtmId
        {
            get { return dtmId; }
            set
            {
                dtmId = value;
                // Writes the value back to the model. dtmIdAttribute is assigned only by LoadModel
                // or ReLoadModel(bool), so setting this earlier throws a NullReferenceException.
                dtmIdAttribute.ChangeFrom(this,dtmId);
            }
        }

        public string UsedDevices
        {
            get { return usedDevices; }
            set
            {
                usedDevices = value;
                // Writes the value back through the model attribute, which needs LoadModel or
                // ReLoadModel(bool) to have run. AddToUsedDevices and RemovedFromUsedDevices also
                // reach the model through this setter.
                usedDeviceAttribute.ChangeFrom(this,usedDevices);                
            }
        }

        public ScopeType ActiveScopeType
        {
            get { return activeScopeType; }
            set
            {
                // Assigning the current type does nothing, so only a real switch writes to the
                // model and frees traces.
                if (activeScopeType != value)
                {
                    activeScopeType = value;
                    selectedScope.ChangeFrom(this,activeScopeType);
                    // A switch invalidates every link. Each link's ActiveTrace is set to the
                    // integer of TraceType.Free, and every slot in the pool, imported ones
                    // included, is marked Free. No slot is reassigned here.
                    for (int i = 0; i < ChannelLinkList.Count; i++) 
                    {
                        ChannelLinkList[i].ActiveTrace = (int)TraceType.Free;
                    }

                    foreach (TraceData tracedata in traceDataList)
                    {
                        if (tracedata != null)
                        {
                            tracedata.Type = TraceType.Free;
                        }
                    }
                }
            }
        }

        public ScopeInformation ActiveScope
        {
            get
            {
                // Null until LoadModel creates both scope descriptions; any type other than
                // SlowScope returns the fast scope.
                if (this.activeScopeType == ScopeType.SlowScope)
                {
                    return slowScope;
                }
                else
                {
                    return fastScope;
                }
            }
        }

        public List<TraceData> TraceDataList
        {
            get { return traceDataList; }
            set { traceDataList = value; }
        }

        public List<ChannelData> ChannelLinkList
        {
            get { return channelLinkList; }
            set { channelLinkList = value; }
        }

        public ScopeAcquisition Acquisition
        {
            get { return acquisition; }
        }

        ///<summary>
        /// Sets connections to Current Acquisition Trace
        ///</summary>
        public event EventHandler<KeepTraceChangedEventArgs> KeepTraceChanged
        {
            add { this.keepTraceChanged += value; }
            remove { this.keepTraceChanged -= value; }
        }

        public bool KeepTrace
        {
            get { return keepTrace; }
            set 
            {
                // Returning early on an unchanged value keeps a repeated assignment from claiming
                // or releasing slots a second time.
                if (keepTrace == value)
                {
                    return;
                }
                
                keepTrace = value;

                if (keepTrace)
                {
                    // For every link with parameter info, three slots are claimed for the OK, NOK
                    // and alarm positions, and KeepTraceChanged is then raised for that link. Each
                    // GetFreeTrace call may reclaim an imported slot, raising TraceRemoved, or
                    // return null once the pool is exhausted; the null is passed to AddTraceData
                    // as is. For example, two linked channels claim six slots.
                    foreach (ChannelData channelData in ChannelLinkList)
                    {
                        if (channelData.ChannelParamInfo != null)
                        {
                            channelData.AddTraceData((int)TraceDataIndex.OkTrace, this.GetFreeTrace(), this);
                            channelData.AddTraceData((int)TraceDataIndex.NokTrace, this.GetFreeTrace(), this);
                            channelData.AddTraceData((int)TraceDataIndex.AlarmTrace, this.GetFreeTrace(), this);

                            // Inform Acquisition about Keep Trace being set
                            keepTraceChanged(this,new KeepTraceChangedEventArgs(channelData,keepTrace));
                            
                        }
                    }
                }
                else
                {
                    // Subscribers are notified before RemoveKeepTraceData runs for each link, so
                    // they still see the link's keep-trace data when the event arrives.
                    foreach (ChannelData channelData in ChannelLinkList)
                    {
                        if (channelData.ChannelParamInfo != null)
                        {
                            // Inform Acquisition about KeepTrace being Unset
                            if (keepTraceChanged != null)
                            {
                                keepTraceChanged(this,new KeepTraceChangedEventArgs(channelData,keepTrace));
                            }
                            channelData.RemoveKeepTraceData();
                        }
                    }
                }
            }
        }

        public void ReconfigureKeepTrace()
        {
            // Repeats the keep-trace slot assignment without touching the flag and does nothing
            // while KeepTrace is false. Each call claims three more slots for every linked
            // channel.
            if (keepTrace)
            {
                foreach (ChannelData channelData in ChannelLinkList)
                {
                    if (channelData.ChannelParamInfo != null)
                    {
                        channelData.AddTraceData((int)TraceDataIndex.OkTrace, this.GetFreeTrace(), this);
                        channelData.AddTraceData((int)TraceDataIndex.NokTrace, this.GetFreeTrace(), this);
                        channelData.AddTraceData((int)TraceDataIndex.AlarmTrace, this.GetFreeTrace(), this);

                        // Inform Acquisition about Keep Trace being set
                        keepTraceChanged(this,new KeepTraceChangedEventArgs(channelData,keepTrace));

                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the active display type
        /// </summary>
        public TraceDisplayType ActiveDisplayType
        {
            get
            {
                return activeDisplayType;
            }

            set
            {
                activeDisplayType = value;
                // The display type is pushed to every slot in the pool, whatever its Type; with an
                // empty pool the value is only stored.
                foreach (TraceData traceData in traceDataList)
                {
                        traceData.TraceDisplayType = activeDisplayType;
                } 
            }
        }

        FftSettings fftSetting;
        /// <summary>
        /// Gets or sets the FFT settings
        /// </summary>
        public FftSettings FftSetting
        {
            get
            {
                // Because the getter creates default settings (0, 128, Linear) whenever the field
                // is null, it never returns null, even after null is assigned through the setter.
                if (fftSetting == null)
                {
                    fftSetting = new FftSettings( 0, 128, FftDisplayMode.Linear);
                }
                return fftSetting;
            }
            set
            {
                fftSetting = value;
            }        
        }

        public List<EnumDataObject> FmkTriggerViewsList
        {
            // These list getters return null until LoadModel or ReLoadModel has built the trigger
            // lists.
            get { return fmkTriggerViewsList; }
        }

        public UInt32EnumAttribute FmkTriggerConditionType
        {
            get { return fmkTriggerConditionType; }
        }

        public List<EnumDataObject> FmkTriggerConditionTypeList
        {
            get { return fmkTriggerConditionTypeList; }
        }
        public List<EnumDataObject> FmkTriggerMultiConditionLinksList
        {
            get { return fmkTriggerMultiConditionLinksList; }
        }
        public UInt32EnumAttribute FmkTriggerMultiConditionLinks
        {
            get { return fmkTriggerMultiConditionLinks; }
        }

        public List<EnumDataObject> FmkTriggerModeList
        {
            get { return fmkTriggerModeList; }
        }

        public UInt32EnumAttribute FmkTriggerMode
        {
            get { return fmkTriggerMode; }
        }

        /// <summary>
        /// Gets a free trace from traceData
        /// </summary>
        public TraceData GetFreeTrace()
        {
            // First pass: the first Free slot in list order is marked Acquired and returned.
            foreach (TraceData traceData in TraceDataList)
            {
                if (traceData.Type == TraceType.Free)
                {
                    traceData.Type = TraceType.Acquired;
                    return traceData;
                }
            }

							
            // Runs only when no slot is Free. The first Imported slot is marked Free, TraceRemoved
            // is raised with its Id so listeners drop the imported trace, and the slot is then
            // marked Acquired and reused. For example, a pool of [Acquired, Imported, Free]
            // returns the third slot, and [Acquired, Imported] returns the second after
            // TraceRemoved. When every slot is Acquired the result is null.
            foreach (TraceData traceData in TraceDataList)
            {
                if (traceData.Type == TraceType.Imported)
                {
                    traceData.Type = TraceType.Free;
                    
                    if (TraceRemovedEvent != null)
                    {
                        TraceRemovedEvent (this, new TraceRemovedEventArgs (traceData.Id));
                    }

                    traceData.Type = TraceType.Acquired;
                    return traceData;
                }
            }

            return null;
        }
        

        /// <summary>
        /// Occurs after a trace file has been imported succesfully
        /// </summary>
        public event EventHandler TraceImported
        {
          add { this.TraceImportedEvent += value; }
            remove { this.TraceImportedEvent -= value; }
        }

        /// <summary>
        /// Imports through an in-memory XmlDocument. Each child of the root "ScopeTraces" element
        /// is copied into a newly claimed slot, and TraceImported is raised for that slot. The
        /// process's current directory is first set to the application's startup folder. A null or
        /// empty name throws ArgumentNullException, and a missing file returns false.
        /// </summary>
        private bool ImportTrace1(string fileName)
        {
            System.Environment.CurrentDirectory = Application.StartupPath;
            if( string.IsNullOrEmpty(fileName) ) {throw new ArgumentNullException("fileName","Provide the valid file name"); }
            if( !File.Exists(fileName) ) {return false;}

            SchemaValidator schemaValidator = new SchemaValidator(fileName, this.scopeConfigurationFileSchemaPath);
            if (schemaValidator.Validate()){ return false; }

            XmlDocument configurationDocument = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched
            // while loading.
            configurationDocument.XmlResolver = null;
            configurationDocument.Load(fileName);
            XmlNode scopeTraceNode = configurationDocument.SelectSingleNode("ScopeTraces");
            int index;

            // Each child claims a slot through ImportTrace(). The method returns false as soon as
            // no Free slot is left, keeping the slots already filled. "Name" is the only optional
            // child; any other missing element throws a NullReferenceException.
            foreach (XmlNode traceNode in scopeTraceNode.ChildNodes)
            {
                if (traceNode != null)
                {
                    index = this.ImportTrace();
                    if (index != -1)
                    {
                            this.TraceDataList[index].ParameterDeviceName = traceNode["ParameterDeviceName"].Attributes["value"].Value;
                            this.TraceDataList[index].ParameterPath = traceNode["ParameterPath"].Attributes["value"].Value;

                        this.TraceDataList[index].Comments = traceNode["Comment"].Attributes["value"].Value;
                        this.TraceDataList[index].ConfigDescription = traceNode["ConfigDescription"].Attributes["value"].Value;
                        this.TraceDataList[index].ParametersSettingsDeviceNames = traceNode["ParametersSettingsDeviceNames"].Attributes["value"].Value;
                        this.TraceDataList[index].ParametersSettingsPaths = traceNode["ParametersSettingsPath"].Attributes["value"].Value;
                        this.TraceDataList[index].ParametersSettingsValues = traceNode["ParametersSettingsValues"].Attributes["value"].Value;
                        this.TraceDataList[index].AxisLabelX = traceNode["UnitXLabel"].Attributes["value"].Value;
                        this.TraceDataList[index].AxisLabelY = traceNode["UnitYLabel"].Attributes["value"].Value;

                        if (traceNode["Name"] != null)
                        {
                            this.TraceDataList[index].Name = traceNode["Name"].Attributes["value"].Value;
                        }

                        this.TraceDataList[index].RealData = this.GetDataPoints(traceNode["Trace"].Attributes["value"].Value);
                        
                        this.TraceImportedEvent(this.traceDataList[index], EventArgs.Empty);
                    }
                    else
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Imports with a streaming, schema-validating reader. It builds reader settings from
        /// FilesManager using the trace schema and a validation handler, moves to the "ScopeTraces"
        /// element and passes its subtree to LoadTrace. It applies the same argument checks as
        /// ImportTrace1.
        /// </summary>
        public bool ImportTrace(string fileName)
        {
            if( string.IsNullOrEmpty(fileName) ) {throw new ArgumentNullException("fileName","Provide the valid file name"); }
            if( !File.Exists(fileName) ) { return false; }

            //http://msdn.microsoft.com/en-au/library/system.xml.xmlreader.aspx
            //http://stackoverflow.com/questions/2325238/how-to-deserialize-elements-that-have-xml-attributes

            ValidationEventHandlerState validationEventHandlerState = new ValidationEventHandlerState();
            // String.Format with an empty format string ignores its arguments, so UserMessage ends
            // up empty.
            validationEventHandlerState.UserMessage = String.Format(System.Globalization.CultureInfo.InvariantCulture, String.Empty, GetType().FullName, String.Empty);
            System.Xml.XmlReaderSettings xmlReaderSettings = kernel.FilesManager.BuildXmlReaderSettings (scopeConfigurationFileSchemaPath , validationEventHandlerState.ValidationEventHandler);

            using (XmlReader reader = XmlReader.Create(fileName, xmlReaderSettings))
            {
                // A newly created reader sits before the first node with an empty Name, so
                // ReadToFollowing advances to the first "ScopeTraces" element.
                if (reader.Name != "ScopeTraces")
                {
                    reader.ReadToFollowing("ScopeTraces");
                }
                // The using block disposes the outer reader once LoadTrace returns, so the subtree
                // must be fully read inside LoadTrace.
                return LoadTrace(reader.ReadSubtree());
            }

        }

        /// <summary>
        /// For each "TraceDatas" element it claims a Free slot and fills it from that element. It
        /// stops with false at the first element left without a Free slot, keeping the traces
        /// already imported. No elements at all returns true. For example, three elements and two
        /// Free slots import two traces and return false.
        /// </summary>
        bool LoadTrace(XmlReader reader)
        {
            int index = 0;
            while (reader.ReadToFollowing("TraceDatas")) 
            {
                index = this.ImportTrace();
                if (index != -1)
                {
                    // ReadSubtree limits LoadTrace1 to the current "TraceDatas" element.
                    LoadTrace1(reader.ReadSubtree(),index);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies the "value" attribute of each recognised element into the slot at index. Unknown
        /// element names are skipped, element order does not matter, a repeated element overwrites
        /// the earlier one, and a missing attribute stores null. TraceImported is raised once, with
        /// the slot as sender, after the whole subtree has been read.
        /// </summary>
        void LoadTrace1(XmlReader reader, int index)
        {
            while (reader.Read()) 
            {
                if ( reader.NodeType == XmlNodeType.Element ) 
                {
                    switch (reader.Name)
                    {
                        case "ParameterDeviceName":
                            this.TraceDataList [index].ParameterDeviceName = reader.GetAttribute("value");
                            break;
                        
                        case "ParameterPath":
                            this.TraceDataList [index].ParameterPath = reader.GetAttribute("value");
                            break;
                        
                        case "Name":
                            this.TraceDataList [index].Name = reader.GetAttribute("value");
                            break;
                        
                        case "Trace":
                            // The point list goes through GetDataPoints; a missing "value"
                            // attribute passes null, which throws there.
                            this.TraceDataList [index].RealData = this.GetDataPoints(reader.GetAttribute("value"));
                            break;
                        
                        case "Comment":
                            this.TraceDataList [index].Comments = reader.GetAttribute("value");
                            break;

                        case "ConfigDescription":
                            this.TraceDataList [index].ConfigDescription = reader.GetAttribute("value");
                            break;

                        case "ParametersSettingsValues":
                            this.TraceDataList [index].ParametersSettingsValues = reader.GetAttribute("value");
                            break;

                        case "ParametersSettingsDeviceNames":
                            this.TraceDataList [index].ParametersSettingsDeviceNames = reader.GetAttribute("value");
                            break;

                        case "ParametersSettingsPath":
                            this.TraceDataList [index].ParametersSettingsPaths = reader.GetAttribute("value");
                            break;
                        
                        case "UnitXLabel":
                            this.TraceDataList [index].AxisLabelX = reader.GetAttribute("value");
                            break;
                        
                        case "UnitYLabel":
                            this.TraceDataList [index].AxisLabelY = reader.GetAttribute("value");
                            break;
                    } 
                }
            }
            
            this.TraceImportedEvent(this.traceDataList[index], EventArgs.Empty);
        }

        ///<summary>
        /// Gets data points to list
        ///</summary>
        private Dictionary<double, double> GetDataPoints(string dataPoints)
        {
            // Expects text shaped like "[t](x;y)(x;y)..." and returns the x to y pairs it can
            // parse.
            Dictionary<double, double> tempDataPoints = new Dictionary<double, double>();

            double actualTimeValue;
            // The text between the first character and the first "]" must parse as a double in the
            // current culture, or InvalidDataException is thrown; the value is checked but not
            // kept. For example, "[0.5](1;2)" takes Substring(1, 3), which is "0.5". Text without
            // "]" gives a negative length and throws ArgumentOutOfRangeException.
            bool timeValueParsed = double.TryParse(dataPoints.Substring(1, dataPoints.IndexOf("]") - 1), out actualTimeValue);
            if (!timeValueParsed)
            {
                throw new InvalidDataException();
            }

            // Each "(X;Y)" group allows an optional minus sign, digits, any single character (the
            // dot is unescaped), digits and an optional exponent. For example, "(1.5;-2e3)" gives
            // X "1.5" and Y "-2e3", which parse to 1.5 and -2000, and "(1;2)" gives "1" and "2"
            // through backtracking.
            Regex regex = new Regex(@"\(((?<X>-{0,1}\d*.\d*([eE][-+]?\d+)?);(?<Y>-{0,1}\d*.\d*([eE][-+]?\d+)?))\)");

            foreach (Match match in regex.Matches(dataPoints)) 
            {
                if (match.Success)
                {
                    string xValue = match.Groups["X"].Value;
                    string yValue = match.Groups["Y"].Value;

                    double xvalue;
                    double yvalue;
                    // The coordinates use invariant-culture parsing with NumberStyles.Any, unlike
                    // the bracketed value above, which uses the current culture.
                    bool xvalueParsed = double.TryParse(xValue, NumberStyles.Any, CultureInfo.InvariantCulture, out xvalue);
                    bool yvalueParsed = double.TryParse(yValue, NumberStyles.Any, CultureInfo.InvariantCulture, out yvalue);

                    if (xvalueParsed)
                    {
                        if (yvalueParsed)
                        {
                            // A pair is stored only when both sides parse. A repeated X keeps its
                            // first Y, and later duplicates are dropped.
                            if (!tempDataPoints.ContainsKey((double)xvalue))
                            {
                                tempDataPoints.Add((double)xvalue, yvalue);
                            }
                        }
                    }
                }
            }

            return tempDataPoints;
        }
        
        public bool IsActiveTrace(string traceId, out ChannelData channelData)
        {
            // Scans every link, skipping null links and links without active trace data. It
            // returns true if any active trace Id equals traceId. The loop does not stop at a
            // match, so with several matches channelData is the last one.
            bool isActive = false;
            channelData = null;
            foreach (ChannelData channelDataObj in channelLinkList)
            {
                if (channelDataObj != null)
                {
                    if (channelDataObj.ActiveTraceData != null)
                    {
                        if (channelDataObj.ActiveTraceData.Id.Equals(traceId))
                        {
                            isActive = true;
                            channelData = channelDataObj;
                        }
                    }
                }
            }
            
            return isActive;
        }
        
        public void SetFreeTraceById(string traceId)
        {
            // Frees only the first slot whose Id matches; with no match the pool is unchanged. No
            // event is raised and no link is detached.
            foreach (TraceData traceData in TraceDataList)
            {
                if (traceData.Id.Equals(traceId))
                {
                    traceData.Type = TraceType.Free;
                    break;
                }
            }
        }

        public void SetFreeTraceByName(string traceName)
        {
            // Behaves like SetFreeTraceById but compares TraceId instead of Id.
            foreach (TraceData traceData in TraceDataList)
            {
                if (traceData.TraceId.Equals(traceName))
                {
                    traceData.Type = TraceType.Free;
                    break;
                }
            }
        }
        
        public void SetFreeTrace(int traceIndex)
        { 
            // traceIndex must lie within the pool, or the List indexer throws
            // ArgumentOutOfRangeException.
            if (traceDataList[traceIndex] != null)
            {
                traceDataList[traceIndex].Type = TraceType.Free;
            }
        }        
        
        public void RelinkChannels()
        {
            // First pass: every link's ActiveTrace is reset, and each slot listed in a link's
            // Traces is marked Free. Slots not listed in any link keep their Type.
            int i = 0;

            for (; i < this.ChannelLinkList.Count; i++)
            {
                this.ChannelLinkList[i].ActiveTrace = (int)TraceType.Free;
                foreach (TraceData t in this.ChannelLinkList[i].Traces)
                {
                    if (t != null)
                    {
                        t.Type = TraceType.Free;
                    }
                }
            }
            // Second pass, reusing i as the link position: channel i of the active scope links to
            // ChannelLinkList[i] with a newly claimed actual-trace slot. Channels without
            // parameter info still advance i, so their link stays reset.
            i = 0;

            foreach (ChannelInfo ch in this.ActiveScope.Channels)
            {
                if (ch.ChannelParamInfo != null)
                {
                    this.ChannelLinkList[i].ActiveTrace = (int)TraceDataIndex.ActualTrace;
                    this.ChannelLinkList[i].AddTraceData((int)TraceDataIndex.ActualTrace, ch.ChannelParamInfo, this.GetFreeTrace(), this);
                }
                i++;
            }
        }

        public event EventHandler<TraceDataUpdateEventArgs> TraceDataUpdated
        {
            add { this.TraceDataUpdatedEvent += value; }
            remove { this.TraceDataUpdatedEvent -= value; }
        }

        public event EventHandler TraceDataPointsCleared
        {
            add { this.TraceDataPointsClearedEvent += value; }
            remove { this.TraceDataPointsClearedEvent -= value; }
        }

        public event EventHandler<TraceRemovedEventArgs> TraceRemoved
        {
            add { this.TraceRemovedEvent += value; }
            remove { this.TraceRemovedEvent -= value; }
        }

        private int ImportTrace()
        {
            // Claims the first Free slot for import by marking it Imported, and returns its
            // position in TraceDataList, or -1 when none is Free. Unlike GetFreeTrace it never
            // reclaims slots. For example, [Acquired, Free, Free] returns 1.
            int i = 0;
            foreach (TraceData traceData in TraceDataList)
            {
                if (traceData.Type == TraceType.Free)
                {
                    traceData.Type = TraceType.Imported;
                    return i;
                }
                i++;
            }

            return -1;
        }

        public void LoadModel()
        {


            // Nothing is changed when the model is missing. Otherwise the order below matters:
            // trigger enum lists, then ScopeConfig attributes, both scopes, channel links and
            // trace slots, then linking, then Acquisition. Links and slots are appended without
            // clearing the existing lists.
            IModel model = scopeParameter.GetModel("ExtraDataPM");
            if (model == null)
            {
                return;
            }


            IGroup extraDataProperties = model.GetGroup("TriggerSpecifications");


           //request for FMK enum Data info from PM
            fmkTriggerViews = extraDataProperties.GetAttribute("TriggerViews") as UInt32EnumAttribute;
            // TriggerViews is the only trigger attribute checked for null; the other three are
            // dereferenced directly, so a missing one throws.
            if (fmkTriggerViews != null)
            {
                IEnumerable<string> fmkTriggerViewsEnumDisplayDataEnums = fmkTriggerViews.GetPossibleDisplayedValues();
                fmkTriggerViewsList = new List<EnumDataObject>();
                foreach (var fmkTriggerViewsEnumDisplayData in fmkTriggerViewsEnumDisplayDataEnums)
                {
                    // The displayed value is mapped to its code, and that code builds the address
                    // of the label attribute. The EnumDataObject pairs the code with that
                    // attribute, which is null when the address does not resolve.
                    string fmkTriggerViewsEnumExternalDataFormat = fmkTriggerViews.GetCodeValueFromDisplayedValue(fmkTriggerViewsEnumDisplayData);

                    IAttribute fmkTriggerViews_DataInfo = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerViews|ATB#" + fmkTriggerViewsEnumExternalDataFormat + "_Label");
                    EnumDataObject fmkTriggerViewEnumdataObject = new EnumDataObject(fmkTriggerViewsEnumExternalDataFormat, fmkTriggerViews_DataInfo);
                    fmkTriggerViewsList.Add(fmkTriggerViewEnumdataObject);

                }
            }
            // Get Enum data from Parameters Manager and populate Gui data
            //request for FMK enum Data info from PM
            fmkTriggerConditionType = extraDataProperties.GetAttribute("TriggerConditionType") as UInt32EnumAttribute;            
            // Condition types follow the same displayed value, code and label pattern, with labels
            // read from the condition-types enum.
            IEnumerable<string> fmkTriggerConditionTypeEnumDisplayDataEnums = fmkTriggerConditionType.GetPossibleDisplayedValues();
            fmkTriggerConditionTypeList = new List<EnumDataObject>();
            foreach (var fmkTriggerConditionTypeEnumDisplayData in fmkTriggerConditionTypeEnumDisplayDataEnums)
            {
                string fmkTriggerConditionTypeEnumExternalDataFormat = fmkTriggerConditionType.GetCodeValueFromDisplayedValue(fmkTriggerConditionTypeEnumDisplayData);
               
                IAttribute fmkTriggerConditionType_DataInfo = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerConditionsTypes|ATB#" + fmkTriggerConditionTypeEnumExternalDataFormat + "_Label");
                EnumDataObject fmkTriggerTypeEnumdataObject = new EnumDataObject(fmkTriggerConditionTypeEnumExternalDataFormat, fmkTriggerConditionType_DataInfo);
                fmkTriggerConditionTypeList.Add(fmkTriggerTypeEnumdataObject);

            }
            //request for FMK enum Data info from PM
            fmkTriggerMultiConditionLinks = extraDataProperties.GetAttribute("MultiConditionLinks") as UInt32EnumAttribute;
            // Multi-condition links follow the same pattern, with labels read from the
            // condition-links enum.
            IEnumerable<string> fmkTriggerMultiConditionLinksEnumDisplayDataEnums = fmkTriggerMultiConditionLinks.GetPossibleDisplayedValues();
            fmkTriggerMultiConditionLinksList = new List<EnumDataObject>();
            foreach (var fmkTriggerMultiConditionLinksEnumDisplayData in fmkTriggerMultiConditionLinksEnumDisplayDataEnums)
            {
                string fmkTriggerMultiConditionLinksEnumExternalDataFormat = fmkTriggerMultiConditionLinks.GetCodeValueFromDisplayedValue(fmkTriggerMultiConditionLinksEnumDisplayData);
               
                IAttribute fmkTriggerMultiConditionLinks_DataInfo = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerConditionsLinks|ATB#" + fmkTriggerMultiConditionLinksEnumExternalDataFormat + "_Label");
                EnumDataObject fmkTriggerMultiConditionLinksEnumdataObject = new EnumDataObject(fmkTriggerMultiConditionLinksEnumExternalDataFormat, fmkTriggerMultiConditionLinks_DataInfo);
                fmkTriggerMultiConditionLinksList.Add(fmkTriggerMultiConditionLinksEnumdataObject);
            }
            //request for FMK enum Data info from PM
            fmkTriggerMode = extraDataProperties.GetAttribute("TriggerMode") as UInt32EnumAttribute;
            IEnumerable<string> fmkTriggerModeEnumDisplayDataEnums = fmkTriggerMode.GetPossibleDisplayedValues();
            fmkTriggerModeList = new List<EnumDataObject>();
            foreach (var fmkTriggerModeEnumDisplayData in fmkTriggerModeEnumDisplayDataEnums)
            {
                string fmkTriggerModeEnumExternalDataFormat = fmkTriggerMode.GetCodeValueFromDisplayedValue(fmkTriggerModeEnumDisplayData);

                IAttribute fmkTriggerMode_DataInfo = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerModes|ATB#" + fmkTriggerModeEnumExternalDataFormat + "_Label");
                EnumDataObject fmkTriggerModeEnumdataObject = new EnumDataObject(fmkTriggerModeEnumExternalDataFormat, fmkTriggerMode_DataInfo);
                // FmkTriggerModeList returns the field assigned just above, so the object goes
                // into the newly built list.
                FmkTriggerModeList.Add(fmkTriggerModeEnumdataObject);

            }
            IConfiguration scopeConfig = model.GetConfiguration("ScopeConfig");
            // Without "ScopeConfig" the method returns after the trigger lists are built, leaving
            // the scopes, slots, links and Acquisition unset.
            if (scopeConfig == null)
            {
                return;
            }

            dtmIdAttribute = scopeConfig.GetAttribute("DtmId");
            dtmId = dtmIdAttribute.AsString();

            usedDeviceAttribute = scopeConfig.GetAttribute("UsedDevices");
            usedDevices = usedDeviceAttribute.AsString();

            selectedScope = scopeConfig.GetAttribute("SelectedScopeType");
            // The field is assigned directly rather than through ActiveScopeType, so nothing is
            // written back and no trace is freed. Any stored string other than FastScope's name
            // selects SlowScope.
            activeScopeType = (selectedScope.AsString().Equals(ScopeType.FastScope.ToString())) ?
                ScopeType.FastScope : ScopeType.SlowScope;

            // Both scopes must exist before the linking loop, because ActiveScope returns one of
            // them.
            SlowScope = new ScopeInformation(ScopeType.SlowScope, this.scopeParameter, servicesManager);
            FastScope = new ScopeInformation(ScopeType.FastScope, this.scopeParameter, servicesManager);


            IList<IParameter> traceDataParameterList = model.GetConfiguration("ScopeTraces").GetParameters();
            IList<IParameter> channelDataParameterList = model.GetConfiguration("ScopeTraceChannelLinks").GetParameters();


            for (int i = 0; i < channelDataParameterList.Count; i++)
            {
                ChannelData channelData = new ChannelData(channelDataParameterList[i]);
                ChannelLinkList.Add(channelData);
            }

            for (int i = 0; i < traceDataParameterList.Count; i++)
            {
                TraceData tracedata = new TraceData(traceDataParameterList[i], servicesManager);
                TraceDataList.Add(tracedata);

                // Each slot's update and cleared events are relayed through this object, so
                // subscribers need only listen here.
                tracedata.TraceDataUpdated += new EventHandler<TraceDataUpdateEventArgs>(traceData_TraceDataUpdated);
                tracedata.TraceDataPointsCleared += new EventHandler(traceData_TraceDataPointsCleared);
            }
            int channelIndex = 0;

            // Channel i of the active scope maps to ChannelLinkList[i], and each channel with
            // parameter info gets an actual-trace slot. For example, channels [A, no info, C] link
            // positions 0 and 2 and claim two slots.
            foreach (ChannelInfo ch in this.ActiveScope.Channels)
            {
                if (ch.ChannelParamInfo != null)
                {
                    this.ChannelLinkList[channelIndex].ActiveTrace = (int)TraceDataIndex.ActualTrace;

                    this.ChannelLinkList[channelIndex].AddTraceData((int)TraceDataIndex.ActualTrace, ch.ChannelParamInfo, this.GetFreeTrace(), this);
                }
                channelIndex++;
            }
            // Acquisition is created last, and only when "ScopeConfig" exists.
            this.acquisition = new ScopeAcquisition(model.GetConfiguration("ScopeAcquisition"));
        }

        public void SetTraceDataToFree()
        {
            // Marks every slot Free without resetting links or raising TraceRemoved.
            foreach (TraceData tracedata in traceDataList)
            {
                tracedata.Type = TraceType.Free;
            }
        }

        public void ReLoadModel(bool complete)
        {
            
            
            // Rebuilds the same state as LoadModel but replaces the trace pool and links instead
            // of appending to them. Acquisition is not recreated.
            IModel model = scopeParameter.GetModel("ExtraDataPM");
            if (model == null)
            {
                return;
            }


            IGroup extraDataProperties = model.GetGroup("TriggerSpecifications");


           //request for FMK enum Data info from PM
            fmkTriggerViews = extraDataProperties.GetAttribute("TriggerViews") as UInt32EnumAttribute;
            if (fmkTriggerViews != null)
            {
                IEnumerable<string> fmkTriggerViewsEnumDisplayDataEnums = fmkTriggerViews.GetPossibleDisplayedValues();
                fmkTriggerViewsList = new List<EnumDataObject>();
                foreach (var fmkTriggerViewsEnumDisplayData in fmkTriggerViewsEnumDisplayDataEnums)
                {
                    string fmkTriggerViewsEnumExternalDataFormat = fmkTriggerViews.GetCodeValueFromDisplayedValue(fmkTriggerViewsEnumDisplayData);

                    IAttribute fmkTriggerViews_DataInfo = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerViews|ATB#" + fmkTriggerViewsEnumExternalDataFormat + "_Label");
                    EnumDataObject fmkTriggerViewEnumdataObject = new EnumDataObject(fmkTriggerViewsEnumExternalDataFormat, fmkTriggerViews_DataInfo);
                    fmkTriggerViewsList.Add(fmkTriggerViewEnumdataObject);

                }
            }
            // Get Enum data from Parameters Manager and populate Gui data
            //request for FMK enum Data info from PM
            fmkTriggerConditionType = extraDataProperties.GetAttribute("TriggerConditionType") as UInt32EnumAttribute;            
            IEnumerable<string> fmkTriggerConditionTypeEnumDisplayDataEnums = fmkTriggerConditionType.GetPossibleDisplayedValues();
            fmkTriggerConditionTypeList = new List<EnumDataObject>();
            foreach (var fmkTriggerConditionTypeEnumDisplayData in fmkTriggerConditionTypeEnumDisplayDataEnums)
            {
                string fmkTriggerConditionTypeEnumExternalDataFormat = fmkTriggerConditionType.GetCodeValueFromDisplayedValue(fmkTriggerConditionTypeEnumDisplayData);
               
                IAttribute fmkTriggerConditionType_DataInfo = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerConditionsTypes|ATB#" + fmkTriggerConditionTypeEnumExternalDataFormat + "_Label");
                EnumDataObject fmkTriggerTypeEnumdataObject = new EnumDataObject(fmkTriggerConditionTypeEnumExternalDataFormat, fmkTriggerConditionType_DataInfo);
                fmkTriggerConditionTypeList.Add(fmkTriggerTypeEnumdataObject);

            }
            //request for FMK enum Data info from PM
            fmkTriggerMultiConditionLinks = extraDataProperties.GetAttribute("MultiConditionLinks") as UInt32EnumAttribute;
            IEnumerable<string> fmkTriggerMultiConditionLinksEnumDisplayDataEnums = fmkTriggerMultiConditionLinks.GetPossibleDisplayedValues();
            fmkTriggerMultiConditionLinksList = new List<EnumDataObject>();
            foreach (var fmkTriggerMultiConditionLinksEnumDisplayData in fmkTriggerMultiConditionLinksEnumDisplayDataEnums)
            {
                string fmkTriggerMultiConditionLinksEnumExternalDataFormat = fmkTriggerMultiConditionLinks.GetCodeValueFromDisplayedValue(fmkTriggerMultiConditionLinksEnumDisplayData);
               
                IAttribute fmkTriggerMultiConditionLinks_DataInfo = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerConditionsLinks|ATB#" + fmkTriggerMultiConditionLinksEnumExternalDataFormat + "_Label");
                EnumDataObject fmkTriggerMultiConditionLinksEnumdataObject = new EnumDataObject(fmkTriggerMultiConditionLinksEnumExternalDataFormat, fmkTriggerMultiConditionLinks_DataInfo);
                fmkTriggerMultiConditionLinksList.Add(fmkTriggerMultiConditionLinksEnumdataObject);
            }
            //request for FMK enum Data info from PM
            fmkTriggerMode = extraDataProperties.GetAttribute("TriggerMode") as UInt32EnumAttribute;
            IEnumerable<string> fmkTriggerModeEnumDisplayDataEnums = fmkTriggerMode.GetPossibleDisplayedValues();
            fmkTriggerModeList = new List<EnumDataObject>();
            foreach (var fmkTriggerModeEnumDisplayData in fmkTriggerModeEnumDisplayDataEnums)
            {
                string fmkTriggerModeEnumExternalDataFormat = fmkTriggerMode.GetCodeValueFromDisplayedValue(fmkTriggerModeEnumDisplayData);

                IAttribute fmkTriggerMode_DataInfo = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerModes|ATB#" + fmkTriggerModeEnumExternalDataFormat + "_Label");
                EnumDataObject fmkTriggerModeEnumdataObject = new EnumDataObject(fmkTriggerModeEnumExternalDataFormat, fmkTriggerMode_DataInfo);
                FmkTriggerModeList.Add(fmkTriggerModeEnumdataObject);

            }
            
            
        IConfiguration scopeConfig = model.GetConfiguration("ScopeConfig");
        if (scopeConfig == null)
        {
            return;
        }

        dtmIdAttribute = scopeConfig.GetAttribute("DtmId");
        dtmId = dtmIdAttribute.AsString();
    
        usedDeviceAttribute = scopeConfig.GetAttribute("UsedDevices");
        usedDevices = usedDeviceAttribute.AsString();

        selectedScope = scopeConfig.GetAttribute("SelectedScopeType");
        // The assignment goes through the property. On a change it writes the type back and frees
        // every old link and slot before they are discarded; on no change it does nothing more.
        ActiveScopeType = (selectedScope.AsString().Equals(ScopeType.FastScope.ToString())) ?
            ScopeType.FastScope : ScopeType.SlowScope;
            
        // New scope objects replace the old ones, and the linking loop reads the new active one.
        SlowScope = new ScopeInformation (ScopeType.SlowScope,this.scopeParameter,servicesManager);
        FastScope = new ScopeInformation (ScopeType.FastScope,this.scopeParameter,servicesManager);

        
        IList<IParameter> traceDataParameterList = model.GetConfiguration("ScopeTraces").GetParameters();
        IList<IParameter> channelDataParameterList = model.GetConfiguration("ScopeTraceChannelLinks").GetParameters();
       


        // Each old slot has its relays detached and its model unloaded before the list is cleared,
        // so discarded slots stop raising events through this object.
        foreach (TraceData oldTraceData in TraceDataList)
        {
            oldTraceData.TraceDataUpdated -= traceData_TraceDataUpdated;
            oldTraceData.TraceDataPointsCleared -= traceData_TraceDataPointsCleared;
            oldTraceData.UnloadModel();
        }
        TraceDataList.Clear();
        // Links are cleared without further cleanup and rebuilt from the current parameter list.
        ChannelLinkList.Clear();

        for (int i = 0;i< channelDataParameterList.Count ;i ++)
        {
            ChannelData channelData = new ChannelData(channelDataParameterList[i]);
            ChannelLinkList.Add(channelData);
        }
        
        for (int i = 0; i < traceDataParameterList.Count; i++)
        {
            TraceData tracedata = new TraceData(traceDataParameterList[i], servicesManager);
            TraceDataList.Add(tracedata);

            tracedata.TraceDataUpdated += new EventHandler<TraceDataUpdateEventArgs>(traceData_TraceDataUpdated);
            tracedata.TraceDataPointsCleared += new EventHandler(traceData_TraceDataPointsCleared);
        }
        int channelIndex=0;
        
        // Linking works as in LoadModel, with channel i of the active scope paired with link i.
        foreach (ChannelInfo ch in this.ActiveScope.Channels)
        {
            if (ch.ChannelParamInfo != null)
            {

                this.ChannelLinkList[channelIndex].ActiveTrace = (int)TraceDataIndex.ActualTrace;
                
                this.ChannelLinkList[channelIndex].AddTraceData( (int)TraceDataIndex.ActualTrace, ch.ChannelParamInfo, this.GetFreeTrace(),this);
            }
            channelIndex++;
        }
        }

        public void ReLoadModel()
        {


            // A lighter refresh. It rebuilds the condition-type, multi-condition-link and
            // trigger-mode lists, but not TriggerViews, then confirms "ScopeConfig" exists and
            // replaces only FastScope. The slow scope, slots, links and cached attributes stay as
            // they were.
            IModel model = scopeParameter.GetModel("ExtraDataPM");
            if (model == null)
            {
                return;
            }


            IGroup extraDataProperties = model.GetGroup("TriggerSpecifications");


            // Get Enum data from Parameters Manager and populate Gui data
            //request for FMK enum Data info from PM
            fmkTriggerConditionType = extraDataProperties.GetAttribute("TriggerConditionType") as UInt32EnumAttribute;            
            IEnumerable<string> fmkTriggerConditionTypeEnumDisplayDataEnums = fmkTriggerConditionType.GetPossibleDisplayedValues();
            fmkTriggerConditionTypeList = new List<EnumDataObject>();
            foreach (var fmkTriggerConditionTypeEnumDisplayData in fmkTriggerConditionTypeEnumDisplayDataEnums)
            {
                string fmkTriggerConditionTypeEnumExternalDataFormat = fmkTriggerConditionType.GetCodeValueFromDisplayedValue(fmkTriggerConditionTypeEnumDisplayData);
               
                IAttribute fmkTriggerConditionType_DataInfo = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerConditionsTypes|ATB#" + fmkTriggerConditionTypeEnumExternalDataFormat + "_Label");
                EnumDataObject fmkTriggerTypeEnumdataObject = new EnumDataObject(fmkTriggerConditionTypeEnumExternalDataFormat, fmkTriggerConditionType_DataInfo);
                fmkTriggerConditionTypeList.Add(fmkTriggerTypeEnumdataObject);

            }
            //request for FMK enum Data info from PM
            fmkTriggerMultiConditionLinks = extraDataProperties.GetAttribute("MultiConditionLinks") as UInt32EnumAttribute;
            IEnumerable<string> fmkTriggerMultiConditionLinksEnumDisplayDataEnums = fmkTriggerMultiConditionLinks.GetPossibleDisplayedValues();
            fmkTriggerMultiConditionLinksList = new List<EnumDataObject>();
            foreach (var fmkTriggerMultiConditionLinksEnumDisplayData in fmkTriggerMultiConditionLinksEnumDisplayDataEnums)
            {
                string fmkTriggerMultiConditionLinksEnumExternalDataFormat = fmkTriggerMultiConditionLinks.GetCodeValueFromDisplayedValue(fmkTriggerMultiConditionLinksEnumDisplayData);
               
                IAttribute fmkTriggerMultiConditionLinks_DataInfo = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerConditionsLinks|ATB#" + fmkTriggerMultiConditionLinksEnumExternalDataFormat + "_Label");
                EnumDataObject fmkTriggerMultiConditionLinksEnumdataObject = new EnumDataObject(fmkTriggerMultiConditionLinksEnumExternalDataFormat, fmkTriggerMultiConditionLinks_DataInfo);
                fmkTriggerMultiConditionLinksList.Add(fmkTriggerMultiConditionLinksEnumdataObject);
            }
            //request for FMK enum Data info from PM
            fmkTriggerMode = extraDataProperties.GetAttribute("TriggerMode") as UInt32EnumAttribute;
            IEnumerable<string> fmkTriggerModeEnumDisplayDataEnums = fmkTriggerMode.GetPossibleDisplayedValues();
            fmkTriggerModeList = new List<EnumDataObject>();
            foreach (var fmkTriggerModeEnumDisplayData in fmkTriggerModeEnumDisplayDataEnums)
            {
                string fmkTriggerModeEnumExternalDataFormat = fmkTriggerMode.GetCodeValueFromDisplayedValue(fmkTriggerModeEnumDisplayData);

                IAttribute fmkTriggerMode_DataInfo = scopeParameter.GetAttribute("MDL#ExtraDataPM|TYP#Enum_TriggerModes|ATB#" + fmkTriggerModeEnumExternalDataFormat + "_Label");
                EnumDataObject fmkTriggerModeEnumdataObject = new EnumDataObject(fmkTriggerModeEnumExternalDataFormat, fmkTriggerMode_DataInfo);
                FmkTriggerModeList.Add(fmkTriggerModeEnumdataObject);

            }
            
            
            IConfiguration scopeConfig = model.GetConfiguration("ScopeConfig");
            if (scopeConfig == null)
            {
                return;
            }

        // When the active type is FastScope, ActiveScope returns this new object from now on.
        FastScope = new ScopeInformation (ScopeType.FastScope,this.scopeParameter,servicesManager);
        }

        public void UpdateTraceDataParameterSettings()        
        {
            try
            {
                // The active scope's current parameter lists are copied onto every link whose
                // active trace is Acquired, so Free and Imported slots keep their earlier
                // settings. Any exception is swallowed, and links updated before it keep the new
                // values.
                String parameterPaths = ActiveScope.SettingsData.ModelParametersList;
                String parameterDeviceNames = ActiveScope.SettingsData.ModelParameterDeviceNamesList;
                String parameterValues = ActiveScope.SettingsData.ModelParametersValues;

                foreach(ChannelData channelData in ChannelLinkList)
                {
                    if ((channelData.ActiveTraceData != null) && (channelData.ActiveTraceData.Type == TraceType.Acquired))
                    {
                        channelData.ActiveTraceData.ParametersSettingsPaths = parameterPaths;
                        channelData.ActiveTraceData.ParametersSettingsDeviceNames = parameterDeviceNames;
                        channelData.ActiveTraceData.ParametersSettingsValues = parameterValues;
                    }
                }
            }
            catch(Exception)
            {
            }
        }

        private void traceData_TraceDataPointsCleared(object sender, EventArgs e)
        {
            // The original sender, the slot, is passed on rather than this object.
            this.TraceDataPointsClearedEvent (sender, e);
        }

        private void traceData_TraceDataUpdated(object sender, TraceDataUpdateEventArgs e)
        {
            // The lock makes relays from different slots run one after another.
            lock (this.lockObject)
            {
                this.TraceDataUpdatedEvent(sender, e);
            }
        }

        public TraceData GetTraceData(string traceId)
        {
            // Returns the first slot with a matching Id whatever its Type, or null.
            foreach (TraceData traceData in traceDataList)
            {
                if (traceData.Id.Equals(traceId))
                {
                    return traceData;
                }
            }

            return null;
        }

        private List<string> GetUniqueDevicesList(string[] devicesList)
        {
            // Removes duplicates while keeping the order of first occurrence.
            List<string> tempList = new List<string>();

            foreach (string device in devicesList)
            {
                if (!tempList.Contains(device))
                {
                    tempList.Add(device);
                }
            }

            return tempList;
        }

        public void AddToUsedDevices(string deviceName)
        {
            // Null or empty names are ignored. usedDevices must already be loaded, since it is
            // split without a null check.
            if (string.IsNullOrEmpty(deviceName))
            {
                return;
            }

            // Splitting "A,B" gives ["A","B"], and an empty string gives one empty token, so
            // adding "C" yields "A,B,C" and adding "A" to an empty list yields "A".
            string[] devices = usedDevices.Split(new char[] { ',' });

            List<string> newDeviceList = this.GetUniqueDevicesList(devices);

            if (newDeviceList.Contains(deviceName)) 
            {
                // device already in list
                return;
            }

            // add device to list
            if (usedDevices.Length == 0)
            {
                // An empty list gets the name with no leading comma; this += goes through the
                // setter and writes back to the model.
                this.UsedDevices += string.Format("{0}", deviceName);
            }
            else
            {
                this.UsedDevices += string.Format(",{0}", deviceName);
            }
        }

        public void RemovedFromUsedDevices(string deviceName)
        {
            // Null or empty names are ignored, and an absent name returns without any write-back.
            if (string.IsNullOrEmpty(deviceName))
            {
                return;
            }

            string[] tokens = usedDevices.Split(new char[] { ',' });

            bool deviceOnList = false;

            foreach (string device in tokens)
            {
                // Matching is exact and case-sensitive.
                if (device.Equals(deviceName))
                {
                    deviceOnList = true;
                    break;
                }
            }

            if (!deviceOnList)
            {
                return;
            }

            StringBuilder deviceList = new StringBuilder();

            // Every occurrence of the name is dropped. For example, "A,B,A" minus "A" builds "B,",
            // and trimming gives "B".
            foreach (string device in tokens)
            {
                if (!device.Equals(deviceName))
                {
                    deviceList.Append(string.Format("{0},", device));
                }
            }

            // Removes the trailing comma added after the last kept token.
            if (deviceList.Length > 1)
            {
                deviceList.Remove(deviceList.Length - 1, 1);
            }

            // Assigned through the setter so the model attribute is updated.
            this.UsedDevices = deviceList.ToString();

            deviceList = null;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">if true, indicate that the method is being invoked by user code</param>
        private void Dispose(bool disposing)
        {
            // Only dispose once!
            if (!this.disposed)
            {
                // Only references are dropped. After disposal traceDataList is null, so members
                // that walk it throw a NullReferenceException.
                if (disposing)
                {
                    this.selectedScope = null;
                    
                    this.traceDataList.Clear();
                    this.traceDataList = null;
                    
                    this.dtmIdAttribute = null;
                    this.usedDeviceAttribute = null;
                }

                // Indicate that the instance has been disposed.
                this.disposed = true;
            }
        }

        ///<summary>
        ///Reinitializes the channel properties 
        ///</summary>   
        public void ReInitializeChannelProperties(ScopeType scopeType)
        {
            IList<ChannelInfo> tempChannelInfoList = new List<ChannelInfo>();

            // SlowScope selects the slow scope and any other value selects the fast scope; the new
            // list created above is replaced straight away.
            if (scopeType == ScopeType.SlowScope)
            {
                tempChannelInfoList = this.slowScope.Channels;
            }
            else
            {
                tempChannelInfoList = this.fastScope.Channels;
            }
            
            // Device name, parameter info and path are cleared on each channel of that scope.
            // Links and slots are left alone.
            foreach (ChannelInfo channelInfo in tempChannelInfoList)
            {
                channelInfo.DeviceName = "";
                channelInfo.ChannelParamInfo = null;
                channelInfo.ParameterPath = "";
            }

            return;
        }

        ///<summary>
        ///Moves to the next active trace
        ///</summary>
        ///<remarks>
        ///The active trace counter goes from 1 to 4 and repeats itself
        ///This is for dispaying freeze frames in separate colours
	///</remarks>
        public void IncrementNextActiveTrace()
        {
            // With no arguments, string.Format returns the address unchanged.
            string nextActiveTraceAddress = string.Format(
			"MDL#ExtraDataPM|CFG#ScopeAcquisition|ATB#NextActiveTrace");
            IAttribute attribute = scopeParameter.GetAttribute(nextActiveTraceAddress);
            int nextTrace = 0;

            if (attribute != null)
            {
                // The stored object must be a boxed int or the cast throws. The counter gains one
                // and wraps from above 4 back to 1, so 1 becomes 2, 4 becomes 1 and 0 becomes 1. A
                // missing attribute changes nothing.
                nextTrace = (int)attribute.AsObject();
                nextTrace++;
                if (nextTrace > 4)
                {
                    nextTrace = 1;
                }

                attribute.ChangeFrom(this, nextTrace);
            }

            return;
        }
        public void ResetNextActiveTrace()
        {
            string nextActiveTraceAddress = string.Format(
			"MDL#ExtraDataPM|CFG#ScopeAcquisition|ATB#NextActiveTrace");
            // Writes 1, the start of the 1-to-4 cycle that IncrementNextActiveTrace advances; a
            // missing attribute changes nothing.
            IAttribute attribute = scopeParameter.GetAttribute(nextActiveTraceAddress);

            if (attribute != null)
            {
                attribute.ChangeFrom(this, 1);
            }

            return;
        }
    }
}
