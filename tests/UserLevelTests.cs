using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;
using Frame;
using RENLAVO.ParametersList.Panel;
using Syncfusion.Grouping;
using Xunit;

namespace Tests
{
    // The drive's user level (Servo4.ApplicativeFunctions' dialog) and power state decide which parameters the device
    // view's Parameters grid lets the user edit (Servo4CommandServices' ToolExpertLevelProcessor, AmpOffOnlyProcessor).
    public class UserLevelTests
    {
        private const int StatusWord = 800;

        // Chooses the level in the "User level" dialog that the drive's function shows, and presses OK.
        private static void ChooseLevel(FrameWindow frame, string level)
        {
            Thread user = new Thread(() =>
            {
                Form form = null;
                for (int i = 0; i < 200 && (form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "User level" && f.Visible)) == null; i++)
                    Thread.Sleep(50);
                form?.Invoke(new Action(() =>
                {
                    CommandZonesTests.Descendants(form).OfType<ComboBox>().Single().SelectedItem = level;
                    CommandZonesTests.Click(form.AcceptButton as Button);
                }));
            }) { IsBackground = true };
            user.Start();
            Assert.True(frame.OpenFunction(DriveFunctionsTests.FunctionId(frame, "User level")));
            user.Join(15000);
        }

        private static ExtPSGridGrouping SettingsGrid(FrameWindow frame)
        {
            ParametersListPanel list = DeviceTabsTests.OpenTab<ParametersListPanel>(frame, "Parameters");
            list.GetTabTreeView("Tab.PARAMETERS").SelectedNode = list.GetTabTreeView("Tab.PARAMETERS").Nodes[0];
            return ScreensTests.Find<ExtPSGridGrouping>((Control)list.CurrentSelectedPanel);
        }

        // Waits until the grid shows the parameter's value cell editable (or read-only), and tells
        // whether it does (the grid makes a read-only cell static: the user cannot edit it).
        private static bool Editable(ExtPSGridGrouping grid, string parameter, bool editable)
        {
            int row = grid.Table.DisplayElements.ToList().FindIndex(e => Element.IsRecord(e) && ((string)((DataRowView)Element.GetRecord(e).GetData())["ExtPSGridGrouping_ItemId"]).EndsWith(parameter));
            IoStateTests.WaitFor(() => grid.TableModel[row, 2].ReadOnly != editable);
            return !grid.TableModel[row, 2].ReadOnly;
        }

        [Fact]
        public void BasicMakesAnExpertParameterReadOnlyAndExpertMakesItWritable()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            frame.Start(null);
            ExtPSGridGrouping grid = SettingsGrid(frame);
            // The drive starts at the Basic level.
            bool basic = !Editable(grid, "SpeedLimit", false);
            bool others = Editable(grid, "DecelerationTime", true);
            ChooseLevel(frame, "Expert");
            bool expert = Editable(grid, "SpeedLimit", true);
            ChooseLevel(frame, "Basic");
            bool basicAgain = !Editable(grid, "SpeedLimit", false);
            frame.Release();
            Assert.True(basic);
            Assert.True(others);
            Assert.True(expert);
            Assert.True(basicAgain);
        }

        [Fact]
        public void PowerOnMakesAnAmpOffOnlyParameterReadOnly()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            DeviceTabsTests.Online(frame);
            frame.Drive[StatusWord] = 0x0004;
            ExtPSGridGrouping grid = SettingsGrid(frame);
            bool off = Editable(grid, "ID_P1_01", true);
            // The drive switches its power stage on.
            frame.Drive[StatusWord] = 0x0007;
            bool on = !Editable(grid, "ID_P1_01", false);
            bool others = Editable(grid, "AccelerationTime", true);
            frame.Drive[StatusWord] = 0x0004;
            bool offAgain = Editable(grid, "ID_P1_01", true);
            frame.Release();
            Assert.True(off);
            Assert.True(on);
            Assert.True(others);
            Assert.True(offAgain);
        }
    }
}
