/*
 * Exercises Form_Main's configuration commands end to end. Each test opens a MainWindow, often on
 * a list file written by the StandIn, and triggers menu or grid handlers. It then asserts on the
 * lines the StandIn saw, on the dialogs that are open and on the saved settings. Handlers that
 * block on a dialog are started with w.Begin so the test thread can keep driving the UI, while
 * plain property changes go through w.Ui. Private handlers and properties are reached by
 * reflection under their exact names, so renaming them in Form_Main breaks these tests.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace NortaRel.Tests
{
    /// <summary>Renumbering, transmitting the list, Run / Stop, Modus, firmware menu.</summary>
    public class ConfigurationTests
    {
        /// <summary>
        /// Calls the form's private mouse handler directly rather than sending a real click. The
        /// point is 5 pixels inside the cell's display rectangle so it hits that cell, and row -1
        /// gives the column header's rectangle.
        /// </summary>
        static void RightClick(MainWindow w, int column, int row)
        {
            w.Ui(() =>
            {
                Rectangle r = w.Grid.GetCellDisplayRectangle(column, row, false);
                typeof(Form_Main).GetMethod("dataGridView_Main_MouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(w.Form, new object[] { w.Grid, new MouseEventArgs(MouseButtons.Right, 1, r.X + 5, r.Y + 5, 0) });
            });
        }

        [Fact]
        public void Renumber_OffersFreeNumbers_AndWritesReceiverRepeaterAndFile()
        {
            using (StandIn ttp = new StandIn())
            {
                string list = ttp.File(Lists.Example);
                using (MainWindow w = new MainWindow(list))
                {
                    RightClick(w, 2, -1);   // header of repeater 1
                    ToolStripComboBox numbers = w.Get<ToolStripComboBox>("toolStripComboBox_RepNum");
                    // The test expects exactly the free numbers 3 to 7, in ascending order, for
                    // the list in Lists.Example.
                    Assert.Equal(new object[] { 3, 4, 5, 6, 7 }, w.Ui(() => numbers.Items.Cast<object>().ToArray()));
                    w.Ui(() => numbers.SelectedIndex = 2);   // 5
                    // Choosing a number writes it to the receiver's table and to the repeater's NV
                    // 6, and rewrites the repeater's line in the list file with the new number.
                    Assert.True(ttp.Saw("DBW 8,000,000,100 1002 = 5"));
                    Assert.True(ttp.Saw("NVW 8,000,000,201 NV 6 = 5 (repeater number)"));
                    Assert.Contains("8,000,000,201\t5\tRepeater A", File.ReadAllLines(list));
                }
            }
        }

        [Fact]
        public void TransmitConfiguration_ClearsAndWritesTheReceiver_AndChecksTheDeviceSlotItWrote()
        {
            // No repeaters, a module whose serial's low word is 0, then a device (selector 6).
            string list = "8,000,000,100\t0\tReceiver\n000,065,536\tModule\n6,000,000,077\tDevice\n";
            using (StandIn ttp = new StandIn(list))
            using (MainWindow w = new MainWindow(ttp.File(list)))
            {
                // Started with Begin because the handler runs the whole transfer; the test follows
                // it through the recorded lines: reset, then the table entries.
                w.Begin(() => w.Call("transmitConfigurationToolStripMenuItem_Click", null, EventArgs.Empty));
                Assert.True(ttp.Saw("RESET 8,000,000,100 (tables cleared)"));
                Assert.True(ttp.Saw("DBW 8,000,000,100 200 = 0 1"));
                Assert.True(ttp.Saw("DBW 8,000,000,100 3000 = 77 24576 "));
                // The clock is set only after the backup check found the device slot again.
                Assert.True(ttp.Saw("DBW 8,000,000,100 6 = ", 20000));
                // No transfer error dialog may be open once the clock write has been seen.
                Assert.Null(w.Dialog(language.TTR_Übertragungsfehler));
                Assert.True(w.Until(() => w.Grid.Rows.Count == 2));
            }
        }

        [Fact]
        public void RunAndStop_WaitForGo_CheckTheCoupler_AndWriteTheOperationMode()
        {
            using (StandIn ttp = new StandIn())
            using (MainWindow w = new MainWindow(ttp.File(Lists.Example)))
            {
                // Modus: index 0 cannot be chosen; 2 hours is kept in the settings.
                ToolStripComboBox hours = w.Get<ToolStripComboBox>("toolStripComboBox_Inbetriebnahmeintervall");
                w.Ui(() => hours.SelectedIndex = 0);
                Assert.Equal(1, w.Ui(() => hours.SelectedIndex));
                w.Ui(() => hours.SelectedIndex = 2);
                // The selected index itself is what lands in InstallIntervall; with index 2 the
                // run telegram later carries 120 minutes.
                Assert.Equal(2, Properties.Settings.Default.InstallIntervall);

                // Selects the first grid row before the coupler is placed on 000,012,345, the
                // module the later OPR telegrams name.
                RightClick(w, 0, 0);
                ttp.Type("place 000,012,345");
                // Under Mono a dialog leaves OpenForms before its ShowDialog returns, so each step
                // waits for the menu handler before it starts the next one.
                IAsyncResult step = w.Begin(() => w.Call("runToolStripMenuItem_Click", null, EventArgs.Empty));
                // The handler waits in Form_Press_GO until the StandIn types go; only then is the
                // mode telegram sent.
                Assert.True(w.Until(() => w.Dialog() is Form_Press_GO));
                ttp.Type("go");
                Assert.True(ttp.Saw("OPR 000,012,345 mode 4 minutes 120 (run)"));
                Assert.True(ttp.Saw("NVW 000,012,345 NV 8 = "));
                Assert.True(w.Until(() => step.IsCompleted));

                // Cancel: nothing is sent.
                step = w.Begin(() => w.Call("stopToolStripMenuItem_Click", null, EventArgs.Empty));
                Assert.True(w.Until(() => w.Dialog() is Form_Press_GO));
                // Pressing the dialog's CancelButton ends the stop command before any telegram
                // goes out.
                w.Ui(() => ((Button)w.Dialog().CancelButton).PerformClick());
                Assert.True(w.Until(() => step.IsCompleted));

                // The TTP lies on another module: a message, and nothing is sent.
                ttp.Type("place 000,012,346");
                step = w.Begin(() => w.Call("stopToolStripMenuItem_Click", null, EventArgs.Empty));
                Assert.True(w.Until(() => w.Dialog() is Form_Press_GO));
                ttp.Type("go");
                // With the coupler on 000,012,346 the handler shows Kommunikationsfehler; the test
                // closes it so the handler can return.
                Assert.True(w.Until(() => w.Dialog(language.Kommunikationsfehler) != null));
                w.Ui(() => w.Dialog(language.Kommunikationsfehler).Close());
                Assert.True(w.Until(() => step.IsCompleted));
                // Neither aborted stop attempt may have sent a stop telegram.
                Assert.DoesNotContain(ttp.Lines, l => l.Contains("(stop)"));

                ttp.Type("place 000,012,345");
                step = w.Begin(() => w.Call("stopToolStripMenuItem_Click", null, EventArgs.Empty));
                Assert.True(w.Until(() => w.Dialog() is Form_Press_GO));
                ttp.Type("go");
                // With the coupler back on 000,012,345, stop sends mode 0 with 0 minutes.
                Assert.True(ttp.Saw("OPR 000,012,345 mode 0 minutes 0 (stop)"));
                Assert.True(w.Until(() => step.IsCompleted));
            }
        }

        [Fact]
        public void MonitoringInterval_IsKept_AndSetsTheAgeLimits()
        {
            using (MainWindow w = new MainWindow())
            {
                ToolStripComboBox interval = w.Get<ToolStripComboBox>("toolStripComboBox_Monitoring_interval");
                w.Ui(() => interval.SelectedIndex = 2);
                Assert.Equal(2, Properties.Settings.Default.MonitoringIntervall);
                // Index 2 must yield the limits 9.0 and 13.5 from the private MonitoringInterval
                // property.
                Assert.Equal(new[] { 9.0, 13.5 }, w.Ui(() => (double[])typeof(Form_Main).GetProperty("MonitoringInterval", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(w.Form)));
                w.Ui(() => interval.SelectedIndex = 1);
                Assert.Equal(1, Properties.Settings.Default.MonitoringIntervall);
            }
        }

        [Fact]
        public void FirmwareMenu_ClosesThePortForTheDialog_AndReopensIt()
        {
            using (StandIn ttp = new StandIn())
            using (MainWindow w = new MainWindow())
            {
                Class_TTP port = w.Get<Class_TTP>("Ttp");
                // Started with Begin since the dialog is modal; the main form's port must be
                // closed while the dialog is open.
                w.Begin(() => w.Call("firmwareConfiguratorToolStripMenuItem_Click", null, EventArgs.Empty));
                Assert.True(w.Until(() => w.Dialog() is Form_FirmwaredownloadTTx));
                Assert.False(port.IsPortOpen);
                w.Ui(() => w.Dialog().Close());
                // After the dialog closes, the port reopens under the same StandIn.Port name.
                Assert.True(w.Until(() => port.IsPortOpen));
                Assert.Equal(StandIn.Port, port.PortName);
            }
        }
    }
}
