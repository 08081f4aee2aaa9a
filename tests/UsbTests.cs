/*
 * Feeds Windows device and power messages to the usbDetector window of TTP_Listener and checks how
 * Class_TTP reacts. A query-remove sets the LED blinking red, a suspend closes the port and a
 * resume reopens it. A removal calls the detached handler, and an arrival attaches the port again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace NortaRel.Tests
{
    /// <summary>Window messages handed to the UsbDetector that TTP_Listener made.</summary>
    public class UsbTests
    {
        const int WM_DEVICECHANGE = 0x0219, WM_POWERBROADCAST = 0x0218;

        /// <summary>
        /// Reaches the private listener and its usbDetector by reflection and calls WndProc with a
        /// built message, so no real device or power event is needed.
        /// </summary>
        static void Send(Class_TTP ttp, int msg, int wParam, int lParam)
        {
            object listener = typeof(Class_TTP).GetField("listener", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ttp);
            NativeWindow detector = (NativeWindow)typeof(TTP_Listener).GetField("usbDetector", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(listener);
            Message m = Message.Create(detector.Handle, msg, (IntPtr)wParam, (IntPtr)lParam);
            object[] args = { m };
            typeof(NativeWindow).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(detector, args);
        }

        [Fact]
        public void QueryRemove_BlinksRed_SuspendCloses_AndResumeReopens()
        {
            using (StandIn standIn = new StandIn())
            {
                Class_TTP ttp = TtpTests.Open(new List<string>());
                try
                {
                    // 0x8001 is the query-remove event of WM_DEVICECHANGE.
                    Send(ttp, WM_DEVICECHANGE, 0x8001, 0);
                    Assert.True(standIn.Saw("LED RED_BLINKING 15000 ms"));
                    // The first power message closes the port, and the second, with wParam 0x12,
                    // reopens it under the same name.
                    Send(ttp, WM_POWERBROADCAST, 0, 1);
                    Assert.False(ttp.IsPortOpen);
                    Send(ttp, WM_POWERBROADCAST, 0x12, 0);
                    Assert.True(ttp.IsPortOpen);
                    Assert.Equal(StandIn.Port, ttp.PortName);
                }
                finally
                {
                    ttp.PortClose();
                }
            }
        }

        [Fact]
        public void Removal_ReachesTheDetachedHandler_AndArrivalAttachesAgain()
        {
            List<string> attached = new List<string>(), detached = new List<string>();
            Class_TTP ttp;
            using (StandIn standIn = new StandIn())
                ttp = TtpTests.Open(attached, detached);
            try
            {
                Send(ttp, WM_DEVICECHANGE, 0x8004, 0);
                Assert.Equal(new[] { StandIn.Port }, detached);
                Assert.False(ttp.IsPortOpen);

                using (StandIn standIn = new StandIn())
                {
                    Send(ttp, WM_DEVICECHANGE, 0x8000, 0);
                    Assert.Equal(new[] { StandIn.Port, StandIn.Port }, attached);
                    Assert.True(ttp.IsPortOpen);
                    Assert.True(standIn.Saw("CHANNEL 7"));
                }
            }
            finally
            {
                ttp.PortClose();
            }
        }
    }
}
