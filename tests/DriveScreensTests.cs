/*
 * The constructor starts a kernel on the drivescreenstestdata domain for each test and takes the
 * test module's parameters manager. The widget tests then bind a drive widget to a parameter
 * fetched by path, act on its inner text box or check box by raising protected event handlers
 * through reflection, and check the parameter's attributes and the shown text together. The
 * register editor tests need no parameter: they build a RegisterValue from its encoded string and
 * read back its edited and displayed forms.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Servo4.SketchViews.CodedViews.Scaling.Mechanics;
using Servo4DeviceView.Grid;
using Servo4GraphicControls.Display;
using Servo4GraphicControls.Edit;
using Servo4GraphicControls.Numeric;
using Servo4Monitoring;
using Servo4utils.Register;
using Xunit;

namespace Tests
{
    // The drive's widgets on the drive parameters of drivescreenstestdata, bound to their
    // parameter as GenericSketchViewPanel binds them to the drive's parameters manager; the
    // register editor on a register's edited text, as the register cell gives it.
    public class DriveScreensTests : KernelHost
    {
        /// <summary>
        /// Port of the DevicePM brick; Parameter resolves every path against it, so every widget in
        /// a test shares the same parameter instances.
        /// </summary>
        private IParametersManagerPort device;

        public DriveScreensTests() : base("drivescreenstestdata")
        {
            IKernel kernel = (IKernel)StartKernel(true);
            // The brick is looked up by its domain#module#brick path in the kernel that the base
            // class started.
            device = kernel.ElementsProvider.GetElement<ParametersManagerBrick>("DriveScreensTestDomain#DriveScreensTestModule#DevicePM").parameterManagerPort;
        }

        private IParameter Parameter(string path)
        {
            // Paths are relative to the Main configuration; for example "CFG#EEPROM|PRM#ID_P4_05"
            // becomes "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P4_05".
            return (IParameter)device.GetElement("MDL#DeviceParameters|CFG#Main|" + path);
        }

        // Raises a protected On<Event> of a control, as the user's action does.
        private static void Raise(Control control, string onEvent, EventArgs args)
        {
            // The handler is chosen by the runtime type of args, so a KeyEventArgs selects
            // OnKeyDown(KeyEventArgs) and EventArgs.Empty selects the plain overloads.
            control.GetType().GetMethod(onEvent, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null).Invoke(control, new object[] { args });
        }

        [Fact]
        public void AValueTypedInAFactorUpDownIsWrittenWithTheDecimalsOfItsParameter()
        {
            IParameter speed = Parameter("CFG#EEPROM|PRM#ID_P4_05");
            Servo4UpDownFactorEditControl upDown = new Servo4UpDownFactorEditControl();
            upDown.InitializeFromParameter(speed);
            TextBox box = ScreensTests.Find<TextBox>(upDown);
            // The shown text carries the parameter's unit until the box is entered.
            Assert.Equal("100.0 rpm", box.Text);

            // Entering the box strips the unit, so the user edits the bare number.
            Raise(box, "OnEnter", EventArgs.Empty);
            Assert.Equal("100.0", box.Text);
            box.Text = "12.5";
            // Return commits the typed text to the parameter.
            Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Return));

            // The parameter keeps one decimal as a whole number: 12.5 × 10 = 125.
            Assert.Equal("125", speed.GetAttribute("Value").AsString());
            Assert.Equal("12.5 rpm", box.Text);
        }

        [Fact]
        public void AnUpDownShowsAndReleasesAParameterWithoutUnit()
        {
            UpDownEditControl upDown = new UpDownEditControl();
            upDown.InitializeFromParameter(Parameter("CFG#EEPROM|PRM#ID_MOTION_NORMPOSNUM"));
            Assert.Equal("1", upDown.Controls.Find("numericUpDown", true)[0].Text);
            // Destroy releases the widget's binding; the test passes as long as it doesn't throw.
            upDown.Destroy();
        }

        [Fact]
        public void AScalingFactorBeyondTheDrivesLimitIsRefusedInTheScalingPanel()
        {
            None scaling = new None();
            SimpleEditControl numerator = null;
            // Each edit control of the panel carries its parameter path. Those that resolve in the
            // test device are bound as the panel binds them, and the last one becomes numerator.
            foreach (SimpleEditControl edit in scaling.GetAllControlsOfType<SimpleEditControl>(scaling.Controls))
            {
                IParameter parameter = device.GetElement(edit.ParameterFullPath) as IParameter;
                if (parameter != null)
                {
                    edit.InitializeFromParameter(parameter);
                    numerator = edit;
                }
            }
            IAttribute value = Parameter("CFG#EEPROM|PRM#ID_MOTION_NORMPOSNUM").GetAttribute("Value");
            TextBox box = ScreensTests.Find<TextBox>(numerator);

            // Each pass clicks, types and leaves the box. 20000 is accepted; 40000 is beyond the
            // drive's limit and refused.
            foreach (string typed in new[] { "20000", "40000" })
            {
                Raise(box, "OnClick", EventArgs.Empty);
                box.Text = typed;
                Raise(box, "OnLeave", EventArgs.Empty);
            }

            // After the refusal both the parameter and the box keep the last accepted 20000.
            Assert.Equal("20000", value.AsString());
            Assert.Equal("20000", box.Text);
        }

        [Fact]
        public void ADigitalInputWidgetShowsTheStateOfItsInputAndTheForcedValueWhileForced()
        {
            IParameter input = Parameter("CFG#RAM|PRM#ID_DI1");
            // The widget is told which attributes hold the input's state, forced flag, forced
            // value and short label.
            DigitalIOWidget widget = new DigitalIOWidget
            {
                UnforcedValueAttribute = "ATB#State",
                ForceActiveAttribute = "ATB#Forced",
                ForcedValueAttribute = "ATB#ForcedValue",
                ShortLabelAttribute = "ATB#ShortLabel"
            };
            widget.InitializeFromParameter(input);
            BooleanDisplay display = ScreensTests.Find<BooleanDisplay>(widget);
            Assert.Equal("DI1", widget.ShortLabel);
            // The test data's State starts true.
            Assert.True(display.Value);

            input.GetAttribute("State").ChangeFrom(this, false);
            Assert.False(display.Value);

            // ForcedValue is set before Forced, so it is already true when forcing turns on.
            input.GetAttribute("ForcedValue").ChangeFrom(this, true);
            input.GetAttribute("Forced").ChangeFrom(this, true);
            Assert.True(display.Value);
            Assert.True(display.Forced);

            // Once unforced, the display falls back to State, which is still false.
            input.GetAttribute("Forced").ChangeFrom(this, false);
            Assert.False(display.Value);
        }

        [Fact]
        public void TheRegisterEditorEditsTheBitsAndFieldsOfARegister()
        {
            RegisterValue register = new RegisterValue();
            // Items are separated by "|", each as KIND#name#value; BIT items are flags and REG
            // items are numeric fields.
            Assert.True(register.InitializeFromString("BIT#bit1#False|BIT#bit4#True|REG#reg1#12"));
            RegisterControl editor = new RegisterControl();
            editor.SetContent(register);

            // The result below shows that this check box is bit1's, the only false bit.
            ScreensTests.Find<CheckBox>(editor).Checked = true;
            TextBox field = ScreensTests.Find<TextBox>(editor);
            Assert.Equal("12", field.Text);
            field.Text = "7";
            // Leaving the field commits its text.
            Raise(field, "OnLeave", EventArgs.Empty);

            Assert.Equal("BIT#bit1#True|BIT#bit4#True|REG#reg1#7", editor.RegisterValue.AsEditedValue);
            // The displayed form lists the set bits and each field with its value in parentheses.
            Assert.Equal("bit1,bit4,reg1(7)", editor.RegisterValue.AsDisplayedValue);
        }

        [Fact]
        public void TheRegisterEditorKeepsAFieldThatIsNotANumberUnvalidated()
        {
            RegisterValue register = new RegisterValue();
            register.InitializeFromString("REG#reg1#12");
            RegisterControl editor = new RegisterControl();
            editor.SetContent(register);
            TextBox field = ScreensTests.Find<TextBox>(editor);

            Raise(field, "OnEnter", EventArgs.Empty);
            field.Text = "twelve";
            // The Return handling is called directly; "twelve" is not a number, so the editor
            // stays unvalidated and the field keeps 12.
            editor.ProcessOnReturnKeyDown();

            Assert.False(editor.AllControlsAreValidated);
            Assert.Equal("REG#reg1#12", editor.RegisterValue.AsEditedValue);
        }
    }
}
