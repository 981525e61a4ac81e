using System.Linq;
using Frame;
using RENLAVO.Fault.Panel;
using RENLAVO.ParametersList.Panel;
using Xunit;

namespace Tests
{
    // The release of the DTM by the frame stand-in: the kernel releases its modules in the order of kernel.config.
    public class ReleaseTests
    {
        [Fact]
        public void TheDtmIsReleasedWithoutAKernelError()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(frame.Start(null));
            frame.Release();
            lock (frame.Log)
            {
                Assert.Contains("PrepareToRelease -> True", frame.Log);
                Assert.DoesNotContain(frame.Log, line => line.StartsWith("event OnErrorMessage Kernel error while preparing to release"));
            }
        }

        // After the device view showed its Parameters and then its Faults tab, the faults panel unloads on a tab control whose pages are gone.
        [Fact]
        public void TheDtmIsReleasedWithoutAKernelErrorAfterTheParametersAndFaultsTabs()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            try
            {
                frame.Start(null);
                DeviceTabsTests.OpenTab<ParametersListPanel>(frame, "Parameters");
                DeviceTabsTests.OpenTab<FaultPanel>(frame, "Faults");
            }
            finally
            {
                frame.Release();
            }
            lock (frame.Log)
            {
                Assert.DoesNotContain(frame.Log, line => line.StartsWith("event OnErrorMessage Kernel error while preparing to release"));
            }
        }
    }
}
