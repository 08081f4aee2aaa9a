/*
 * Starts the application with Form_Main through SingleInstance.SingleApplication.Run and defines
 * Global, a set of static helpers. Global writes exceptions and timestamped text to Trace; Init
 * adds a file listener and turns on DebugMode when the command line contains DEBUG. Serial numbers
 * keep a prefix in the top 4 bits and a decimal number in the low 28 bits, and two methods convert
 * them to and from grouped text. Other helpers read little-endian integers from byte arrays and
 * return assembly attribute values.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;


namespace NortaRel
{
    static class Program
    {
        /// <summary>
        /// Der Haupteinstiegspunkt für die Anwendung.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            SingleInstance.SingleApplication.Run(new Form_Main());
        }
    }

    public static class Global
    {
        public static void Init()
        {
            // The command line is upper-cased first, so "debug" in any case enables extended
            // messages.
            if(System.Environment.CommandLine.ToUpper().Contains("DEBUG")) DebugMode = true;
            string debugfolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + @"\GesySense";
            string debugfile = @"NortaRelDebug.txt";
            string filefullpath = debugfolder + @"\" + debugfile;
            // Writes to NortaRelDebug.txt in a GesySense folder under the user's Personal folder;
            // AutoFlush writes every message to disk at once.
            TextWriterTraceListener myTextListener = new TextWriterTraceListener(filefullpath);
            Trace.Listeners.Add(myTextListener);
            Trace.AutoFlush=true;
        }


        public static void debug(Exception ex)
        {
            // One block per exception: timestamp, message, the inner exception's message if
            // present, and the stack trace.
            string debug = "--------------------------------- Exception @ " + DateTime.Now.ToString() + "---------------------------------" + "\r\n"
                + ex.Message + "\r\n" + (ex.InnerException == null ? "" : "Inner Exception: " + ex.InnerException.Message + "\r\n") + ex.StackTrace + "\r\n"
                + @"------------------------------------------------ End Exception -------------------------------------------------" + "\r\n";
            Trace.WriteLine(debug);
        }

        public static void debug(string debugTxt, bool extended=false)
        {
            if (extended && !DebugMode)
            {
                return;
            }
            // Indents continuation lines so multi-line text lines up after the timestamp prefix.
            debugTxt = debugTxt.Replace("\r\n", "\r\n\t\t    ");
            debugTxt = DateTime.Now.ToString() + "   " + debugTxt + "\r\n";
            Trace.Write(debugTxt);
        }


        public static string SeriennummerToString(uint Seriennummer, bool leadZero=false)
        {
            if (leadZero)
            {
                // The prefix becomes the billions digit. For example, 0x1000007B is prefix 1 and
                // number 123, so 1000000123 is shown; with prefix 0, leadZero pads to ten digits,
                // as in 0,000,000,123. Group separators follow the current culture.
                return (string.Format("{0:0,000,000,000}", (Seriennummer >> 28) * 1000000000UL + Seriennummer % 0x10000000));
            }
            else
            {
                return (string.Format("{0:000,000,000}", (Seriennummer >> 28) * 1000000000UL + Seriennummer % 0x10000000));
            }
        }


        public static uint StringToSeriennummer(string txt)
        {
            uint s = 0, n = 0;
            try
            {
                if (txt.Length == 0) return 0;
                string separator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.CurrencyGroupSeparator;
                // A no-break space (char 160) as the separator is replaced by ".".
                if (separator.Length > 0 && separator[0] == 160) separator = ".";
                if (!txt.Contains(separator))
                {
                    ulong number;
                    if (!ulong.TryParse(txt, out number)) return 0;
                    // Values above 0xFFFFFFF get a separator after the first digit, so
                    // "1000000123" becomes "1.000000123" with prefix 1 and number 123.
                    if (number > 0xFFFFFFF) txt = txt.Insert(1, separator);
                }
                string[] groups = txt.Split(new string[] { separator }, StringSplitOptions.None);
                if (groups.Length == 0)
                {
                    if (txt.Contains(".")) groups = txt.Split(new string[] { "." }, StringSplitOptions.None);
                }
                // Two or four groups mean the first one is the prefix. n is the flag: the shifted
                // prefix replaces it and is never 1, so later groups go into s.
                if (groups.Length == 4 || groups.Length == 2) n = 1;
                foreach (string group in groups)
                {
                    uint i = 0;
                    if (!uint.TryParse(group, out i)) return 0;
                    if (n == 1)
                    {
                        // Prefixes above 8 are rejected with 0, as are groups that do not parse.
                        if (i > 8) return 0;
                        n = i << 28;
                    }
                    else
                    {
                        // Groups are read as base 1000: "000.000.123" gives 123.
                        s *= 1000;
                        s += i;
                    }
                }
            }
            catch (Exception ex)
            {
                // A null input throws at txt.Length, is logged here, and the result is 0.
                debug(ex);
            }
            return n + s;
        }


        /// <summary>Überprüft die übergebene Seriennummer.
        /// Ergebnis true, wenn Ziffer != 0</summary>
        public static bool IsSerialnumberValid(uint Serialnumber)
        {
            // Only the low 28 bits (the number) are tested, so 0x10000000 (prefix 1, number 0)
            // counts as invalid.
            return !((Serialnumber & 0xFFFFFFF) == 0);
        }


		/// <summary>
		/// Little-endian: bytes 01 02 03 04 at pos give 0x04030201.
		/// </summary>
		public static uint uInt32(byte[] data, int pos)
		{
			uint ret = 0;
			for (int i = 3 ; i >= 0 ; i--)
			{
				ret <<= 8;
				ret += data[pos + i];
			}
			return ret;
		}

		public static short int16(byte[] data, int pos)
		{
			// Little-endian signed value: for a negative value the magnitude is built from the
			// complemented bytes; FF FF gives -1 and 00 80 gives -32768.
			if ((data[pos + 1] & 0x80) == 0) return (short)((data[pos + 1] << 8) + data[pos]);
			else return (short)(-(((~data[pos + 1] & 0x7F) << 8) + (byte)~data[pos]) - 1);
		}

		public static ushort uint16(byte[] data, int pos)
		{
			return (ushort)((data[pos + 1] << 8) + data[pos]);
		}

        #region AssemblyAttribute Accessors

        public static string AssemblyDescription
        {
            get
            {
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyDescriptionAttribute), false);
                // Returns the first such attribute's value, or "" when the assembly has none.
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((System.Reflection.AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        public static string AssemblyProduct
        {
            get
            {
                object[] attributes = System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyProductAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((System.Reflection.AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        public static string AssemblyVersion
        {
            get
            {
                String version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                return version.Substring(0, version.LastIndexOf('.'));
            }
        }

        #endregion


        public static byte Funkkanal = 7;
        /// <summary>
        /// Set only by Init; when it is false, debug(string, true) drops the message.
        /// </summary>
        private static bool DebugMode = false;
    }


}
