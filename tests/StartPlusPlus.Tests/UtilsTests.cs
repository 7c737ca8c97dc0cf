/*
 * Exercises the argument splitting, placeholder filling and alias running in Utils. BuildArgArray
 * returns the words of a line after an empty first slot, so index 1 is the first word. FillUrl
 * fills %*, %1, %>1 and %+ from the words after the alias. RunSimpleCommand and DoAlias read their
 * aliases from the settings folder that SettingsFolder sets up.
 */
using System;
using System.IO;
using StartPlusPlus;
using Xunit;

namespace StartPlusPlus.Tests
{
    public class UtilsTests
    {
        [Fact]
        public void BuildArgArraySplitsWordsAndKeepsQuotedRunsTogether()
        {
            // Slot 0 is empty in every case here. "a bc" gives "", "a", "bc"; a trailing space
            // adds no word, and "" gives only the empty slot.
            Assert.Equal(new[] { "", "a", "bc" }, Utils.BuildArgArray("a bc"));
            Assert.Equal(new[] { "", "a", "b c", "d" }, Utils.BuildArgArray("a \"b c\" d"));
            Assert.Equal(new[] { "" }, Utils.BuildArgArray(""));
            Assert.Equal(new[] { "", "ab", "c" }, Utils.BuildArgArray("ab c"));
            Assert.Equal(new[] { "", "a", "b" }, Utils.BuildArgArray("a b "));
            // StartPlus.Utils must split the same way.
            Assert.Equal(new[] { "", "ab", "c" }, StartPlus.Utils.BuildArgArray("ab c"));
            Assert.Equal(new[] { "", "a", "b" }, StartPlus.Utils.BuildArgArray("a b "));
        }

        [Fact]
        public void FillUrlFillsThePlaceholdersWithTheWordsAfterTheAlias()
        {
            // %* takes all words after the alias; passing true turns their spaces into +.
            Assert.Equal("q=hello world", Utils.FillUrl("q=%*", "g hello world", false));
            Assert.Equal("q=hello+world", Utils.FillUrl("q=%*", "g hello world", true));
            Assert.Equal("x=a b&y=c", Utils.FillUrl("x=%1&y=%2", "g \"a b\" c", false));
            Assert.Equal("x=a+b&y=c", Utils.FillUrl("x=%1&y=%2", "g \"a b\" c", true));
            // %>1 skips the first word, so "g a b c" leaves "b c".
            Assert.Equal("r=b c", Utils.FillUrl("r=%>1", "g a b c", false));
            Assert.Equal("r=b+c", Utils.FillUrl("r=%>1", "g a b c", true));
            // %+ encodes the words whole, quotes as %22 and spaces as +, even with the flag false.
            Assert.Equal("q=a+%22b+c%22", Utils.FillUrl("q=%+", "g a \"b c\"", false));
            // With no words after the alias, the placeholder stays as it is.
            Assert.Equal("q=%*", Utils.FillUrl("q=%*", "g", false));
        }

        [Fact]
        public void SimpleCommandRunsWithItsPlaceholdersFilled()
        {
            using (SettingsFolder settings = new SettingsFolder())
            {
                string output = settings.WriteCommand("c", "%* / %2 / %>1 / %+");

                // With the empty slot 0, %2 is "b c", %>1 is also "b c", and %* rejoins "a b c".
                Assert.True(Utils.RunSimpleCommand("c", new[] { "", "a", "b c" }, false, IntPtr.Zero));
                Assert.Equal("a b c / b c / b c / a+%22b+c%22", SettingsFolder.WaitForOutput(output));
                // An alias with no command returns false and runs nothing.
                Assert.False(Utils.RunSimpleCommand("nothing", new[] { "", "a" }, false, IntPtr.Zero));
            }
        }

        [Fact]
        public void SimpleCommandWinsOverSearchActionWithTheSameAlias()
        {
            using (SettingsFolder settings = new SettingsFolder())
            {
                string output = settings.WriteCommand("s", "%*");
                // An action of no known type does nothing, so no search (and no error) follows.
                settings.Write(Utils.SearchActionsFileName, "<SearchActionCollection>" +
                    "<SearchAction Shortcut=\"s\" Query=\"%*\" Type=\"\" Count=\"0\" SortBy=\"Rank\" /></SearchActionCollection>");

                // Both files define "s"; the echoed "found" shows the simple command was the one
                // run.
                Assert.True(Utils.DoAlias("s", new[] { "", "found" }, false, IntPtr.Zero));
                Assert.Equal("found", SettingsFolder.WaitForOutput(output));
            }
        }

        [Fact]
        public void StartedFromAnAliasShortcutTheProgramRunsThatAliasAndEnds()
        {
            using (SettingsFolder settings = new SettingsFolder())
            {
                string output = settings.WriteCommand("t", "%*");
                string shortcut = settings.AddFile("Start++/LNKs/t.lnk", 0);

                string directory = AppDomain.CurrentDomain.BaseDirectory;
                System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo("mono",
                    "\"" + Path.Combine(directory, "StartPlusPlus.exe") + "\" hello world");
                start.UseShellExecute = false;
                // kernel32's stand-in hands on the shortcut's path, as Windows does for a shortcut.
                start.EnvironmentVariables["STARTUPINFO_TITLE"] = shortcut;
                start.EnvironmentVariables["LD_PRELOAD"] =
                    Path.GetFullPath(Path.Combine(directory, "../../../../../stubs/kernel32/libkernel32.so"));
                using (System.Diagnostics.Process program = System.Diagnostics.Process.Start(start))
                {
                    // The wait bounds the test at 30 seconds. A program still running is killed
                    // before the assertion fails, so it does not outlive the test.
                    bool ended = program.WaitForExit(30000);
                    if (!ended)
                        program.Kill();
                    Assert.True(ended);
                }
                // The words after the program's path reach the "t" command, because the shortcut's
                // file name selects that alias.
                Assert.Equal("hello world", SettingsFolder.WaitForOutput(output));
            }
        }
    }
}
