/*
 * Wraps one scope trace kept in a model parameter. LoadModel reads the parameter's named
 * attributes into local fields and subscribes to their change events, and the property setters
 * write edits back to those attributes. Samples arrive as x→y pairs from the Trace attribute's
 * NewPoints and are merged into a dictionary under a lock; each merge raises TraceDataUpdated with
 * only the points it added. Data returns the raw samples or, depending on TraceDisplayType, a
 * derivative or FFT computed from them when the display type is set.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ScopeGUI.Architecture;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture.ScopeModel
{
  public class TraceData
  {
    /// <summary>
    /// A fresh GUID per instance, sent in every TraceDataUpdateEventArgs; unlike traceId it is not
    /// taken from the parameter.
    /// </summary>
    readonly string id;
    readonly IParameter parameter;
    /// <summary>
    /// Raw samples keyed by x; ReadTracePoints never replaces the value of an x that is already
    /// present.
    /// </summary>
    Dictionary<double, double> data = new Dictionary<double, double>();
    string axisLabelX;
    string axisLabelY;
    string comments;
    string configDescription;
    StringAttribute modelComment;
    StringAttribute modelConfigDescription;
    StringAttribute modelName;
    StringAttribute modelParameterDeviceName;
    StringAttribute modelParameterPath;
    ListOfStringsAttribute modelParametersSettingsDeviceNames;
    ListOfStringsAttribute modelParametersSettingsPaths;
    ListOfStringsAttribute modelParametersSettingsValues;
    CircularQueueOfPairDoubleAttribute modeltrace;
    ParametersManager.Valorizations.Attributes.Enum.UInt32EnumAttribute modelTraceType;
    StringAttribute modelXAxisLabel;
    StringAttribute modelYAxisLabel;
    string name;
    string parameterDeviceName;
    string parameterPath;
    readonly List<string> parametersSettingsDeviceNamesList = new List<string>();
    readonly List<string> parametersSettingsPathsList = new List<string>();
    readonly List<string> parametersSettingsValuesList = new List<string>();
    string parametersSettingsDeviceNames;
    string parametersSettingsPaths;
    string parametersSettingsValues;
    string traceId;
    TraceType type;
    private readonly ServiceManager servicesManager;
    /// <summary>
    /// Derivative of data, rebuilt by ApplyDyDt; it keeps its last result until the display type is
    /// set again or the points are cleared.
    /// </summary>
    private Dictionary<double, double> dyDtData = new Dictionary<double, double>();
    TraceDisplayType traceDisplayType;
    private DyDt dyDt;
    /// <summary>
    /// Frequency-to-power result written by ApplyFFT.
    /// </summary>
    private Dictionary<double, double> fftData = new Dictionary<double, double>();
    /// <summary>
    /// Fetched from the service manager on the first ApplyFFT call and then reused.
    /// </summary>
    private IScopeConfiguration scopeConfiguration;
    private FFT fft;

    /// <summary>
    /// Creates a trace with no backing parameter: no model attributes are fetched and no events are
    /// subscribed, so UnloadModel returns at once.
    /// </summary>
    public TraceData(ServiceManager servicesManager)
    {
      this.id = Guid.NewGuid().ToString();
      this.comments = string.Empty;
      this.axisLabelX = string.Empty;
      this.axisLabelY = string.Empty;
      this.servicesManager = servicesManager;
    }

    /// <summary>
    /// LoadModel runs last, after servicesManager and the default strings are set.
    /// </summary>
    public TraceData(IParameter parameter, ServiceManager servicesManager)
    {
      this.servicesManager = servicesManager;
      this.id = Guid.NewGuid().ToString();
      this.parameter = parameter;
      this.comments = string.Empty;
      this.axisLabelX = string.Empty;
      this.axisLabelY = string.Empty;
      LoadModel();
    }

    /// <summary>
    /// Only an instance built from a parameter subscribed to model events, so only that one has
    /// handlers to remove. The parameter outlives the trace, so whoever drops the trace calls this.
    /// </summary>
    public void UnloadModel()
    {
      if (parameter == null)
        return;
      Modeltrace.ValueChanged -= modeltrace_ValueChanged;
      Modeltrace.ValueCleared -= modeltrace_ValueCleared;
      modelConfigDescription.ValueChanged -= modelConfigDescription_ValueChanged;
      modelParametersSettingsDeviceNames.ValueChanged -= modelParametersSettingsDeviceNames_ValueChanged;
      modelParametersSettingsPaths.ValueChanged -= modelParametersSettingsPaths_ValueChanged;
      modelParametersSettingsValues.ValueChanged -= modelParametersSettingsValues_ValueChanged;
    }

    public string Id
    {
      get { return id; }
    }

    /// <summary>
    /// Picks the dictionary for the current display mode: dyDt and FFT return their computed
    /// results, and any other mode returns the raw samples. ReadTracePoints does not touch the
    /// computed results, so they reflect data as it was when they were last built.
    /// </summary>
    public Dictionary<double, double> Data
    {
      get
      {
        switch (traceDisplayType)
        {
          case TraceDisplayType.dyDt:
            return dyDtData;
          case TraceDisplayType.FFT:
            return fftData;
        }
        return data;
      }
    }

    public Dictionary<double, double> RealData
    {
      get { return data; }
      // Stores a copy, so later changes to the caller's dictionary do not reach the trace; a null
      // value throws.
      set { data = new Dictionary<double, double>(value); }
    }

    public TraceType Type
    {
      get { return type; }
      // Setting Free also wipes the samples and every model attribute of the trace.
      set
      {
        if (type != value)
        {
          type = value;
          // The model receives the enum member name, e.g. "Free", as a string.
          modelTraceType.ChangeFromString(this, type.ToString());
          if (type == TraceType.Free)
            ClearData();
        }
      }
    }

    public string Comments
    {
      get { return comments; }
      set
      {
        // A null current value is normalized first so that Equals below has an instance to run on;
        // a value equal to the current one is not written to the model.
        if (string.IsNullOrEmpty(comments))
          comments = string.Empty;
        if (!comments.Equals(value))
        {
          comments = value;
          modelComment.Value = comments;
        }
      }
    }

    public string AxisLabelX
    {
      get { return axisLabelX; }
      set
      {
        // Null or empty input is stored and sent to the model as string.Empty, so after a set the
        // getter does not return null.
        if (string.IsNullOrEmpty(value))
        {
          axisLabelX = string.Empty;
          modelXAxisLabel.Value = axisLabelX;
        }
        else
        {
          axisLabelX = value;
          modelXAxisLabel.Value = axisLabelX;
        }
      }
    }

    public string AxisLabelY
    {
      get { return axisLabelY; }
      set
      {
        // Same rule as AxisLabelX: null becomes string.Empty in both the field and the model.
        if (string.IsNullOrEmpty(value))
        {
          axisLabelY = string.Empty;
          modelYAxisLabel.Value = axisLabelY;
        }
        else
        {
          axisLabelY = value;
          modelYAxisLabel.Value = axisLabelY;
        }
      }
    }

    public string TraceId
    {
      get { return traceId; }
      set { traceId = value; }
    }

    public string ParameterDeviceName
    {
      get { return parameterDeviceName; }
      set
      {
        // Only a changed value is pushed to the model attribute.
        if (!parameterDeviceName.Equals(value))
        {
          parameterDeviceName = value;
          modelParameterDeviceName.Value = parameterDeviceName;
        }
      }
    }

    public string ParameterPath
    {
      get { return parameterPath; }
      set
      {
        if (!parameterPath.Equals(value))
        {
          parameterPath = value;
          modelParameterPath.Value = parameterPath;
        }
      }
    }

    public string Name
    {
      get { return name; }
      set
      {
        // Has no effect when the parameter had no Name attribute, because LoadModel leaves
        // modelName null in that case.
        if (modelName != null && !name.Equals(value))
        {
          name = value;
          modelName.Value = name;
        }
      }
    }

    public string ConfigDescription
    {
      get { return configDescription; }
      set
      {
        // Uses != rather than Equals, so a null current or new value is compared without calling a
        // method on it.
        if (configDescription != value)
        {
          configDescription = value;
          modelConfigDescription.Value = configDescription;
        }
      }
    }

    public string ParametersSettingsValues
    {
      get { return parametersSettingsValues; }
      set
      {
        // The whole list goes to the model as one string; parametersSettingsValuesList is
        // refreshed in the attribute's ValueChanged handler, not here.
        if (!parametersSettingsValues.Equals(value))
        {
          parametersSettingsValues = value;
          modelParametersSettingsValues.ChangeFromString(this, parametersSettingsValues);
        }
      }
    }

    public string ParametersSettingsDeviceNames
    {
      get { return parametersSettingsDeviceNames; }
      set
      {
        if (!parametersSettingsDeviceNames.Equals(value))
        {
          parametersSettingsDeviceNames = value;
          modelParametersSettingsDeviceNames.ChangeFromString(this, parametersSettingsDeviceNames);
        }
      }
    }

    public string ParametersSettingsPaths
    {
      get { return parametersSettingsPaths; }
      set
      {
        if (!parametersSettingsPaths.Equals(value))
        {
          parametersSettingsPaths = value;
          modelParametersSettingsPaths.ChangeFromString(this, parametersSettingsPaths);
        }
      }
    }

    /// <summary>
    /// The same list instance lives as long as the object; the handlers clear and refill it in
    /// place, so a held reference sees the updates.
    /// </summary>
    public List<string> ParametersSettingsDeviceNamesList
    {
      get { return parametersSettingsDeviceNamesList; }
    }

    public List<string> ParametersSettingsPathsList
    {
      get { return parametersSettingsPathsList; }
    }

    public List<string> ParametersSettingsValuesList
    {
      get { return parametersSettingsValuesList; }
    }

    public TraceDisplayType TraceDisplayType
    {
      get { return traceDisplayType; }
      // The mode is stored even for a Free trace, but nothing is computed for it then.
      set
      {
        traceDisplayType = value;
        // A Free trace has no samples to transform.
        if(type == TraceType.Free)
          return;
        switch (traceDisplayType)
        {
          case TraceDisplayType.FFT:
            ApplyFFT();
            return;
          case TraceDisplayType.dyDt:
            ApplyDyDt();
            return;
        }
      }
    }

    /// <summary>
    /// Creates the DyDt helper once, then replaces dyDtData with a new result built from the raw
    /// samples.
    /// </summary>
    void ApplyDyDt()
    {
      if(dyDt == null)
        dyDt = new DyDt();
      dyDtData = dyDt.CalcDyDt(data);
    }

    /// <summary>
    /// The FFT object is kept between calls, but its settings are re-read on each call so
    /// configuration changes take effect. The three leading zero arguments are overwritten inside
    /// CalcFFT, and its success flag is not read; on failure fftData comes back empty.
    /// </summary>
    internal void ApplyFFT()
    {
      if(scopeConfiguration == null)
        scopeConfiguration = servicesManager.GetService<IScopeConfiguration>();
      if(fft == null)
        fft = new FFT(scopeConfiguration.FftSetting);
      else
      {
        fft.FftSetting = scopeConfiguration.FftSetting;
      }
      this.fft.CalcFFT(0,0,0,SamplingRate, data, out fftData);
    }

    double SamplingRate
    {
      get {
        double sr = 100000.0; //100kHz
        // Expected format is "$<rate>$..."; for example "$100000$Hz" splits into 3 pieces.
        string[] configDescriptionSplitted = ConfigDescription.Split(new[] { '$' }); //$100000$Hz
        // With fewer than 2 pieces the 100000 default is returned unscaled.
        if (configDescriptionSplitted.Length >= 2)
        {
          // Example: "$100000$Hz" gives 100000 / 1e6 = 0.1. A piece that does not parse leaves sr
          // at 0 (TryParse sets it), so the result is 0.
          double.TryParse(configDescriptionSplitted[1], out sr);
          sr /= 1e6;// sample rate in microsecond
        }
        return sr;
      }
    }

    public string ParameterId
    {
      get { return Utility._GetIdFromModelParameterPath(parameterPath); }
    }

    public CircularQueueOfPairDoubleAttribute Modeltrace
    {
      get { return modeltrace; }
      set { modeltrace = value; }
    }

    /// <summary>
    /// Runs when the type becomes Free. Empties the raw samples and the model queue, then goes
    /// through the property setters so each model string attribute is set to empty; the setters'
    /// change checks skip attributes that are already empty. The three settings attributes receive
    /// an empty list directly.
    /// </summary>
    private void ClearData()
    {
      data.Clear();
      modeltrace.Clear(this);
      ParameterDeviceName = string.Empty;
      ParameterPath = string.Empty;
      AxisLabelX = string.Empty;
      AxisLabelY = string.Empty;
      IList<string> emptyIList = new List<string>();
      modelParametersSettingsValues.ChangeFrom(this, emptyIList);
      modelParametersSettingsDeviceNames.ChangeFrom(this, emptyIList);
      modelParametersSettingsPaths.ChangeFrom(this, emptyIList);
      Comments = string.Empty;
      ConfigDescription = string.Empty;
      Name = string.Empty;
    }

    /// <summary>
    /// Casts each attribute, looked up by name, to its expected type; a wrong type throws
    /// InvalidCastException, and a missing Name attribute is tolerated. Values go straight into
    /// fields rather than through setters, so loading writes nothing back to the model.
    /// </summary>
    void LoadModel()
    {
      traceId = parameter.Id;
      modelParameterDeviceName = (StringAttribute)parameter.GetAttribute("ParameterDeviceName");
      modelParameterPath = (StringAttribute)parameter.GetAttribute("ParameterPath");
      modelName = (StringAttribute)parameter.GetAttribute("Name");
      Modeltrace = (CircularQueueOfPairDoubleAttribute)parameter.GetAttribute("Trace");
      modelTraceType = (ParametersManager.Valorizations.Attributes.Enum.UInt32EnumAttribute)parameter.GetAttribute("TraceType");
      modelComment = (StringAttribute)parameter.GetAttribute("Comment");
      modelConfigDescription = (StringAttribute)parameter.GetAttribute("ConfigDescription");
      modelParametersSettingsValues = (ListOfStringsAttribute)parameter.GetAttribute("ParametersSettingsValues");
      modelParametersSettingsDeviceNames = (ListOfStringsAttribute)parameter.GetAttribute("ParametersSettingsDeviceNames");
      modelParametersSettingsPaths = (ListOfStringsAttribute)parameter.GetAttribute("ParametersSettingsPath");
      modelXAxisLabel = (StringAttribute)parameter.GetAttribute("UnitXLabel");
      modelYAxisLabel = (StringAttribute)parameter.GetAttribute("UnitYLabel");

      parameterDeviceName = modelParameterDeviceName.Value;
      parameterPath = modelParameterPath.Value;
      if (modelName != null)
        name = modelName.Value;
      // Existing points are merged here before subscribing; later points come through
      // modeltrace_ValueChanged.
      ReadTracePoints();
      Modeltrace.ValueChanged += modeltrace_ValueChanged;
      Modeltrace.ValueCleared += modeltrace_ValueCleared;

      // The attribute's value is unboxed as uint before conversion to TraceType; a boxed value of
      // another type would throw.
      type = (TraceType)(uint)modelTraceType.AsObject();

      comments = modelComment.Value;

      configDescription = modelConfigDescription.Value;
      modelConfigDescription.ValueChanged += modelConfigDescription_ValueChanged;

      parametersSettingsDeviceNames = modelParametersSettingsDeviceNames.AsString();
      modelParametersSettingsDeviceNames.ValueChanged += modelParametersSettingsDeviceNames_ValueChanged;

      parametersSettingsPaths = modelParametersSettingsPaths.AsString();
      modelParametersSettingsPaths.ValueChanged += modelParametersSettingsPaths_ValueChanged;

      parametersSettingsValues = modelParametersSettingsValues.AsString();
      modelParametersSettingsValues.ValueChanged += modelParametersSettingsValues_ValueChanged;

      axisLabelX = modelXAxisLabel.Value;
      axisLabelY = modelYAxisLabel.Value;

      // Each list is cleared before copying so that a repeated load does not duplicate entries.
      parametersSettingsDeviceNamesList.Clear();
      foreach (string s in modelParametersSettingsDeviceNames.Value)
      {
        parametersSettingsDeviceNamesList.Add(s);
      }

      parametersSettingsPathsList.Clear();
      foreach (string s in modelParametersSettingsPaths.Value)
      {
        parametersSettingsPathsList.Add(s);
      }

      parametersSettingsValuesList.Clear();
      foreach (string s in modelParametersSettingsValues.Value)
      {
        parametersSettingsValuesList.Add(s);
      }
    }

    /// <summary>
    /// Keeps the string and list mirrors in step with the model attribute whenever it reports a
    /// change.
    /// </summary>
    void modelParametersSettingsValues_ValueChanged(object sender, IAttribute attribute)
    {
      parametersSettingsValues = modelParametersSettingsValues.AsString();
      parametersSettingsValuesList.Clear();
      foreach (string s in modelParametersSettingsValues.Value)
      {
        parametersSettingsValuesList.Add(s);
      }
    }

    void modelParametersSettingsDeviceNames_ValueChanged(object sender, IAttribute attribute)
    {
      parametersSettingsDeviceNames = modelParametersSettingsDeviceNames.AsString();
      parametersSettingsDeviceNamesList.Clear();
      foreach (string s in modelParametersSettingsDeviceNames.Value)
      {
        parametersSettingsDeviceNamesList.Add(s);
      }
    }

    void modelParametersSettingsPaths_ValueChanged(object sender, IAttribute attribute)
    {
      parametersSettingsPaths = modelParametersSettingsPaths.AsString();
      parametersSettingsPathsList.Clear();
      foreach (string s in modelParametersSettingsPaths.Value)
      {
        parametersSettingsPathsList.Add(s);
      }
    }

    void modelConfigDescription_ValueChanged(object sender, IAttribute attribute)
    {
      configDescription = modelConfigDescription.Value;
    }

    void modeltrace_ValueChanged(object sender, IAttribute attribute)
    {
      ReadTracePoints();
    }

    /// <summary>
    /// Serializes ReadTracePoints, so two merges cannot interleave their ContainsKey and Add calls
    /// on data.
    /// </summary>
    private readonly object lockObject = new object();
    /// <summary>
    /// Starts with an empty delegate so it can be raised without a null check.
    /// </summary>
    public event EventHandler<TraceDataUpdateEventArgs> TraceDataUpdated = delegate { };

    /// <summary>
    /// Example: with data already holding x=1 and NewPoints (1,5),(2,7),(2,9), only (2,7) is added
    /// to data and sent with the event. The event fires even when nothing was added, carrying an
    /// empty dictionary.
    /// </summary>
    private void ReadTracePoints()
    {
      lock (lockObject)
      {
        IList<PairDoubleAttribute> newPoints = Modeltrace.NewPoints;
        Dictionary<double, double> newData = new Dictionary<double, double>(newPoints.Count);
        foreach (PairDoubleAttribute point in newPoints)
        {
          double xValue = point.XValue;
          double yValue = point.YValue;
          if (!data.ContainsKey(xValue))
          {
            data.Add(xValue, yValue);
            newData.Add(xValue, yValue);
          }
        }
        TraceDataUpdated(this, new TraceDataUpdateEventArgs(id, newData));
      }
    }

    /// <summary>
    /// Only asks the model to clear; the local dictionaries are emptied when the model's
    /// ValueCleared event reaches modeltrace_ValueCleared.
    /// </summary>
    public void ClearDataPoints()
    {
      Modeltrace.Clear(this);
    }

    public event EventHandler TraceDataPointsCleared = delegate { };

    /// <summary>
    /// Local buffers are emptied before TraceDataPointsCleared fires, so listeners see an empty
    /// Data in every display mode.
    /// </summary>
    void modeltrace_ValueCleared(object sender, IAttribute attribute)
    {
      ClearInternalDataPoints();
      TraceDataPointsCleared(this, EventArgs.Empty);
    }

    private void ClearInternalDataPoints()
    {
      data.Clear();
      fftData.Clear();
      dyDtData.Clear();
    }
  }
}
