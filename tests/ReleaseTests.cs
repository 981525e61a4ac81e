using System.Linq;
using Frame;
using Xunit;

namespace Tests
{
    // The release of the DTM by the frame stand-in: the kernel releases its modules in the order of kernel.config.
    public class ReleaseTests
    {
        [Fact]
        public void TheDtmIsReleasedWithoutAKernelError()
        {
            FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Assert.True(frame.Start(null));
            frame.Release();
            lock (frame.Log)
            {
                Assert.Contains("PrepareToRelease -> True", frame.Log);
                Assert.DoesNotContain(frame.Log, line => line.StartsWith("event OnErrorMessage Kernel error while preparing to release"));
            }
        }
    }
}
