using System;
using System.Windows.Forms;

namespace StartPlusPlus
{
    static class Program
    {
        /// <summary>
        /// The message StartWnd posts to the main form when a click in a gadget ends, so that the
        /// Start menu's search box gets the keyboard back. WM_APP + 1, private to this program.
        /// </summary>
        public const int wmStartMenuChanged = 0x8000 + 1;

        /// <summary>
        /// Started from an alias's shortcut, the program runs that alias and ends. Otherwise it
        /// stays beside the Start menu until it is stopped.
        /// </summary>
        [STAThread]
        static void Main()
        {
            if (Utils.DoAlias())
                return;

            Application.EnableVisualStyles();
            MainForm mainForm = new MainForm();
            Application.Run();
            GC.KeepAlive(mainForm);
        }
    }
}
