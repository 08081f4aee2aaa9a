using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace NortaRel.Tests
{
    /// <summary>
    /// Runs Form_Main as Program.Main does (SingleApplication.Run) on a thread of its own; the
    /// test thread reaches the window through Invoke.
    /// </summary>
    sealed class MainWindow : IDisposable
    {
        public Form_Main Form;
        public bool? RunResult;
        readonly Thread thread;

        public MainWindow(string fileOpened = "")
        {
            Properties.Settings.Default.FileOpened = fileOpened;
            // mBreak is static and set on closing; a new window in the same process needs it clear.
            typeof(Form_Main).GetField("mBreak", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            ManualResetEvent shown = new ManualResetEvent(false);
            thread = new Thread(() =>
            {
                Form = new Form_Main();
                Form.Shown += (s, e) => shown.Set();
                RunResult = SingleInstance.SingleApplication.Run(Form);
                shown.Set();
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            if (!shown.WaitOne(30000))
                throw new TimeoutException("main window not shown");
        }

        public T Ui<T>(Func<T> f)
        {
            return (T)Form.Invoke(f);
        }

        public void Ui(Action a)
        {
            Form.Invoke(a);
        }

        /// <summary>
        /// Starts an action on the window's thread without waiting (it may open a dialog); the
        /// result is completed once the action has returned.
        /// </summary>
        public IAsyncResult Begin(Action a)
        {
            return Form.BeginInvoke(a);
        }

        public object Call(string method, params object[] args)
        {
            return Ui(() => typeof(Form_Main).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, args));
        }

        public T Get<T>(string field)
        {
            return Ui(() => (T)typeof(Form_Main).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form));
        }

        public DataGridView Grid
        {
            get { return Get<DataGridView>("dataGridView_Main"); }
        }

        public string Cell(int column, int row)
        {
            return Ui(() => Convert.ToString(Grid[column, row].Value));
        }

        public bool Until(Func<bool> condition, int ms = 10000)
        {
            return StandIn.Until(() => Ui(condition), ms);
        }

        /// <summary>The open dialog (message box or Form_Press_GO) with that caption, or null.</summary>
        public Form Dialog(string caption = null)
        {
            return Ui(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != Form && (caption == null || f.Text == caption)));
        }

        public void Dispose()
        {
            Ui(() => Form.Close());
            thread.Join(10000);
        }
    }
}
