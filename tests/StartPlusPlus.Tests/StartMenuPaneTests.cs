using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using StartMenu;
using StartPlusPlus;
using Xunit;

namespace StartPlusPlus.Tests
{
    /// <summary>
    /// The Start menu stand-in and the program joined as when the stand-in starts it, with keys
    /// typed into the search box by xdotool, as a user would.
    /// </summary>
    public class StartMenuPaneTests : IDisposable
    {
        private SettingsFolder settings = new SettingsFolder();
        private string output;
        private StartMenuForm menu;
        private MainForm mainForm;

        public StartMenuPaneTests()
        {
            output = settings.WriteCommand("t", "%*");
            settings.Write(Utils.StartGadgetsFileName,
                "<StartGadgetCollection><StartGadget Shortcut=\"w\" Name=\"Wiki\" OnActivate=\"\" OnQueryChanged=\"\" " +
                "OnSubmit=\"http://localhost/?q=%*\" OnArrowUp=\"\" OnArrowDown=\"\" /></StartGadgetCollection>");

            menu = new StartMenuForm();
            menu.Show();
            mainForm = new MainForm();
            Xdotool("windowfocus --sync " + menu.Handle);
        }

        /// <summary>
        /// The pane as the screen shows it: null while it is not shown.
        /// </summary>
        private static StartWnd Pane
        {
            get
            {
                foreach (Form form in Application.OpenForms)
                    if (form is StartWnd && form.Visible) return (StartWnd)form;
                return null;
            }
        }

        public void Dispose()
        {
            mainForm.Dispose();
            menu.Dispose();
            settings.Dispose();
        }

        private static void Xdotool(string arguments)
        {
            using (Process xdotool = Process.Start(new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false }))
            {
                while (!xdotool.HasExited)
                {
                    Application.DoEvents();
                    Thread.Sleep(5);
                }
            }
            DateTime until = DateTime.Now.AddMilliseconds(500);
            while (DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        private string RunAndReadOutput()
        {
            Xdotool("key Return");
            return SettingsFolder.WaitForOutput(output);
        }

        [Fact]
        public void TypedAliasShowsThePaneAndEnterRunsTheCommandWithTheTypedWords()
        {
            Xdotool("type --delay 20 \"t hello world\"");
            Assert.NotNull(Pane);
            Assert.Equal("/bin/sh", Pane.listView1.Items[0].Text);
            Assert.Equal(" hello world", Pane.listView1.Items[0].SubItems[1].Text);

            Assert.Equal("hello world", RunAndReadOutput());
            Assert.Null(Pane);
        }

        [Fact]
        public void PaneFollowsTheFirstWordTyped()
        {
            // A gadget that only submits shows its name until Enter.
            Xdotool("type --delay 20 \"w query\"");
            Assert.NotNull(Pane);
            Assert.Equal("Wiki", Pane.listView1.Items[0].Text);
            Assert.Equal("Press Enter to submit", Pane.listView1.Items[0].SubItems[1].Text);

            // A word that is no alias hides the pane.
            Xdotool("key ctrl+a BackSpace");
            Xdotool("type --delay 20 \"tx\"");
            Assert.Null(Pane);

            // The alias typed in another case still runs.
            Xdotool("key BackSpace BackSpace");
            Xdotool("type --delay 20 \"T upper case\"");
            Assert.NotNull(Pane);
            Assert.Equal("upper case", RunAndReadOutput());
        }

        [Fact]
        public void BoxKeepsEveryTypedCharacterAndItsCaretAfterAGadgetsPane()
        {
            mainForm.Dispose();
            output = settings.WriteCommand("t", "%1");
            mainForm = new MainForm();

            // Quotes are characters, not keys: they reach the box and group the words.
            Xdotool("type --delay 20 't \"big dog\" x'");
            Assert.Equal("big dog", RunAndReadOutput());

            // The box comes back to the front with nothing selected, so the alias is typed whole.
            File.Delete(output);
            Xdotool("key Escape");
            Xdotool("type --delay 20 w");
            Assert.NotNull(Pane);
            Xdotool("key Escape");
            Xdotool("type --delay 20 \"t cat\"");
            Assert.Equal("cat", RunAndReadOutput());
        }
    }
}
