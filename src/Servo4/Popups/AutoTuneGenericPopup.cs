/*
 * Keeps the text of a popup's controls in step with configuration attributes. InitializeFromConf
 * stores the configuration and walks the control tree for Tags that start with "ATB#". It maps
 * each resolved attribute to its control, subscribes to its changes, then writes every current
 * value. Later changes rewrite the text through ChangeText, which moves to the UI thread when
 * needed. Destroy, also run on disposal, unsubscribes and empties the map.
 */
namespace Servo4.Popups
{
    using GUILibraryInterfaces.DialogBox;
    using static GUILibraryInterfaces.Common.PropertyModel;
    using Servo4CommandServices;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Valorizations;

    public partial class AutoTuneGenericPopup : PSDialogBoxStandard, IConfigurable
    {
        private IConfiguration relatedConfiguration;
        protected Dictionary<IAttribute, Control> linkedControls = new Dictionary<IAttribute, Control>();

        public AutoTuneGenericPopup()
        {
            InitializeComponent();
        }

        /// <summary>
        /// relatedConfiguration must already be set, as InitializeFromConf does first. Paths that
        /// don't resolve to an IAttribute are ignored. If one attribute is registered twice, the
        /// first control is kept.
        /// </summary>
        protected virtual void RegisterLabelLink(Control control, string attributePath)
        {
            IAttribute labelAttribute = relatedConfiguration.GetChild(attributePath) as IAttribute;
            if (labelAttribute != null)
            {
                // registro l'evento di modifica alla variazione dell'attributo
                labelAttribute.ValueChanged += new IAttributeValueChangedHandler(labelAttribute_ValueChanged);
                if (!linkedControls.ContainsKey(labelAttribute))
                {
                    linkedControls.Add(labelAttribute, control);
                }
            }
        }

        protected virtual void RefreshLabels()
        {
            // scansione collegamenti
            foreach (var vLinkedAttribute in linkedControls)
            {
                // label da aggiornare
                ChangeText(vLinkedAttribute.Value, vLinkedAttribute.Key.AsString());
            }
        }

        /// <summary>
        /// Controls that implement IConfigurable are skipped together with their children; all
        /// others are searched recursively.
        /// </summary>
        protected virtual void RegisterLabelLinks(Control.ControlCollection controls)
        {
            string labelPath;
            foreach (Control widget in controls)
            {
                if (!(widget is IConfigurable))
                {
                    labelPath = widget.Tag as string;
                    // controllo se il controllo viene inizializzato da un attributo
                    if (labelPath != null && labelPath.StartsWith("ATB#"))
                    {
                        RegisterLabelLink(widget, labelPath);
                    }
                    // ricorsione
                    RegisterLabelLinks(widget.Controls);
                }
            }
        }

        /// <summary>
        /// Removal with a newly built delegate works because delegates compare by target and
        /// method.
        /// </summary>
        protected virtual void UnregisterLabelLinks()
        {
            // scansione collegamenti
            foreach (var vLinkedAttribute in linkedControls)
            {
                // label da aggiornare
                vLinkedAttribute.Key.ValueChanged -= new IAttributeValueChangedHandler(labelAttribute_ValueChanged);
            }
            linkedControls.Clear();
        }

        /// <summary>
        /// Looks up the control by the attribute argument, so attributes no longer in the map, as
        /// after UnregisterLabelLinks, change nothing.
        /// </summary>
        private void labelAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            if (linkedControls.ContainsKey(attribute))
            {
                // control da modificare
                Control control = linkedControls[attribute];
                // aggiorno il testo del control
                ChangeText(control, attribute.AsString());
            }
        }

        /// <summary>
        /// Off the UI thread, the call is queued with BeginInvoke and returns at once, then runs
        /// again on the UI thread. A RichTextBox takes the text as RTF, so its attribute must hold
        /// RTF markup.
        /// </summary>
        protected void ChangeText(Control controlToChange, string newText)
        {
            // verifico se sono thread safe
            if (this.InvokeRequired)
            {
                BeginInvoke(new System.Action<Control,string>(ChangeText),controlToChange,newText);
                return;
            }

            // controllo se si diverso di un RichControl 
            if (controlToChange as RichTextBox != null)
            {
                ((RichTextBox)controlToChange).Rtf = newText;
            }
            else
            {
                // api di estensione della form 
                controlToChange.Text = newText;
            }
        }

        #region IConfigurable Members

        public virtual void InitializeFromConf(IConfiguration zoneConf, ICommandPanel cmdPanel, ICommandManager cmdManager)
        {
            relatedConfiguration = zoneConf;
            // resetto dictionary nel caso sia stato aperta la finestra piu volte
            linkedControls.Clear();
            RegisterLabelLinks(this.Controls);
            RefreshLabels();
        }

        public virtual void Destroy()
        {
            UnregisterLabelLinks();
            relatedConfiguration = null;
        }

        #endregion

        /// <summary>
        /// Setup runs only when the first argument is an IConfiguration, with no command panel or
        /// manager.
        /// </summary>
        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            if (userData != null && userData.Length > 0 && userData[0] != null && userData[0] is IConfiguration)
            {
                InitializeFromConf(userData[0] as IConfiguration, null, null);
            }           
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Runs only on explicit disposal and detaches the attribute handlers.
                Destroy();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
