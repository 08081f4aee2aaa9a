// Class_TTP: NortaRel's link to the TTP (configurator with radio transceiver, inductive coupler,
// LED and GO button) on a USB serial port, 38400 baud 8N1.
// Frame: STX (0x02) payload ETX (0x03). A payload byte equal to STX, ETX or DLE (0x10) is sent
// as DLE followed by that byte. PC -> TTP payload: [KANAL][telegram]; TTP -> PC payload:
// [KANAL][signal][background][telegram]. A telegram starts with its PTYPE byte, radio and coupler
// telegrams go on with the node's serial (4 bytes); all numbers are little-endian. An answer has
// the command's type byte and the answering node's serial.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Threading;
using System.Windows.Forms;

namespace NortaRel
{
    /// <summary>
    /// Opens the TTP's serial port, sends commands one at a time and waits for their answers;
    /// every other telegram from the TTP is raised as MessageReceived.
    /// </summary>
    public class Class_TTP
    {
        const byte STX = 0x02;
        const byte ETX = 0x03;
        const byte DLE = 0x10;

        const int TIMEOUT_TTP = 300;     // KANAL.SONSTIGES: the TTP itself
        const int TIMEOUT_RF = 800;      // radio and coupler
        const int TIMEOUT_RESET = 3000;  // the node answers after restarting
        const int SIGNAL_MS = 3000;      // SignalState on the LED
        const UInt16 NV_STARTDATUM = 8;  // read by configuratorIsPlacedOnNode

        /// <summary>Telegram types (first telegram byte).</summary>
        public enum PTYPE : byte
        {
            eDATA = 0x00, eBUTTON = 0x01, eINF = 0x02, eRDCC = 0x03, ecTMP = 0x04,
            ecDBW = 0x05, ePTYPE_H = 0x06, eCONT = 0x07, eRDLOG = 0x08, eAUX1 = 0x09,
            eAUX2 = 0x0A, ecNVW = 0x0B, ecINF = 0x0C, ecDBR = 0x0D, ecRESET = 0x0E,
            ecOPR = 0x0F, ecVERSION = 0x10, ecCHANNEL = 0x11, ecLED = 0x12
        }

        /// <summary>First payload byte: radio, inductive coupler, or the TTP itself.</summary>
        public enum KANAL { TRANSCEIVER = 0, INDUKTIVSCHNITTSTELLE = 1, SONSTIGES = 2 }

        public enum LEDSTATE { GREEN = 0, RED_BLINKING = 1 }

        /// <summary>Raised on the reader thread for each telegram that answers no waiting command.</summary>
        public event MessageReceivedEventHandler MessageReceived;

        /// <summary>The port last given to PortOpen; kept after closing so it can be reopened.</summary>
        public string PortName { get; private set; }

        public bool IsPortOpen
        {
            get
            {
                SerialPort p = port;
                return p != null && p.IsOpen;
            }
        }

        private SerialPort port;
        private Thread reader;
        private volatile bool readerRun;
        private readonly object commandLock = new object();  // one command at a time
        private readonly object answerLock = new object();   // guards the wait* fields and answer
        private bool waiting;
        private byte waitKanal;
        private byte waitType;
        private UInt32 waitSerial;
        private byte[] answer;
#pragma warning disable 414  // only kept, never read
        private TTP_Listener listener;
#pragma warning restore 414

        /// <summary>Starts the TTP_Listener, which finds and opens the TTP through this object.</summary>
        public Class_TTP(TTP_Listener.ttpListener_TTPEvent attached, TTP_Listener.ttpListener_TTPEvent detached)
        {
            try
            {
                listener = new TTP_Listener(this, attached, detached);
            }
            catch (Exception ex)
            {
                Global.debug(ex);
            }
        }

        #region Port
        /// <summary>
        /// Closes any open port, opens portName and starts the reader; true once the TTP answered
        /// the version request, otherwise the port is closed again.
        /// </summary>
        public bool PortOpen(string portName)
        {
            PortClose();
            PortName = portName;
            try
            {
                SerialPort p = new SerialPort(portName, 38400);
                p.ReadTimeout = 100;
                p.WriteTimeout = 500;
                p.Open();
                port = p;
                readerRun = true;
                reader = new Thread(readerLoop);
                reader.IsBackground = true;
                reader.Name = "TTP reader";
                reader.Start(p);

                string version;
                if (ReadFirmwareVersionTTP(out version))
                {
                    Global.debug("TTP @ " + portName + ": " + version, false);
                    return true;
                }
                Global.debug("TTP @ " + portName + ": no answer", false);
            }
            catch (Exception ex)
            {
                Global.debug(ex);
            }
            PortClose();
            return false;
        }

