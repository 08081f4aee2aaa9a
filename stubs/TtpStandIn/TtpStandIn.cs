// Plain stand-in for the TTP configurator device and the radio network behind it (one receiver,
// repeaters, battery modules), used because these machines have no TTP. It speaks the TTP's side of
// the serial protocol over the far end of a socat pseudo-terminal pair whose near end is the port.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;

namespace TtpStandIn
{
    /// <summary>A node of the network: the receiver, a repeater (number in NV 6) or a module.</summary>
    class Node
    {
        public uint Serial;
        public bool Relay;              // receiver or repeater (serial top nibble 8)
        public string Text = "";
        public byte Level;              // level the TTP hears this node with, percent
        public byte Sequence;
        public short Value;
        public byte OprMode;
        public ushort OprMinutes;
        public readonly Dictionary<byte, ushort> Nv = new Dictionary<byte, ushort>();

        public ushort GetNv(byte address) => Nv.TryGetValue(address, out ushort v) ? v : (ushort)0;
    }

    static class Program
    {
        const byte STX = 0x02, ETX = 0x03, DLE = 0x10, ACK = 0x06;
        const byte eDATA = 0x00, eBUTTON = 0x01, eINF = 0x02, ecDBW = 0x05, ecNVW = 0x0B, ecINF = 0x0C,
            ecDBR = 0x0D, ecRESET = 0x0E, ecOPR = 0x0F, ecVERSION = 0x10, ecCHANNEL = 0x11, ecLED = 0x12;
        const byte RADIO = 0, COUPLER = 1, TTP = 2;     // KANAL
        const string Version = "TTP 2.1";

        static readonly object gate = new object();     // guards the pty writes and all state below
        static FileStream rx, tx;
        static Timer telegramTimer;
        static readonly List<Node> nodes = new List<Node>();
        static Node receiver, placed;
        static readonly Dictionary<ushort, ushort> regs = new Dictionary<ushort, ushort>();   // receiver registers
        static readonly Random rnd = new Random();
        static int firmwareLines;

