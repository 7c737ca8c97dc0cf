// Stand-in for the Windows shell's Start menu, which exists only on Windows: a window whose
// Name is the Start menu's window class ("DV2ControlHost"), holding a search box named "Edit".
// It runs StartPlusPlus.exe in its own process and on its own thread, so that the program's
// hooks see the keys typed in the box. Closing it ends both.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace StartMenu
{
    public class StartMenuForm : Form
    {
        private TextBox searchBox = new TextBox();

        public StartMenuForm()
        {
            Name = "DV2ControlHost";
            Text = "Start menu";
            StartPosition = FormStartPosition.Manual;
            Size = new Size(300, 500);
            Location = new Point(0, Math.Max(0, Screen.PrimaryScreen.WorkingArea.Bottom - Height));

            searchBox.Name = "Edit";
            searchBox.Dock = DockStyle.Bottom;
            // Escape clears the box, as it does in the Start menu.
            searchBox.KeyDown += delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Escape) searchBox.Clear();
            };
            Controls.Add(searchBox);
            ActiveControl = searchBox;
        }

        [STAThread]
        static void Main()
        {
            StartMenuForm menu = new StartMenuForm();
            menu.FormClosed += delegate { Application.Exit(); };
            menu.Show();
            AppDomain.CurrentDomain.ExecuteAssembly(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StartPlusPlus.exe"));
        }
    }
}
