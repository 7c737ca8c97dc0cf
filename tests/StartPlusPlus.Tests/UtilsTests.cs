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
            Assert.Equal(new[] { "", "a", "bc" }, Utils.BuildArgArray("a bc"));
            Assert.Equal(new[] { "", "a", "b c", "d" }, Utils.BuildArgArray("a \"b c\" d"));
            Assert.Equal(new[] { "" }, Utils.BuildArgArray(""));
            Assert.Equal(new[] { "", "ab", "c" }, Utils.BuildArgArray("ab c"));
        }

        [Fact]
        public void FillUrlFillsThePlaceholdersWithTheWordsAfterTheAlias()
        {
            Assert.Equal("q=hello world", Utils.FillUrl("q=%*", "g hello world", false));
            Assert.Equal("q=hello+world", Utils.FillUrl("q=%*", "g hello world", true));
            Assert.Equal("x=a b&y=c", Utils.FillUrl("x=%1&y=%2", "g \"a b\" c", false));
            Assert.Equal("x=a+b&y=c", Utils.FillUrl("x=%1&y=%2", "g \"a b\" c", true));
            Assert.Equal("r=b c", Utils.FillUrl("r=%>1", "g a b c", false));
            Assert.Equal("r=b+c", Utils.FillUrl("r=%>1", "g a b c", true));
            Assert.Equal("q=a+%22b+c%22", Utils.FillUrl("q=%+", "g a \"b c\"", false));
            Assert.Equal("q=%*", Utils.FillUrl("q=%*", "g", false));
        }

        [Fact]
        public void SimpleCommandRunsWithItsPlaceholdersFilled()
        {
            using (SettingsFolder settings = new SettingsFolder())
            {
                string output;
                settings.Write(Utils.SimpleCommandsFileName, "<StartShortcutCollection>" +
                    settings.CommandWriting("c", "%* / %2 / %>1 / %+", out output) + "</StartShortcutCollection>");

                Assert.True(Utils.RunSimpleCommand("c", new[] { "", "a", "b c" }, false, IntPtr.Zero));
                Assert.Equal("a b c / b c / b c / a+%22b+c%22", SettingsFolder.WaitForOutput(output));
                Assert.False(Utils.RunSimpleCommand("nothing", new[] { "", "a" }, false, IntPtr.Zero));
            }
        }

        [Fact]
        public void SimpleCommandWinsOverSearchActionWithTheSameAlias()
        {
            using (SettingsFolder settings = new SettingsFolder())
            {
                string output;
                settings.Write(Utils.SimpleCommandsFileName, "<StartShortcutCollection>" +
                    settings.CommandWriting("s", "%*", out output) + "</StartShortcutCollection>");
                // An action of no known type does nothing, so no search (and no error) follows.
                settings.Write(Utils.SearchActionsFileName, "<SearchActionCollection>" +
                    "<SearchAction Shortcut=\"s\" Query=\"%*\" Type=\"\" Count=\"0\" SortBy=\"Rank\" /></SearchActionCollection>");

                Assert.True(Utils.DoAlias("s", new[] { "", "found" }, false, IntPtr.Zero));
                Assert.Equal("found", SettingsFolder.WaitForOutput(output));
            }
        }
    }
}
