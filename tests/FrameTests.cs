using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Frame;
using Jigfdt.COMInterop;
using Jigfdt.Fdt100;
using Xunit;

namespace Tests
{
    public class FrameTests
    {
        /// <summary>
        /// An attribute path: segments joined by '|', each with a tag and a name split by '#'.
        /// </summary>
        private const string AccelerationTime = "MDL#DeviceParameters|CFG#Settings|PRM#AccelerationTime|ATB#Value";

        private static string Value(FrameWindow frame)
        {
            return DriveTests.Drive(frame).ParametersManager.GetAttribute(AccelerationTime).AsString();
        }

        private static void Edit(FrameWindow frame, string value)
        {
            DriveTests.Drive(frame).ParametersManager.GetAttribute(AccelerationTime).ChangeFromString(frame, value);
        }

        [Fact]
        public void DtmRefusesCallsInTheWrongState()
        {
            // The DTM is created straight from its ProgID, without the frame, so none of the
            // frame's start-up calls reach it.
            object dtm = Activator.CreateInstance(FrameWindow.FindProgId("Lexium28"));
            UCOMIPersistPropertyBag persist = (UCOMIPersistPropertyBag)dtm;
            persist.InitNew();
            PropertyBag bag = new PropertyBag();
            persist.Save(bag, true, true);
            // A new instance that has not been started saves an empty property bag.
            Assert.Equal(0, bag.Count);
            // In this state Config is refused, and GetFunctions returns the empty <FDT/> instead
            // of a function list.
            Assert.False(((IDtm)dtm).Config("<FDT/>"));
            Assert.Equal("<FDT/>", ((IDtm)dtm).GetFunctions("<FDT operationPhase=\"engineering\"/>"));
        }

        [Fact]
        public void TheFrameStartsTheDtmAndASavedProjectLoadsBack()
        {
            string saved = Path.GetTempFileName();
            using FrameWindow frame = new FrameWindow { Interactive = false };
            // The log, joined by newlines, is the failure message, so a failed start shows its
            // trace.
            Assert.True(frame.Start(null), string.Join("\n", frame.Log));
            Assert.Contains("Environment -> True", frame.Log);
            Assert.NotEmpty(frame.Functions);
            Assert.True(frame.Save(saved));
            frame.Release();
            Assert.Contains("PrepareToRelease -> True", frame.Log);

            using FrameWindow loaded = new FrameWindow { Interactive = false };
            // A second frame started with the saved path loads that project, and its log records
            // the Load call with the path.
            Assert.True(loaded.Start(saved), string.Join("\n", loaded.Log));
            loaded.Release();
            Assert.Contains("Load(" + saved + ") -> done", loaded.Log);
        }

        // The frame's download writes the edited value into the drive, and its upload reads it back over a later edit.
        [Fact]
        public void DownloadWritesTheEditedValueThatUploadReadsBack()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            try
            {
                frame.Start(null);
                // Download fails while the frame is still offline.
                Assert.False(frame.Download());
                Edit(frame, "345");
                Assert.True(frame.GoOnline());
                Assert.True(frame.Download());
                // The edit to 1 made after the download exists only in the DTM; Upload replaces it
                // with the 345 held by the drive.
                Edit(frame, "1");
                Assert.True(frame.Upload());
                Assert.Equal("345", Value(frame));
            }
            finally
            {
                frame.Release();
            }
        }

        // Project/Load after an unsaved edit loads the saved value: the release before it saves nothing into the file.
        [Fact]
        public void LoadAfterAnUnsavedEditGivesTheSavedValue()
        {
            string saved = Path.GetTempFileName();
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            try
            {
                frame.Start(null);
                Edit(frame, "432");
                Assert.True(frame.Save(saved));
                Edit(frame, "1000");
                // Items[0] is the Project menu; PerformClick runs its Load entry as a click would,
                // reloading the file saved with 432 and discarding the unsaved 1000.
                ToolStripMenuItem project = (ToolStripMenuItem)frame.MainMenuStrip.Items[0];
                project.DropDownItems.Cast<ToolStripItem>().Single(item => item.Text == "Load").PerformClick();
                Assert.Equal("432", Value(frame));
            }
            finally
            {
                frame.Release();
                File.Delete(saved);
            }
        }
    }
}
