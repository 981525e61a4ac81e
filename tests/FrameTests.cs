using System;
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
        public void FrameStartsTheDtmKernel()
        {
            FrameWindow frame = new FrameWindow { Interactive = false };
            frame.Start(null);
            frame.Release();
            Assert.Contains("Environment -> True", frame.Log);
            Assert.Contains("PrepareToRelease -> True", frame.Log);
        }
    }
}
