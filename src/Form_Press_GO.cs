using System;
using System.Windows.Forms;

namespace NortaRel {
    /// <summary>
    /// Asks for the GO button on the configurator and waits until the parser reports it pressed.
    /// </summary>
    public partial class Form_Press_GO : Form {
        /// <summary>
        /// True while GO is awaited; the parser of the TTP telegrams sets it false when GO is
        /// pressed.
        /// </summary>
        public static bool waiting;

        public Form_Press_GO(string text) {
            InitializeComponent();
            label_Text.Text = language.PressGo + (text == "" ? "" : Environment.NewLine + text);
        }

        /// <summary>
        /// Shows the dialog until GO is pressed (true) or Cancel is chosen (false).
        /// </summary>
        public static bool GetGo(Class_TTP ttp, string text) {
            waiting = true;
            using (Form_Press_GO form = new Form_Press_GO(text))
            {
                return form.ShowDialog() == DialogResult.OK;
            }
        }

        private void timer_Go_Tick(object sender, EventArgs e) {
            // The GO telegram arrives on another thread, so the flag is watched here.
            if (!waiting)
                DialogResult = DialogResult.OK;
        }
    }
}
