/*
 * Runs Form_FirmwaredownloadTTx on its own STA thread and checks that a hex file reaches the
 * device. The evidence is the lines the StandIn records and the dialog's debug log. Download opens
 * the form, enters the file and clicks Download; Confirm answers the prompts the form raises,
 * found by caption; Log reads the debug text. Every access to the form's controls goes through
 * Invoke or BeginInvoke, because they belong to the dialog's thread. Private controls are read by
 * reflection under their field names.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace NortaRel.Tests
{
    /// <summary>The firmware dialog sends a hex file line by line, each answered with ACK.</summary>
    public class FirmwareTests
    {
        // Hex files have CR LF line ends: the progress counts 2 bytes for each.
        const string Hex = "; TTP test firmware\r\n:020000040000FA\r\n\r\n:0400000012345678E8\r\n:00000001FF\r\n";

        /// <summary>
        /// Reads a private field of the dialog by name; if the field is renamed this fails with an
        /// exception instead of returning a value.
        /// </summary>
        static T Field<T>(Form form, string name)
        {
            return (T)typeof(Form_FirmwaredownloadTTx).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        /// <summary>Opens the dialog on a thread of its own, chooses the file and clicks Download.</summary>
        static Form_FirmwaredownloadTTx Download(Form_FirmwaredownloadTTx.TTTyp typ, string file)
        {
            Form_FirmwaredownloadTTx form = null;
            ManualResetEvent shown = new ManualResetEvent(false);
            // Application.Run gives the dialog a message loop of its own, so the test thread can
            // block on waits while the dialog keeps working. The background flag keeps a hung
            // dialog from holding the test process open.
            Thread thread = new Thread(() =>
            {
                form = new Form_FirmwaredownloadTTx(typ, StandIn.Port);
                form.Shown += (s, e) => shown.Set();
                Application.Run(form);
            });
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Shown signals that the form and its controls exist; without this wait, form could
            // still be null.
            Assert.True(shown.WaitOne(30000));
            form.Invoke((Action)(() => Field<TextBox>(form, "textBox_Firmwaredatei").Text = file));
            // Download must be enabled once a file name has been entered.
            Assert.True((bool)form.Invoke((Func<bool>)(() => Field<Button>(form, "button_Download").Enabled)));
            // BeginInvoke rather than Invoke: the test must stay free to answer the prompts the
            // click raises while the transfer runs.
            form.BeginInvoke((Action)(() => Field<Button>(form, "button_Download").PerformClick()));
            return form;
        }

        static string Log(Form_FirmwaredownloadTTx form)
        {
            return (string)form.Invoke((Func<string>)(() => Field<RichTextBox>(form, "richTextBox_Debug").Text));
        }

        /// <summary>Waits for the message box with this caption and answers it with OK.</summary>
        static void Confirm(Form_FirmwaredownloadTTx form, string caption)
        {
            // OpenForms is searched on the dialog's thread; setting DialogResult on the box found
            // closes it as if OK had been pressed.
            Func<Form> box = () => (Form)form.Invoke((Func<Form>)(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == caption)));
            Assert.True(StandIn.Until(() => box() != null, 10000));
            form.Invoke((Action)(() => box().DialogResult = DialogResult.OK));
        }

        [Fact]
        public void Configurator_AfterTheDownloadModePrompt_GetsEveryLine_AndTheUpdateCompletes()
        {
            // Few module telegrams: the receiver's closing output ends after 2.5 s of silence.
            using (StandIn standIn = new StandIn(Lists.Example, 60))
            {
                Form_FirmwaredownloadTTx form = Download(Form_FirmwaredownloadTTx.TTTyp.TTP, standIn.File(Hex, "TTP_test.hex"));
                Confirm(form, language.Downloadmodus);
                // The file holds a comment, a blank line and three records; the test expects only
                // the three records to be counted.
                Assert.True(standIn.Saw("FIRMWARE written: 3 line(s)"));
                Assert.True(StandIn.Until(() => Log(form).EndsWith("Update completed"), 15000));
                form.Invoke((Action)form.Close);
            }
        }

        [Fact]
        public void Receiver_RestartsInTheBootloader_GetsEveryLine_AndShowsItsClosingOutput()
        {
            // Few module telegrams: the receiver's closing output ends after 2.5 s of silence.
            using (StandIn standIn = new StandIn(Lists.Example, 60))
            {
                Form_FirmwaredownloadTTx form = Download(Form_FirmwaredownloadTTx.TTTyp.TTRE, standIn.File(Hex, "TTR_test.hex"));
                // For the receiver type no download mode prompt is answered; the StandIn reports
                // the bootloader waiting instead.
                Assert.True(standIn.Saw("FIRMWARE res1: bootloader waiting"));
                Assert.True(standIn.Saw("FIRMWARE written: 3 line(s)"));
                Assert.True(StandIn.Until(() => Log(form).Contains(StandIn.Port + " Closed"), 15000));
                string log = Log(form);
                Assert.Contains("Waiting for program...", log);
                Assert.Contains("Firmware written", log);
                Assert.DoesNotContain("FAILED", log);
                form.Invoke((Action)form.Close);
            }
        }

        [Theory]
        [InlineData(Form_FirmwaredownloadTTx.TTTyp.TTP)]
        [InlineData(Form_FirmwaredownloadTTx.TTTyp.TTRE)]
        public void LfLineEnds_AndNoLastLineEnd_StillComplete(Form_FirmwaredownloadTTx.TTTyp typ)
        {
            using (StandIn standIn = new StandIn(Lists.Example, 60))
            {
                // The same three records with LF line ends and no line end after the last one.
                Form_FirmwaredownloadTTx form = Download(typ, standIn.File(":020000040000FA\n:0400000012345678E8\n:00000001FF", "TTx_lf.hex"));
                if (typ == Form_FirmwaredownloadTTx.TTTyp.TTP) Confirm(form, language.Downloadmodus);
                Assert.True(standIn.Saw("FIRMWARE written: 3 line(s)"));
                Assert.True(StandIn.Until(() => Log(form).Contains(typ == Form_FirmwaredownloadTTx.TTTyp.TTP ? "Update completed" : StandIn.Port + " Closed"), 15000));
                Assert.DoesNotContain("FAILED", Log(form));
                form.Invoke((Action)form.Close);
            }
        }

        [Fact]
        public void Cancel_DuringTheDownload_EndsIt_AsFailed()
        {
            // 3000 records plus the end record make the transfer long enough to cancel partway
            // through. Waiting for progress above 20 confirms the transfer has started.
            string hex = string.Concat(Enumerable.Repeat(":10000000000000000000000000000000000000F0\r\n", 3000)) + ":00000001FF\r\n";
            using (StandIn standIn = new StandIn(Lists.Example, 60))
            {
                Form_FirmwaredownloadTTx form = Download(Form_FirmwaredownloadTTx.TTTyp.TTP, standIn.File(hex, "TTP_big.hex"));
                Confirm(form, language.Downloadmodus);
                Assert.True(StandIn.Until(() => (int)form.Invoke((Func<int>)(() => Field<ProgressBar>(form, "progressBar").Value)) > 20, 20000));
                form.BeginInvoke((Action)(() => Field<Button>(form, "button_Cancel").PerformClick()));
                // Cancel ends in a message box captioned Update FAILED, which must be answered
                // before the log is read.
                Confirm(form, "Update FAILED");
                Assert.Contains("Abbruch", Log(form));
                // Within 2 seconds the StandIn must not report a completed write.
                Assert.False(standIn.Saw("FIRMWARE written", 2000));
                form.Invoke((Action)form.Close);
            }
        }
    }
}
