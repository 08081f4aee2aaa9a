using System.Threading;
using System.Windows.Forms;

namespace SingleInstance
{
    /// <summary>
    /// Runs the main form only while no other instance holds the program's named mutex.
    /// </summary>
    public static class SingleApplication
    {
        private const string MutexName = "NortaRel.SingleApplication";

        /// <summary>
        /// Runs the form and returns true, or returns false at once when the program already runs.
        /// </summary>
        public static bool Run(Form form)
        {
            bool createdNew;
            using (Mutex mutex = new Mutex(true, MutexName, out createdNew))
            {
                if (!createdNew)
                    return false;
                try
                {
                    Application.Run(form);
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
                return true;
            }
        }
    }
}