        static int Main(string[] args)
        {
            int seconds = 5;
            if (args.Length < 3 || (args.Length > 3 && !int.TryParse(args[3], out seconds)) || seconds < 1)
            {
                Console.Error.WriteLine("usage: mono TtpStandIn.exe <far end path of the pty> <port name to register, e.g. /dev/ttyUSB0> <module list file> [seconds between module telegrams, default 5]");
                return 2;
            }
            LoadList(args[2]);
            Register(args[1]);
            // One stream per direction: FileStream is not thread-safe, and the reader blocks in Read
            // while other threads write.
            rx = new FileStream(args[0], FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            tx = new FileStream(args[0], FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            new Thread(ReadLoop) { IsBackground = true, Name = "pty reader" }.Start();
            telegramTimer = new Timer(_ => SendTelegrams(), null, seconds * 1000, seconds * 1000);

            Console.WriteLine("TTP stand-in on " + args[0] + " as " + args[1] + ": receiver " + (receiver == null ? "none" : Ser(receiver.Serial))
                + ", " + nodes.Count(n => n.Relay && n != receiver) + " repeater(s), " + nodes.Count(n => !n.Relay) + " module(s), telegrams every " + seconds + " s");
            Console.WriteLine("commands: go | place <serial> | place | quit");
            // Raw stream, not Console.In: Mono's console driver would take over a terminal.
            var stdin = new StreamReader(Console.OpenStandardInput());
            for (string line; (line = stdin.ReadLine()) != null; )
                if (!Command(line.Trim()))
                    return 0;
            // End of input (e.g. started without a terminal): keep running until killed.
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>Enters the port as Windows' usbser driver does, under the keys TTP_Listener reads.</summary>
        static void Register(string portName)
        {
            const string instance = @"USB\VID_0000&PID_0001\TTP0";
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\services\usbser\Enum"))
            {
                k.SetValue("Count", 1, RegistryValueKind.DWord);
                k.SetValue("0", instance);
                k.Flush();
            }
            using (RegistryKey k = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Enum\" + instance + @"\Device Parameters"))
            {
                k.SetValue("PortName", portName);
                k.Flush();
            }
        }

        /// <summary>Reads the module list (Form_Main.LoadFile's format) and configures the receiver from it.</summary>
        static void LoadList(string path)
        {
            foreach (string raw in File.ReadAllText(path).Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                if (line.StartsWith("\t-------------- "))
                    break;
                if (line.ToLowerInvariant().StartsWith("startdate"))
                    continue;
                string[] f = line.Split(new[] { '\t' }, StringSplitOptions.RemoveEmptyEntries);
                uint serial = f.Length < 2 ? 0 : ParseSerial(f[0]);
                if (serial == 0 || nodes.Any(n => n.Serial == serial))
                    continue;
                // Signal levels are drawn at random and the value a module reports is counted up
                // by list position in this stub, not measured from a radio.
                var node = new Node { Serial = serial, Text = f[1], Level = (byte)rnd.Next(55, 91), Value = (short)(180 + 15 * nodes.Count) };
                if (serial >> 28 == 8)
                {
                    if (!byte.TryParse(f[1].Trim(), out byte number) || (number == 0 && receiver != null))
                        continue;
                    node.Relay = true;
                    node.Text = f.Length > 2 ? f[2] : "";
                    node.Nv[6] = number;        // receiver: mode 0; repeater: its number
                    if (number == 0)
                        receiver = node;
                }
                nodes.Add(node);
            }
            if (receiver == null)
                return;
            int k0 = 0, k6 = 0;
            foreach (Node n in nodes.Where(x => x != receiver))
            {
                ushort lo = (ushort)n.Serial, hi = (ushort)(n.Serial >> 16);
                int r = Number(n);
                if (n.Relay && r >= 1 && r <= 7)
                {
                    SetRegs(995 + 5 * r, lo, hi, (ushort)r);
                    SetRegs(15 + 8 * (r - 1), (ushort)rnd.Next(60, 91));
                }
                else if (!n.Relay && n.Serial >> 28 == 0)
                    SetRegs(200 + 10 * k0++, lo, hi);
                else if (!n.Relay && (n.Serial >> 28 == 5 || n.Serial >> 28 == 6))
                    SetRegs(3000 + 20 * k6++, lo, hi);
            }
        }

        /// <summary>Lenient serial text: ',', '.' and spaces dropped; 10 digits or more carry the prefix first.</summary>
        static uint ParseSerial(string text)
        {
            string d = new string(text.Where(c => c != ',' && c != '.' && c != ' ' && c != '\u00A0').ToArray());
            if (d.Length == 0 || d.Any(c => c < '0' || c > '9') || !ulong.TryParse(d, out ulong v))
                return 0;
            if (d.Length < 10)
                return (uint)v;
            return (uint)(d[0] - '0') << 28 | (uint)ulong.Parse(d.Substring(1)) & 0x0FFFFFFF;
        }

        /// <summary>As Global.SeriennummerToString: prefix x 10^9 + number, e.g. 8,000,000,100.</summary>
        static string Ser(uint s) => string.Format(CultureInfo.InvariantCulture, "{0:000,000,000}", (s >> 28) * 1000000000UL + s % 0x10000000);
        static byte Number(Node n) => n == receiver ? (byte)0 : (byte)n.GetNv(6);
        static ushort Reg(int address) => regs.TryGetValue((ushort)address, out ushort v) ? v : (ushort)0;

        static void SetRegs(int address, params ushort[] values)
        {
            for (int i = 0; i < values.Length; i++)
                regs[(ushort)(address + i)] = values[i];
        }

        static byte Jitter(byte level) => (byte)Math.Max(40, Math.Min(95, level + rnd.Next(-3, 4)));
        static byte Noise() => (byte)rnd.Next(8, 13);
        static ushort U16(byte[] t, int i) => (ushort)(t[i] | t[i + 1] << 8);
        static uint U32(byte[] t, int i) => (uint)(t[i] | t[i + 1] << 8 | t[i + 2] << 16 | t[i + 3] << 24);

        /// <summary>Packs bytes, ushort/short (2 bytes LE), uint (4 bytes LE) and byte sequences.</summary>
        static byte[] B(params object[] parts)
        {
            var l = new List<byte>();
            foreach (object o in parts)
            {
                if (o is byte) l.Add((byte)o);
                else if (o is ushort) l.AddRange(new[] { (byte)(ushort)o, (byte)((ushort)o >> 8) });
                else if (o is short) l.AddRange(new[] { (byte)(short)o, (byte)((short)o >> 8) });
                else if (o is uint) l.AddRange(new[] { (byte)(uint)o, (byte)((uint)o >> 8), (byte)((uint)o >> 16), (byte)((uint)o >> 24) });
                else l.AddRange((IEnumerable<byte>)o);
            }
            return l.ToArray();
        }

        /// <summary>Sends [KANAL][signal][background][telegram] as an STX/DLE/ETX frame.</summary>
        static void Send(byte kanal, byte signal, byte background, byte[] telegram)
        {
            var f = new List<byte> { STX };
            foreach (byte b in new[] { kanal, signal, background }.Concat(telegram))
            {
                if (b == STX || b == ETX || b == DLE)
                    f.Add(DLE);
                f.Add(b);
            }
            f.Add(ETX);
            Write(f.ToArray());
        }

        static void Write(byte[] data)
        {
            lock (gate)
            {
                try
                {
                    tx.Write(data, 0, data.Length);
                    tx.Flush();
                }
                catch (IOException ex)
                {
                    Console.WriteLine("write failed: " + ex.Message);
                }
            }
        }

        static void ReadLoop()
        {
            var frame = new List<byte>();
            var text = new StringBuilder();
            bool inFrame = false, escaped = false;
            var buf = new byte[512];
            while (true)
            {
                int n;
                try { n = rx.Read(buf, 0, buf.Length); }
                catch (IOException) { n = 0; }
                if (n <= 0)
                {
                    Console.WriteLine("pty closed, ending");
                    Environment.Exit(1);
                }
                for (int i = 0; i < n; i++)
                {
                    byte b = buf[i];
                    if (inFrame)
                    {
                        if (escaped) { frame.Add(b); escaped = false; }
                        else if (b == DLE) escaped = true;
                        else if (b == STX) frame.Clear();
                        else if (b == ETX) { inFrame = false; Handle(frame.ToArray()); }
                        else frame.Add(b);
                    }
                    else if (b == STX) { inFrame = true; escaped = false; frame.Clear(); text.Clear(); }
                    else if (b == '\r') { Firmware(text.ToString().Trim()); text.Clear(); }
                    else if (b != 0 && b != '\n') text.Append((char)b);
                }
            }
        }

        /// <summary>Firmware download lines (outside frames, ending in CR).</summary>
        static void Firmware(string line)
        {
            if (line.Length == 0)
                return;
            if (line == "res1")
            {
                Console.WriteLine("FIRMWARE res1: bootloader waiting");
                firmwareLines = 0;
                Write(Encoding.ASCII.GetBytes("Waiting for program...\r\n"));
                return;
            }
            firmwareLines++;
            Write(new[] { ACK });
            if (string.Equals(line, ":00000001FF", StringComparison.OrdinalIgnoreCase))
            {
                Console.WriteLine("FIRMWARE written: " + firmwareLines + " line(s)");
                firmwareLines = 0;
                Task.Delay(300).ContinueWith(_ => Write(Encoding.ASCII.GetBytes("Firmware written\r\n")));
            }
        }

        static void Handle(byte[] p)
        {
            if (p.Length < 2)
                return;
            byte[] t = p.Skip(1).ToArray();
            lock (gate)
            {
                if (p[0] == TTP) HandleTtp(t);
                else if (p[0] == COUPLER) HandleCoupler(t);
                else if (p[0] == RADIO) HandleRadio(t);
            }
        }

        static void HandleTtp(byte[] t)
        {
            if (t[0] == ecVERSION)
                Send(TTP, 0, 0, B(ecVERSION, Encoding.ASCII.GetBytes(Version)));
            else if (t[0] == ecCHANNEL && t.Length >= 2)
            {
                // This stub only logs and echoes the channel; no later answer depends on it.
                Console.WriteLine("CHANNEL " + t[1]);
                Send(TTP, 0, 0, B(ecCHANNEL, t[1]));
            }
            else if (t[0] == ecLED && t.Length >= 4)
            {
                // The LED state and time are only logged and echoed here; no LED is driven.
                Console.WriteLine("LED " + (t[1] == 0 ? "GREEN" : t[1] == 1 ? "RED_BLINKING" : "state " + t[1]) + " " + U16(t, 2) + " ms");
                Send(TTP, 0, 0, B(ecLED, t[1], U16(t, 2)));
            }
            else
                Console.WriteLine("unhandled on TTP: " + BitConverter.ToString(t));
        }

        /// <summary>Inductive coupler: only the module the TTP lies on answers (serial 0 or its own).</summary>
        static void HandleCoupler(byte[] t)
        {
            if (placed == null || t.Length < 5 || (U32(t, 1) != 0 && U32(t, 1) != placed.Serial))
                return;
            if (t[0] == ecNVW && t.Length >= 8)
                Send(COUPLER, 100, 0, Nv(placed, t[5], U16(t, 6)));
            else if (t[0] == ecOPR && t.Length >= 8)
            {
                placed.OprMode = t[5];
                placed.OprMinutes = U16(t, 6);
                Console.WriteLine("OPR " + Ser(placed.Serial) + " mode " + t[5] + " minutes " + placed.OprMinutes
                    + (t[5] == 4 ? " (run)" : t[5] == 0 ? " (stop)" : ""));
                Send(COUPLER, 100, 0, B(ecOPR, placed.Serial, t[5], placed.OprMinutes));
            }
            else
                Console.WriteLine("unhandled on coupler: " + BitConverter.ToString(t));
        }

        /// <summary>NV read (address bit 0x80 clear) or write; answers with the NV's value after it.</summary>
        static byte[] Nv(Node node, byte address, ushort value)
        {
            byte a = (byte)(address & 0x7F);
            if ((address & 0x80) != 0)
            {
                node.Nv[a] = value;
                Console.WriteLine("NVW " + Ser(node.Serial) + " NV " + a + " = " + value
                    + (a == 6 && node.Relay ? (node == receiver ? " (receiver mode)" : " (repeater number)") : ""));
            }
            return B(ecNVW, node.Serial, a, node.GetNv(a));
        }

        static void HandleRadio(byte[] t)
        {
            if (t.Length < 5)
                return;
            uint serial = U32(t, 1);
            if (t[0] == ecINF)
            {
                foreach (Node n in nodes.Where(x => x.Relay && (serial == uint.MaxValue || serial == x.Serial)))
                    Send(RADIO, Jitter(n.Level), Noise(), B(eINF, n.Serial, (byte)3, (byte)2, Number(n), new byte[14]));
                return;
            }
            // Only the receiver and the repeaters listen on the radio; unknown nodes never answer.
            Node node = nodes.FirstOrDefault(x => x.Relay && x.Serial == serial);
            if (node == null)
                return;
            byte sig = Jitter(node.Level), bg = Noise();
            if (t[0] == ecNVW && t.Length >= 8)
                Send(RADIO, sig, bg, Nv(node, t[5], U16(t, 6)));
            else if (node != receiver)
                Console.WriteLine("unhandled by repeater " + Ser(serial) + ": " + BitConverter.ToString(t));
            else if (t[0] == ecDBR && t.Length >= 8)
            {
                ushort address = U16(t, 5);
                Send(RADIO, sig, bg, B(ecDBR, serial, address, t[7], Enumerable.Range(address, t[7]).SelectMany(a => B(Reg(a))).ToArray()));
            }
            else if (t[0] == ecDBW && t.Length >= 8)
            {
                ushort address = U16(t, 5);
                var values = new List<ushort>();
                for (int i = 0; i < t[7] && 8 + 2 * i + 1 < t.Length; i++)
                    values.Add(U16(t, 8 + 2 * i));
                SetRegs(address, values.ToArray());
                Console.WriteLine("DBW " + Ser(serial) + " " + address + " = " + string.Join(" ", values));
                Send(RADIO, sig, bg, B(ecDBW, serial, address, t[7]));
            }
            else if (t[0] == ecRESET)
            {
                bool clear = Reg(79) == 2;
                if (clear)
                    foreach (ushort a in regs.Keys.Where(a => (a >= 200 && a <= 1034) || (a >= 3000 && a < 5000)).ToList())
                        regs.Remove(a);
                regs[79] = 0;
                Console.WriteLine("RESET " + Ser(serial) + (clear ? " (tables cleared)" : ""));
                Task.Delay(300).ContinueWith(_ => Send(RADIO, Jitter(receiver.Level), Noise(), B(ecRESET, serial)));
            }
            else
                Console.WriteLine("unhandled by receiver: " + BitConverter.ToString(t));
        }

        /// <summary>
        /// Each module sends a data telegram: module i goes direct when i % (repeaters + 1) == 0, else
        /// through repeater i % (repeaters + 1) - 1 (list order). The receiver enters it in its tables.
        /// </summary>
        static void SendTelegrams()
        {
            // A pty nobody reads fills up and blocks the write; don't pile up timer threads behind it.
            if (!Monitor.TryEnter(gate, 1000))
                return;
            try
            {
                List<Node> repeaters = nodes.Where(x => x.Relay && x != receiver).ToList();
                List<Node> modules = nodes.Where(x => !x.Relay).ToList();
                for (int i = 0; i < modules.Count; i++)
                {
                    Node m = modules[i];
                    int r = i % (repeaters.Count + 1);
                    Node via = r == 0 ? null : repeaters[r - 1];
                    short value = (short)(m.Value + rnd.Next(-3, 4));
                    byte head = via == null ? eDATA : (byte)((Number(via) & 7) << 5 | rnd.Next(14, 29));
                    m.Sequence++;
                    Send(RADIO, Jitter((via ?? m).Level), Noise(), B(head, m.Serial, value, (byte)150, m.Sequence));
                    ReceiverEntry(m, via, value);
                }
            }
            finally
            {
                Monitor.Exit(gate);
            }
        }

        static void ReceiverEntry(Node m, Node via, short value)
        {
            if (receiver == null)
                return;
            ushort lo = (ushort)m.Serial, hi = (ushort)(m.Serial >> 16);
            ushort signal = (ushort)Jitter(m.Level), quality = (ushort)rnd.Next(70, 101), time = (ushort)(DateTime.UtcNow.TimeOfDay.TotalSeconds / 2);
            for (int a = 200; a < 1000; a += 10)
                if (Reg(a) == lo && Reg(a + 1) == hi)
                    SetRegs(a + 2, signal, quality, 150, time, (ushort)value);
            for (int a = 3000; a < 5000; a += 20)
                if (Reg(a) == lo && Reg(a + 1) == hi)
                    SetRegs(a + 4, signal, quality, 150, time, (ushort)value);
            int n = via == null ? 0 : Number(via);
            if (n >= 1 && n <= 7)
                SetRegs(15 + 8 * (n - 1), (ushort)Math.Max(60, Math.Min(90, via.Level + rnd.Next(-3, 4))));
        }

        static bool Command(string line)
        {
            string[] w = line.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
            string verb = w.Length == 0 ? "" : w[0].ToLowerInvariant();
            if (verb == "quit")
                return false;
            if (verb == "go")
            {
                // GO is a typed command in this stub instead of the TTP's button; it sends eBUTTON
                // with the single data byte 1 on the TTP channel.
                Console.WriteLine("GO pressed");
                Send(TTP, 0, 0, B(eBUTTON, (byte)1));
            }
            else if (verb == "place")
            {
                lock (gate)
                {
                    Node n = w.Length < 2 ? null : nodes.FirstOrDefault(x => x.Serial == ParseSerial(w[1]));
                    if (w.Length >= 2 && n == null)
                        Console.WriteLine("PLACE " + w[1] + ": not in the module list");
                    else
                    {
                        placed = n;
                        Console.WriteLine(n == null ? "PLACE lifted off" : "PLACE on " + Ser(n.Serial) + " " + n.Text);
                    }
                }
            }
            else if (verb != "")
                Console.WriteLine("commands: go | place <serial> | place | quit");
            return true;
        }
    }
}
