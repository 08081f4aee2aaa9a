using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace NortaRel.Tests
{
    /// <summary>The module list, live monitoring, discovery, the receiver.</summary>
    public class MonitoringTests
    {
        [Fact]
        public void Load_FillsRowsAndToolTips_SkipsStartdateAndReports_AndAMissingFileFails()
        {
            using (MainWindow w = new MainWindow())
            {
                string file = Path.GetTempFileName();
                // The startdate line, the line without a tab and everything after the
                // Documentation marker are skipped, so only the three modules of the example
                // become rows.
                File.WriteAllText(file, "startdate = 2024-01-01\nno tab here\n" + Lists.Example
                    + "\n\t-------------- Documentation\n000,099,999\tafter the report\n");
                Assert.True((bool)w.Call("LoadFile", file));
                Assert.Equal(new[] { "000,012,345 Kitchen", "000,012,346 Bathroom", "6,000,000,077 Boiler" },
                    w.Ui(() => w.Grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[0].Value).ToArray()));
                // Repeaters and the receiver are not rows; their serials go into their column's
                // tool tip, repeater 1 in column 2 and the receiver in column 9.
                Assert.Equal("8,000,000,201", w.Ui(() => w.Grid.Columns[2].ToolTipText));
                Assert.Equal("8,000,000,100", w.Ui(() => w.Grid.Columns[9].ToolTipText));
                Assert.Equal(file, w.Ui(() => w.Get<ToolStripStatusLabel>("toolStripStatusLabel_LoadedFile").Text));

                // A missing file makes LoadFile return false and leaves transmitting the
                // configuration disabled.
                Assert.False((bool)w.Call("LoadFile", file + ".missing"));
                Assert.False(w.Ui(() => w.Get<ToolStripMenuItem>("transmitConfigurationToolStripMenuItem").Enabled));
                File.Delete(file);
            }
        }

        [Fact]
        public void LiveMonitoring_FillsTheRouteCells_AndRepeaterHeaders()
        {
            using (StandIn ttp = new StandIn())
            using (MainWindow w = new MainWindow(ttp.File(Lists.Example)))
            {
                // Module 0 is heard directly (column 1), module 1 through repeater 1 (column 2).
                Assert.True(w.Until(() => w.Cell(1, 0) != "" && w.Cell(2, 1) != ""));
                // A route cell holds the time the module was last heard, as hh:mm:ss.
                Assert.Matches(@"^\d\d:\d\d:\d\d$", w.Cell(1, 0));
                Assert.Contains(language.SequenceCheck, w.Ui(() => w.Grid[2, 1].ToolTipText));
                Assert.NotEqual(SystemColors.Window, w.Ui(() => w.Grid[1, 0].Style.BackColor));
                // A repeater's column header gets a CnfSig value once telegrams arrive through it.
                Assert.Contains("CnfSig = ", w.Ui(() => w.Grid.Columns[2].HeaderText));
            }
        }

        [Fact]
        public void Telegrams_CountLossesAndDuplicates_AndColourByLossSignalAndAge()
        {
            using (MainWindow w = new MainWindow())
            {
                string file = Path.GetTempFileName();
                File.WriteAllText(file, "000,000,001\tModule\n");
                w.Call("LoadFile", file);
                // Each telegram carries serial 1 little-endian at offset 1, matching the one
                // loaded module; head holds the repeater number in its top three bits and a level
                // in its low five.
                Action<byte, byte, byte> telegram = (head, sequence, signal) => w.Call("ParseProtokolCallback",
                    new MessageReceived_EventArgs(new byte[] { head, 1, 0, 0, 0, 10, 0, 150, sequence }, signal, 10));

                // A first telegram straight from the module, repeater 0, at signal 80 colours
                // column 1 green.
                telegram(0x00, 1, 80);
                Assert.Equal(Color.Green, w.Ui(() => w.Grid[1, 0].Style.BackColor));
                telegram(0x00, 4, 80);   // 2 and 3 lost
                telegram(0x00, 4, 80);   // a duplicate is dropped
                // After sequence 1, a jump to 4 and a duplicate 4, the tool tip counts 2 / 4 and
                // the cell turns yellow.
                Assert.Contains(language.SequenceCheck + "\t= 2 / 4", w.Ui(() => w.Grid[1, 0].ToolTipText));
                Assert.Equal(Color.Yellow, w.Ui(() => w.Grid[1, 0].Style.BackColor));

                // Through repeater 3 with level 8 of 31: 25 % is red.
                telegram(3 << 5 | 8, 9, 70);
                // 3 << 5 | 8 is 0x68, so the cell is column 4, and that column's header shows the
                // signal 70.
                Assert.Equal(Color.Red, w.Ui(() => w.Grid[4, 0].Style.BackColor));
                Assert.Contains("CnfSig = 70", w.Ui(() => w.Grid.Columns[4].HeaderText));

                // Unheard for 5 minutes: red on the next check.
                object modul = w.Get<IDictionary>("Module")[1u];
                ((DateTime[])modul.GetType().GetField("Timestamp").GetValue(modul))[0] = DateTime.UtcNow.AddMinutes(-5);
                // Timestamp[0] of the Module entry was moved back through reflection, so the check
                // timer sees the module as unheard without a real wait.
                w.Call("timer_Check_Tick", null, EventArgs.Empty);
                Assert.Equal(Color.Red, w.Ui(() => w.Grid[1, 0].Style.BackColor));
                File.Delete(file);
            }
        }

        [Fact]
        public void Discovery_FindsTheReceiver_AndGivesARepeaterWithATakenNumberAFreeOne()
        {
            // Both repeaters answer as number 1; the program knows only the first one.
            using (StandIn ttp = new StandIn(Lists.Example.Replace("202\t2", "202\t1")))
            using (MainWindow w = new MainWindow(ttp.File("8,000,000,201\t1\tRepeater A\n000,012,345\tKitchen\n", "program.txt")))
            {
                // Calling the check timer directly starts the exchange without waiting for it to
                // fire; the receiver's serial then shows in column 9.
                w.Call("timer_Check_Tick", null, EventArgs.Empty);
                Assert.True(w.Until(() => w.Grid.Columns[9].ToolTipText == "8,000,000,100"));
                // The receiver's repeater table (slot 1000 holds it as 1) gets the free number 2,
                // then register 79 bit 0; the next info telegram has the number sent to it.
                Assert.True(ttp.Saw("DBW 8,000,000,100 1002 = 2"));
                Assert.True(ttp.Saw("DBW 8,000,000,100 79 = 1"));
                // A second check sends the new number to the repeater as NV 6.
                w.Call("timer_Check_Tick", null, EventArgs.Empty);
                Assert.True(ttp.Saw("NVW 8,000,000,202 NV 6 = 2 (repeater number)"));
                // Once it answers with the new number, its serial moves to that column.
                w.Call("timer_Check_Tick", null, EventArgs.Empty);
                Assert.True(w.Until(() => w.Grid.Columns[3].ToolTipText == "8,000,000,202"));
            }
        }

        [Fact]
        public void ReadingTheReceiver_FillsItsColumnAndLastSeen_AndThreeFailedReadsTurnRed()
        {
            using (StandIn ttp = new StandIn())
            {
                string list = ttp.File(Lists.Example);
                using (MainWindow w = new MainWindow(list))
                {
                    // Column 2 of row 1 filling shows that telegrams went through repeater 1, so
                    // the receiver has entries to report.
                    Assert.True(w.Until(() => w.Cell(2, 1) != ""));   // telegrams are in the receiver's tables
                    // After one read tick, each of the three rows gets signal quality in its
                    // column 9 tool tip, the status bar gets a last-seen time and column 2 a
                    // RecSig header value.
                    w.Call("timer_ReadReceiver_Tick", null, EventArgs.Empty);
                    for (int row = 0; row < 3; row++)
                        Assert.Contains(language.SignalQuality, w.Ui(() => w.Grid[9, row].ToolTipText));
                    Assert.StartsWith(language.Zuletzt_gesehen, w.Ui(() => w.Get<ToolStripStatusLabel>("toolStripStatusLabel_LastAct").Text));
                    Assert.Contains("RecSig = ", w.Ui(() => w.Grid.Columns[2].HeaderText));
                }
                // A receiver that never answers.
                using (MainWindow w = new MainWindow(ttp.File(Lists.Example.Replace("8,000,000,100", "8,000,000,199"), "other.txt")))
                {
                    w.Call("timer_ReadReceiver_Tick", null, EventArgs.Empty);
                    Assert.Equal(Color.Red, w.Ui(() => w.Get<ToolStripStatusLabel>("toolStripStatusLabel_LastAct").BackColor));
                }
            }
        }

        [Fact]
        public void ClearColumn_ThenClearAll_EmptyTheCells()
        {
            using (StandIn ttp = new StandIn())
            using (MainWindow w = new MainWindow(ttp.File(Lists.Example)))
            {
                Assert.True(w.Until(() => w.Cell(1, 0) != "" && w.Cell(2, 1) != ""));
                w.Ui(() =>
                {
                    // Right click on the configurator column's header, then Clear column.
                    Rectangle r = w.Grid.GetCellDisplayRectangle(1, -1, false);
                    // Row -1 is the header row; the click handler is invoked directly at a point
                    // inside that header, so the context menu acts on column 1.
                    w.Form.GetType().GetMethod("dataGridView_Main_MouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(w.Form, new object[] { w.Grid, new MouseEventArgs(MouseButtons.Right, 1, r.X + 5, r.Y + 5, 0) });
                    w.Get<ToolStripMenuItem>("ToolStripMenuItem_ClearColumn").PerformClick();
                    // Only column 1 is cleared; the repeater cell of row 1 keeps its value until
                    // Clear empties every cell and resets the last-seen label.
                    Assert.Equal("", w.Cell(1, 0));
                    Assert.NotEqual("", w.Cell(2, 1));
                    w.Get<ToolStripMenuItem>("clearToolStripMenuItem").PerformClick();
                    Assert.Equal("", w.Cell(2, 1));
                    Assert.Equal(language.ReceiverNochNichtGesehen, w.Get<ToolStripStatusLabel>("toolStripStatusLabel_LastAct").Text);
                });
            }
        }

        [Fact]
        public void Document_AppendsAReportThatTheNextLoadSkips()
        {
            using (StandIn ttp = new StandIn())
            {
                string list = ttp.File(Lists.Example);
                using (MainWindow w = new MainWindow(list))
                {
                    Assert.True(w.Until(() => w.Cell(1, 0) != ""));
                    // The Documentation item appends the report to the loaded list file itself.
                    w.Call("documentToolStripMenuItem_Click", null, EventArgs.Empty);
                    string text = File.ReadAllText(list);
                    Assert.StartsWith(Lists.Example, text);
                    Assert.Contains("\t-------------- " + language.Documentation, text);
                    // The module lines are written again after the original list, so the check
                    // looks only at the appended part.
                    Assert.Contains("000,012,345\tKitchen", text.Substring(Lists.Example.Length));
                    Assert.True((bool)w.Call("LoadFile", list));
                    // Reloading still gives three rows, because the report after the marker is
                    // skipped.
                    Assert.Equal(3, w.Ui(() => w.Grid.Rows.Count));
                }
            }
        }
    }
}
