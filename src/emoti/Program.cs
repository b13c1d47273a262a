using System;
using System.Windows.Forms;

namespace emoti
{
    static class Program
    {
        /// <summary>
        /// Opens the window on the opening scene and runs the scene loop until the window is gone.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Emoti emoti = new Emoti();
            frmMain form = new frmMain();
            emoti.InitializeApplication(form);
            form.Show();

            while (form.Created)
            {
                emoti.MainLoop();
                Application.DoEvents();
            }

            emoti.Dispose();
        }
    }
}
