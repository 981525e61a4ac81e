/*
 * Round-trips UI messages through UIComMessage serialization and checks how MessageExecutor's
 * EndExecute behaves on a result that was already ended and on a message still queued at Stop.
 */
using System;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using ArchitectureLayer.Messages;
using IDTMUIMessaging;
using KernelInterfaces.Techno;
using Servo4UIMessagesLibrary.UISpecificMessages;
using UIMessagesLibrary.UISpecificMessages;
using Xunit;

namespace Tests
{
    public class MessagesTests
    {
        [Fact]
        public void ResponsesCrossTheComMessageInsideTheAsyncResponseEvent()
        {
            // The DTM wraps the responses of an asynchronous send in this event and hands it on as a UIComMessage.
            ExecuteSyncActionRsp rsp = new ExecuteSyncActionRsp("Panel2") { SynchronousServiceId = "Svc", SyncResult = new object[] { 3, "x" } };
            UIComMessage com = new UIComMessage(new UIDtmAsyncResponseEvent("NotUse", "invoke-1", new UiResponseMessage[] { rsp }));

            // The serialized bytes are read back through UiComResponseMessage, the receiving side,
            // instead of the original message.
            UIDtmAsyncResponseEvent back = (UIDtmAsyncResponseEvent)new UiComResponseMessage(com.GetSerialisedData()).Deserialize();

            Assert.Equal("NotUse", back.PanelId);
            Assert.Equal("invoke-1", back.AsyncResponseId);
            ExecuteSyncActionRsp backRsp = Assert.IsType<ExecuteSyncActionRsp>(Assert.Single(back.Responses));
            Assert.Equal("Panel2", backRsp.PanelId);
            Assert.Equal("Svc", backRsp.SynchronousServiceId);
            // The mixed int and string result array must come back with the same values and
            // element types.
            Assert.Equal(new object[] { 3, "x" }, backRsp.SyncResult);
        }

        [Fact]
        public void AComMessageRefusesATypeThatNoUiMessageCarries()
        {
            // A Version is serializable, but no UI message carries one.
            UIComMessage com = new UIComMessage(new HMIEventMessage("Panel2", "Value", new Version(1, 2)));

            // The failure is expected only at deserialization: building the message and
            // serializing it do not throw.
            Assert.Throws<SerializationException>(() => new UiComResponseMessage(com.GetSerialisedData()).Deserialize());
        }

        [Fact]
        public void EndExecuteGivesNullForAResultThatItHasAlreadyEnded()
        {
            MessageExecutor executor = new MessageExecutor();
            executor.Start();
            try
            {
                // Runs the function on the argument "done", so the first EndExecute returns
                // "done!".
                IAsyncResult result = executor.ExecuteAsync(new Func<string, string>(text => text + "!"), (AsyncCallback)null, null, "done");

                Assert.Equal("done!", executor.EndExecute(result));
                // A second EndExecute on the same result gives null.
                Assert.Null(executor.EndExecute(result));
            }
            finally
            {
                // Stopping in finally means the executor is stopped even when an assertion fails.
                executor.Stop();
            }
        }

        [Fact]
        public void EndExecuteReturnsForAMessageThatAStopLeftInTheQueue()
        {
            MessageExecutor executor = new MessageExecutor();
            executor.Start();
            ManualResetEvent running = new ManualResetEvent(false), release = new ManualResetEvent(false);
            // Set returns true, so the function goes on to block on release and keeps the executor
            // busy with this first message.
            executor.ExecuteAsync(new Func<string, bool>(text => running.Set() && release.WaitOne()), (AsyncCallback)null, null, "first");
            running.WaitOne();
            // Queued while the first message blocks, and Stop comes before release, so this
            // message is still waiting when the executor stops.
            IAsyncResult queued = executor.ExecuteAsync(new Func<string, string>(text => text), (AsyncCallback)null, null, "queued");
            executor.Stop();
            release.Set();

            // EndExecute runs on a task with a 5000 ms limit, so if it blocks the test fails
            // instead of hanging. It must return null.
            Task<object> end = Task.Run(() => executor.EndExecute(queued));
            Assert.True(end.Wait(5000));
            Assert.Null(end.Result);
        }

        [Fact]
        public void TheLoaderAndFlashFilesCrossTheComMessageByteForByte()
        {
            byte[] image = { 0x00, 0x7F, 0x80, 0xA5, 0xFF };
            DownloadLoaderRequest request = new DownloadLoaderRequest("Flash") { flashFileBuffer = image, flashBufferLength = 5, loaderFileBuffer = image, loaderBufferLength = 5 };

            // Deserialize is called on the same UIComMessage, without a separate response message.
            DownloadLoaderRequest back = (DownloadLoaderRequest)new UIComMessage(request).Deserialize();

            Assert.Equal(image, back.flashFileBuffer);
            Assert.Equal(image, back.loaderFileBuffer);
        }

        [Fact]
        public void ALoaderRequestWithOnlyTheFlashFileCrossesTheComMessage()
        {
            // The loader buffer is left unset, and the test expects it to come back as null while
            // the flash buffer keeps its bytes.
            DownloadLoaderRequest request = new DownloadLoaderRequest("Flash") { flashFileBuffer = new byte[] { 1, 2 }, flashBufferLength = 2 };

            DownloadLoaderRequest back = (DownloadLoaderRequest)new UIComMessage(request).Deserialize();

            Assert.Equal(new byte[] { 1, 2 }, back.flashFileBuffer);
            Assert.Null(back.loaderFileBuffer);
        }
    }
}
