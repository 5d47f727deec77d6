using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using GMailBackup.Common;

namespace GMailBackup
{
    static class Program
    {
        /// <summary>
        /// The main entry point: one instance at a time, running the main window.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // A file holding the running instance's process id marks it, since named mutexes do
            // not reach across processes on every runtime.
            string lockFile = Path.Combine(Path.GetTempPath(), "GMailBackup.pid");
            if (isRunning(lockFile))
            {
                MessageBox.Show(Constants.MSG_ALREADY_RUNNING, Constants.CAPTION);
                return;
            }
            File.WriteAllText(lockFile, Process.GetCurrentProcess().Id.ToString());
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new FrmMain());
            }
            finally
            {
                File.Delete(lockFile);
            }
        }

        private static bool isRunning(string f_lockFile)
        {
            try
            {
                return !Process.GetProcessById(int.Parse(File.ReadAllText(f_lockFile))).HasExited;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
