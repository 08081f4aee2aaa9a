using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace NortaRel.Tests
{
    /// <summary>Class_TTP against the stand-in: found and opened by its TTP_Listener, commands and telegrams.</summary>
    public class TtpTests
    {
        /// <summary>
        /// Receiver is 0x80000064, prefix 8 with number 100, the 8,000,000,100 of the example list;
        /// Module is its Kitchen, 000,012,345.
        /// </summary>
        const UInt32 Receiver = 0x80000064, Module = 12345;

        internal static Class_TTP Open(List<string> attached, List<string> detached = null)
        {
            Class_TTP ttp = new Class_TTP((s, e) => attached.Add(e.PortName), (s, e) => { if (detached != null) detached.Add(e.PortName); });
            Assert.Equal(new[] { StandIn.Port }, attached);
            Assert.True(ttp.IsPortOpen);
            return ttp;
        }

        [Fact]
        public void RegistersWritten_AreReadBack_ThroughEscapedFrames()
        {
            using (StandIn standIn = new StandIn())
            {
                Class_TTP ttp = Open(new List<string>());
                try
                {
                    // 0x1002 and 0x0310 hold DLE, STX and ETX bytes, which the frames escape.
                    Assert.True(ttp.DBW(Receiver, 1002, new UInt16[] { 0x1002, 0x0310 }, 3, true));
                    UInt16[] values;
                    // Reading two registers from 1002 returns the written values unchanged, so
                    // escaping and unescaping match in both directions.
                    Assert.True(ttp.DBR(Receiver, 2, 1002, out values));
                    Assert.Equal(new UInt16[] { 0x1002, 0x0310 }, values);
                }
                finally
                {
                    ttp.PortClose();
                }
            }
        }

        [Fact]
        public void Telegrams_AreRaised_WithTheirSignalAndBackground()
        {
            using (StandIn standIn = new StandIn())
            {
                List<MessageReceived_EventArgs> received = new List<MessageReceived_EventArgs>();
                Class_TTP ttp = Open(new List<string>());
                ttp.MessageReceived += (s, e) => { lock (received) received.Add(e); };
                try
                {
                    // MessageReceived runs off the test thread, so the list is locked and polled
                    // for up to five seconds for a telegram whose serial at offset 1 is the
                    // Kitchen module.
                    Assert.True(StandIn.Until(() => { lock (received) return received.Any(e => Global.uInt32(e.Message, 1) == Module); }, 5000));
                    MessageReceived_EventArgs m;
                    lock (received) m = received.First(e => Global.uInt32(e.Message, 1) == Module);
                    Assert.InRange(m.Signal, 40, 95);
                    Assert.InRange(m.Background, 8, 12);
                }
                finally
                {
                    ttp.PortClose();
                }
            }
        }

        [Fact]
        public void Commands_ReturnFalse_WithoutAnswerOrPort_AndTheCouplerNamesTheModule()
        {
            using (StandIn standIn = new StandIn())
            {
                Class_TTP ttp = Open(new List<string>());
                UInt16[] values;
                UInt32 serial = 0;
                UInt16 nv;
                try
                {
                    // Nobody answers for an unknown serial, nor on the coupler with no module under the TTP.
                    Assert.False(ttp.DBR(999, 1, 200, out values));
                    Assert.False(ttp.ReadNV(0, 8, out nv, ref serial, Class_TTP.KANAL.INDUKTIVSCHNITTSTELLE, true));
                    Assert.False(ttp.configuratorIsPlacedOnNode(Module, false));

                    // The place command puts the module under the coupler; after that, only that
                    // serial is confirmed as placed.
                    standIn.Type("place 000,012,345");
                    Assert.True(standIn.Saw("PLACE on"));
                    Assert.True(ttp.configuratorIsPlacedOnNode(Module, false));
                    Assert.False(ttp.configuratorIsPlacedOnNode(Module + 1, false));
                }
                finally
                {
                    ttp.PortClose();
                }
                // Once the port is closed, each of these commands returns false.
                Assert.False(ttp.IsPortOpen);
                Assert.False(ttp.SetChannelRF(7));
                Assert.False(ttp.DBW(Receiver, 1002, new UInt16[] { 1 }, 3, true));
                Assert.False(ttp.Reset(Receiver, true));
            }
        }
    }
}