        /// <summary>Stops the reader and closes the port; never throws.</summary>
        public void PortClose()
        {
            try
            {
                readerRun = false;
                Thread t = reader;
                reader = null;
                if (t != null && t != Thread.CurrentThread)
                    t.Join(1000);
                SerialPort p = port;
                port = null;
                if (p != null)
                    p.Close();
            }
            catch (Exception ex)
            {
                Global.debug(ex);
            }
        }

        /// <summary>True for the port held open; another port is opened briefly and asked for the version.</summary>
        public bool IsPresent(string portName)
        {
            try
            {
                if (IsPortOpen && string.Compare(portName, PortName, true) == 0)
                    return true;
                using (SerialPort p = new SerialPort(portName, 38400))
                {
                    p.ReadTimeout = 50;
                    p.WriteTimeout = TIMEOUT_TTP;
                    p.Open();
                    byte[] f = frame(KANAL.SONSTIGES, new byte[] { (byte)PTYPE.ecVERSION });
                    p.Write(f, 0, f.Length);

                    FrameDecoder decoder = new FrameDecoder();
                    Stopwatch sw = Stopwatch.StartNew();
                    while (sw.ElapsedMilliseconds < TIMEOUT_TTP)
                    {
                        foreach (byte[] payload in decoder.Read(p))
                        {
                            if (payload.Length >= 4 && payload[0] == (byte)KANAL.SONSTIGES && payload[3] == (byte)PTYPE.ecVERSION)
                                return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Global.debug("TTP::IsPresent(" + portName + "): " + ex.Message, true);
            }
            return false;
        }
        #endregion Port

        #region TTP
        public bool ReadFirmwareVersionTTP(out string version)
        {
            version = "";
            byte[] a = command(KANAL.SONSTIGES, new byte[] { (byte)PTYPE.ecVERSION }, TIMEOUT_TTP);
            if (a == null)
                return false;
            version = System.Text.Encoding.ASCII.GetString(a, 1, a.Length - 1);
            return true;
        }

        public bool SetChannelRF(byte channel)
        {
            return command(KANAL.SONSTIGES, new byte[] { (byte)PTYPE.ecCHANNEL, channel }, TIMEOUT_TTP) != null;
        }

        public bool SetLED(LEDSTATE state, int milliseconds)
        {
            UInt16 ms = (UInt16)Math.Max(0, Math.Min(UInt16.MaxValue, milliseconds));
            return command(KANAL.SONSTIGES, new byte[] { (byte)PTYPE.ecLED, (byte)state, (byte)ms, (byte)(ms >> 8) }, TIMEOUT_TTP) != null;
        }

        /// <summary>Shows a command's outcome on the LED: green when ok, blinking red when not.</summary>
        public void SignalState(bool ok)
        {
            SetLED(ok ? LEDSTATE.GREEN : LEDSTATE.RED_BLINKING, SIGNAL_MS);
        }
        #endregion TTP

        #region Radio and coupler
        /// <summary>Generic telegram [type][serial][address][value]; UInt32.MaxValue = all nodes.</summary>
        public bool SendMessageRF(PTYPE type, UInt32 serial, UInt16 value, byte address, bool wait)
        {
            return shortCommand(type, ref serial, address, value, KANAL.TRANSCEIVER, wait) != null;
        }

        /// <summary>Reads count registers from address on; values is never null.</summary>
        public bool DBR(UInt32 serial, byte count, UInt16 address, out UInt16[] values)
        {
            values = new UInt16[0];
            byte[] t = telegram(PTYPE.ecDBR, serial, (byte)address, (byte)(address >> 8), count);
            byte[] a = command(KANAL.TRANSCEIVER, t, TIMEOUT_RF);
            if (a == null || a.Length < 8 + 2 * count || Global.uint16(a, 5) != address || a[7] != count)
                return false;
            values = new UInt16[count];
            for (int i = 0; i < count; i++)
                values[i] = Global.uint16(a, 8 + 2 * i);
            return true;
        }

        /// <summary>Writes values from address on; with wait, sent up to tries times.</summary>
        public bool DBW(UInt32 serial, UInt16 address, UInt16[] values, byte tries, bool wait)
        {
            if (values == null || values.Length > byte.MaxValue)
                return false;
            byte[] t = telegram(PTYPE.ecDBW, serial, new byte[3 + 2 * values.Length]);
            t[5] = (byte)address;
            t[6] = (byte)(address >> 8);
            t[7] = (byte)values.Length;
            for (int i = 0; i < values.Length; i++)
            {
                t[8 + 2 * i] = (byte)values[i];
                t[9 + 2 * i] = (byte)(values[i] >> 8);
            }
            if (!wait)
                return command(KANAL.TRANSCEIVER, t, 0) != null;
            for (int i = 0; i < Math.Max(1, (int)tries); i++)
            {
                byte[] a = command(KANAL.TRANSCEIVER, t, TIMEOUT_RF);
                if (a != null && a.Length >= 7 && Global.uint16(a, 5) == address)
                    return true;
            }
            return false;
        }

        /// <summary>Reads NV address (ecNVW without bit 0x80); serial = the answering node.</summary>
        public bool ReadNV(UInt16 value, UInt16 address, out UInt16 result, ref UInt32 serial, KANAL kanal, bool wait)
        {
            byte[] a = shortCommand(PTYPE.ecNVW, ref serial, (byte)(address & 0x7F), value, kanal, wait);
            result = (a != null && a.Length >= 8) ? Global.uint16(a, 6) : (UInt16)0;
            return a != null && (!wait || a.Length >= 8);
        }

        /// <summary>Writes value to NV address (ecNVW with bit 0x80); serial = the answering node.</summary>
        public bool WriteNV(UInt16 value, UInt16 address, ref UInt32 serial, KANAL kanal, bool wait)
        {
            return shortCommand(PTYPE.ecNVW, ref serial, (byte)((address & 0x7F) | 0x80), value, kanal, wait) != null;
        }

        /// <summary>Restarts a node; with wait, true once it answered after restarting.</summary>
        public bool Reset(UInt32 serial, bool wait)
        {
            return command(KANAL.TRANSCEIVER, telegram(PTYPE.ecRESET, serial), wait ? TIMEOUT_RESET : 0) != null;
        }

        /// <summary>Sets a node's operation mode for minutes; serial = the answering node.</summary>
        public bool SetOPRMode(UInt16 minutes, byte mode, ref UInt32 serial, KANAL kanal, bool wait)
        {
            return shortCommand(PTYPE.ecOPR, ref serial, mode, minutes, kanal, wait) != null;
        }

        /// <summary>
        /// Asks over the coupler which module the TTP lies on; true when it is serial, otherwise
        /// false (with a message box when showMessage).
        /// </summary>
        public bool configuratorIsPlacedOnNode(UInt32 serial, bool showMessage)
        {
            try
            {
                UInt32 placedOn = 0;
                UInt16 value;
                if (ReadNV(0, NV_STARTDATUM, out value, ref placedOn, KANAL.INDUKTIVSCHNITTSTELLE, true) && placedOn == serial)
                    return true;
                Global.debug("TTP placed on " + Global.SeriennummerToString(placedOn) + ", expected " + Global.SeriennummerToString(serial), false);
                if (showMessage)
                    MessageBox.Show(language.Configurator_Platziert, language.Kommunikationsfehler, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                Global.debug(ex);
            }
            return false;
        }
        #endregion Radio and coupler

        #region Helpers
        /// <summary>
        /// [type][serial][b5][word] on kanal, answered by [type][serial]...; with wait, serial
        /// becomes the answering node's. Null when not sent or not answered.
        /// </summary>
        private byte[] shortCommand(PTYPE type, ref UInt32 serial, byte b5, UInt16 word, KANAL kanal, bool wait)
        {
            byte[] a = command(kanal, telegram(type, serial, b5, (byte)word, (byte)(word >> 8)), wait ? TIMEOUT_RF : 0);
            if (a != null && wait)
            {
                if (a.Length < 5)
                    return null;
                serial = Global.uInt32(a, 1);
            }
            return a;
        }

        /// <summary>[type][serial][rest]</summary>
        private static byte[] telegram(PTYPE type, UInt32 serial, params byte[] rest)
        {
            byte[] t = new byte[5 + rest.Length];
            t[0] = (byte)type;
            for (int i = 0; i < 4; i++)
                t[1 + i] = (byte)(serial >> (8 * i));
            rest.CopyTo(t, 5);
            return t;
        }

        /// <summary>STX [KANAL][telegram] ETX with DLE escapes.</summary>
        private static byte[] frame(KANAL kanal, byte[] telegram)
        {
            List<byte> f = new List<byte>(2 * telegram.Length + 4);
            f.Add(STX);
            for (int i = -1; i < telegram.Length; i++)
            {
                byte b = i < 0 ? (byte)kanal : telegram[i];
                if (b == STX || b == ETX || b == DLE)
                    f.Add(DLE);
                f.Add(b);
            }
            f.Add(ETX);
            return f.ToArray();
        }

        /// <summary>
        /// Sends a telegram; with timeout > 0 returns the matching answer telegram (null on
        /// time-out), else an empty array once sent. Null on any failure.
        /// </summary>
        private byte[] command(KANAL kanal, byte[] telegram, int timeout)
        {
            try
            {
                lock (commandLock)
                {
                    SerialPort p = port;
                    if (p == null || !p.IsOpen)
                        return null;
                    lock (answerLock)
                    {
                        answer = null;
                        waitKanal = (byte)kanal;
                        waitType = telegram[0];
                        waitSerial = telegram.Length >= 5 ? Global.uInt32(telegram, 1) : 0;
                        waiting = timeout > 0;
                    }
                    try
                    {
                        byte[] f = frame(kanal, telegram);
                        p.Write(f, 0, f.Length);
                        if (timeout <= 0)
                            return new byte[0];
                        Stopwatch sw = Stopwatch.StartNew();
                        lock (answerLock)
                        {
                            while (answer == null && sw.ElapsedMilliseconds < timeout)
                                Monitor.Wait(answerLock, Math.Max(1, timeout - (int)sw.ElapsedMilliseconds));
                            if (answer == null)
                                Global.debug("TTP: no answer to 0x" + telegram[0].ToString("X2") + " on " + kanal, true);
                            return answer;
                        }
                    }
                    finally
                    {
                        lock (answerLock)
                        {
                            waiting = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Global.debug(ex);
                return null;
            }
        }

        /// <summary>Reader thread: decodes the port's frames and dispatches their payloads.</summary>
        private void readerLoop(object o)
        {
            SerialPort p = (SerialPort)o;
            FrameDecoder decoder = new FrameDecoder();
            bool errorLogged = false;
            while (readerRun && p.IsOpen)
            {
                try
                {
                    foreach (byte[] payload in decoder.Read(p))
                        dispatch(payload);
                    errorLogged = false;
                }
                catch (Exception ex)
                {
                    // e.g. the TTP was unplugged: logged once, TTP_Listener closes the port
                    if (!errorLogged)
                        Global.debug(ex);
                    errorLogged = true;
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Hands [KANAL][signal][background][telegram] to the waiting command when it matches,
        /// else raises MessageReceived.
        /// </summary>
        private void dispatch(byte[] payload)
        {
            if (payload.Length < 4)
                return;
            byte[] t = new byte[payload.Length - 3];
            Array.Copy(payload, 3, t, 0, t.Length);
            lock (answerLock)
            {
                if (waiting && answer == null && payload[0] == waitKanal && t[0] == waitType
                    && (payload[0] == (byte)KANAL.SONSTIGES || waitSerial == 0 || waitSerial == UInt32.MaxValue
                        || (t.Length >= 5 && Global.uInt32(t, 1) == waitSerial)))
                {
                    answer = t;
                    Monitor.PulseAll(answerLock);
                    return;
                }
            }
            MessageReceivedEventHandler handler = MessageReceived;
            if (handler == null)
                return;
            try
            {
                handler(this, new MessageReceived_EventArgs(t, payload[1], payload[2]));
            }
            catch (Exception ex)
            {
                Global.debug(ex);
            }
        }

        /// <summary>Decodes frames; bytes outside frames are dropped.</summary>
        private class FrameDecoder
        {
            private readonly byte[] buffer = new byte[256];
            private readonly List<byte> payload = new List<byte>();
            private bool inFrame;
            private bool escape;

            /// <summary>Reads what arrives within the port's ReadTimeout; returns the completed payloads.</summary>
            public List<byte[]> Read(SerialPort p)
            {
                List<byte[]> frames = new List<byte[]>();
                int n;
                try
                {
                    n = p.Read(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                    return frames;
                }
                for (int i = 0; i < n; i++)
                {
                    byte b = buffer[i];
                    if (!inFrame)
                    {
                        inFrame = b == STX;
                        escape = false;
                        payload.Clear();
                    }
                    else if (escape || (b != DLE && b != STX && b != ETX))
                    {
                        escape = false;
                        payload.Add(b);
                        inFrame = payload.Count < 1024;  // no ETX: garbage
                    }
                    else if (b == DLE)
                        escape = true;
                    else if (b == STX)
                        payload.Clear();
                    else
                    {
                        inFrame = false;
                        frames.Add(payload.ToArray());
                    }
                }
                return frames;
            }
        }
        #endregion Helpers
    }
}
