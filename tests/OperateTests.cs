/*
 * Each test goes online, builds an Operate business presenter on the frame's kernel and sends it
 * PerformActionRqst messages by action id, then checks the returned arrays and the simulated
 * drive's registers. Operate gives the presenter its kernel and panel id and runs Initialize, in
 * that order, before any test action.
 */
using System;
using System.Reflection;
using System.Threading;
using ArchitectureLayer.Architecture;
using Frame;
using Servo4CommonUtils.Operate;
using Servo4SketchViewBusinessPresenters.Operate;
using Servo4UIMessagesLibrary;
using Servo4utils;
using TechnologicalKernel.DtmCore;
using UIMessagesLibrary.UISpecificMessages;
using Xunit;

namespace Tests
{
    // The Operate sketch view's direct access by Modbus address, through its business presenter
    // as Servo4OperatePanel sends it its requests, against the simulated drive. A parameter is
    // 32 bits: its high word at its address, its low word at the next.
    public class OperateTests
    {
        private const string Synchronized = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        /// <summary>Goes online and returns the Operate presenter, initialised as the panel does.</summary>
        private static Servo4OperateBusinessPresenter Operate(FrameWindow frame)
        {
            frame.Start(null);
            // The kernel comes from DtmWrapper's private archiLayer field, read by reflection.
            IKernel kernel = (IKernel)typeof(DtmWrapper).GetField("archiLayer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frame.Dtm);
            Assert.True(frame.GoOnline());
            Assert.True(DriveTests.WaitFor(() => ServoUtils.GetDevice(kernel, "System").ExtraDataParametersManager.GetAttribute(Synchronized).AsString() == "YES"));
            Servo4OperateBusinessPresenter presenter = new Servo4OperateBusinessPresenter();
            presenter.SetKernel(kernel);
            presenter.InitializePresenter("Servo4OperatePanel");
            Perform(presenter, "Initialize", null);
            return presenter;
        }

        private static object Perform(Servo4OperateBusinessPresenter presenter, string actionId, object arguments)
        {
            // Every action is answered as a PerformActionRspExt whose Result is returned untyped;
            // the tests cast it to an object array, or take a ParamControlInfo out of one.
            return ((PerformActionRspExt)presenter.TreatCurrentRequest(new PerformActionRqst("Servo4OperatePanel") { ActionId = actionId, Arguments = arguments })).Result;
        }

        [Fact]
        public void OneParameterIsReadAndWrittenByItsModbusAddress()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Servo4OperateBusinessPresenter presenter = Operate(frame);
            frame.Drive[514] = 1;
            frame.Drive[515] = 321;
            object[] read = (object[])Perform(presenter, "ReadDirectAccessParameterValue", "514");
            object[] written = (object[])Perform(presenter, "WriteDirectAccessParameterValue", new object[] { "514", "456" });
            frame.Release();
            // High word 1 and low word 321 read as 1 × 65536 + 321 = 65857, returned as a string.
            Assert.Equal(new object[] { "65857", null }, read);
            Assert.Equal(new object[] { true, null }, written);
            // Writing 456 clears the high word to 0 and puts 456 into the low word.
            Assert.Equal(0, frame.Drive[514]);
            Assert.Equal(456, frame.Drive[515]);
        }

        [Fact]
        public void AMonitoredModbusAddressFollowsTheDrive()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            Servo4OperateBusinessPresenter presenter = Operate(frame);
            // The first element of the returned array is the ParamControlInfo whose Value must
            // follow the low word at 515.
            ParamControlInfo info = (ParamControlInfo)((object[])Perform(presenter, "MonitorDirectAccessParameter", "514"))[0];
            frame.Drive[515] = 77;
            bool followed = DriveTests.WaitFor(() => info.Value == "77");
            // The presenter is released before the frame.
            presenter.ReleasePresenter();
            frame.Release();
            Assert.True(followed);
        }
    }
}
