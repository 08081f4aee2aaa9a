using System;
using System.Windows.Forms;
using Xunit;

namespace NortaRel.Tests
{
    public class StartTests
    {
        [Fact]
        public void Start_FindsTheTtp_SetsChannel7AndGreen_AndReloadsTheLastList()
        {
            using (StandIn ttp = new StandIn())
            using (MainWindow w = new MainWindow(ttp.File(Lists.Example)))
            {
                Assert.True(ttp.Saw("CHANNEL 7"));
                Assert.True(ttp.Saw("LED GREEN"));
                // The status bar names the port the listener opened.
                Assert.Equal(language.TtpVerbindung + StandIn.Port, w.Ui(() => w.Get<ToolStripStatusLabel>("toolStripStatusLabel_TTP").Text));
                Assert.Equal("NortaRel 1.0.0", w.Ui(() => w.Form.Text));
                // The three modules of the list in FileOpened come back at start.
                Assert.Equal(3, w.Ui(() => w.Grid.Rows.Count));
                // The program runs once: a second start within it is refused.
                Assert.False(w.Ui(() => SingleInstance.SingleApplication.Run(new Form())));
            }
        }
    }
}
