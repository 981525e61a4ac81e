using System;
using System.IO;
using Frame;
using Jigfdt.COMInterop;
using Jigfdt.Fdt100;
using Xunit;

namespace Tests
{
    public class FrameTests
    {
        [Fact]
        public void DtmRefusesCallsInTheWrongState()
        {
            object dtm = Activator.CreateInstance(FrameWindow.FindProgId("Lexium28"));
            UCOMIPersistPropertyBag persist = (UCOMIPersistPropertyBag)dtm;
            persist.InitNew();
            PropertyBag bag = new PropertyBag();
            persist.Save(bag, true, true);
            Assert.Equal(0, bag.Count);
            Assert.False(((IDtm)dtm).Config("<FDT/>"));
            Assert.Equal("<FDT/>", ((IDtm)dtm).GetFunctions("<FDT operationPhase=\"engineering\"/>"));
        }

        [Fact]
        public void TheFrameStartsTheDtmAndASavedProjectLoadsBack()
        {
            string saved = Path.GetTempFileName();
            FrameWindow frame = new FrameWindow { Interactive = false };
            Assert.True(frame.Start(null), string.Join("\n", frame.Log));
            Assert.Contains("Environment -> True", frame.Log);
            Assert.NotEmpty(frame.Functions);
            Assert.True(frame.Save(saved));
            frame.Release();
            Assert.Contains("PrepareToRelease -> True", frame.Log);

            FrameWindow loaded = new FrameWindow { Interactive = false };
            Assert.True(loaded.Start(saved), string.Join("\n", loaded.Log));
            loaded.Release();
            Assert.Contains("Load(" + saved + ") -> done", loaded.Log);
        }
    }
}
