/*
 * Hosts a PressableButton that fills the control and ties its caption to an IAttribute.
 * InitializeFromLocalizableAttribute takes the attribute's id and displayed value and subscribes
 * to its ValueChanged, so each later change is passed to ChangeText again. Destroy drops that
 * subscription before the base teardown. Clicks on the inner button are forwarded to the control,
 * and Enabled changes on the control are forwarded to the inner button.
 */
using Servo4GraphicControls.Base;
using ParametersManager.Valorizations.Attributes;

namespace Servo4GraphicControls.Button {

    public partial class ButtonControl : CommandControl {
        #region private members
        private IAttribute localizableAttribute;
        
        /// <summary>
        /// Returned by Id; stays "not set" until InitializeFromLocalizableAttribute runs. Col and
        /// Row start at -1 until callers set them.
        /// </summary>
        private string buttonId = "not set";
        private int col = -1;
        private int row = -1;
        #endregion

        public ButtonControl() {
            InitializeComponent();
        }

        #region public properties
        public int Col {
            get { return col; }
            set { col = value; }
        }

        public string Id {
            get { return this.buttonId; }
        }

        public int Row {
            get { return row; }
            set { row = value; }
        }

        public bool Spanned { get; set; }
        #endregion

        public override void Destroy() {
            if (null != localizableAttribute) {
                localizableAttribute.ValueChanged -= localizableAttribute_OnValueChanged;
                localizableAttribute = null;
            }
            base.Destroy();
        }

        /// <summary>
        /// localizableAtt must not be null, since its Id is read first.
        /// </summary>
        public void InitializeFromLocalizableAttribute(IAttribute localizableAtt) {
            this.localizableAttribute = localizableAtt;
            this.buttonId = localizableAtt.Id;
            ChangeText(button, localizableAtt.AsDisplayedValue());
            // register value changed event
            localizableAtt.ValueChanged += localizableAttribute_OnValueChanged;
        }

        protected override void OnEnabledChanged(System.EventArgs e) {
            base.OnEnabledChanged(e);
            EnableControl(button, this.Enabled);
        }

        private void button_Click(object sender, System.EventArgs e) {
            OnClick(e);
        }

        private void localizableAttribute_OnValueChanged(object sender, IAttribute attribute) {
            ChangeText(button, attribute.AsDisplayedValue());
        }
    }
}
