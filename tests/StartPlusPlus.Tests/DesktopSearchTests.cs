using System;
using System.IO;
using StartPlusPlus;
using Xunit;

namespace StartPlusPlus.Tests
{
    /// <summary>
    /// Desktop searches over a temporary home folder, through the program's own calls.
    /// </summary>
    public class DesktopSearchTests
    {
        [Fact]
        public void PlayMediaWritesThePlaylistOfTheMusicNamedWithEitherWord()
        {
            // Saved so that the finally block can restore PATH even when the search action throws.
            string path = Environment.GetEnvironmentVariable("PATH");
            using (SettingsFolder settings = new SettingsFolder())
            {
                // Windows Media Player's stand-in is found on PATH, as the player is on Windows.
                Environment.SetEnvironmentVariable("PATH",
                    Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/bin")) + ":" + path);
                // The playlist should list only these two files, since dog.mp3 lacks the whole
                // phrase "big dog" and cat.txt is not of kind music.
                string cat = settings.AddFile("cat song.mp3", 1);
                string dog = settings.AddFile("music/big dog blues.ogg", 2);
                settings.AddFile("dog.mp3", 1);
                settings.AddFile("cat.txt", 1);
                settings.Write(Utils.SearchActionsFileName, "<SearchActionCollection><SearchAction Shortcut=\"play\" " +
                    "Query=\"%OR% kind:music\" Type=\"Play Media\" Count=\"0\" SortBy=\"Date\" /></SearchActionCollection>");
                try
                {
                    Assert.True(Utils.RunSearchAction("play", new[] { "", "cat", "big dog" }));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", path);
                }

                Assert.Equal(new[] { "#EXTM3U", cat, dog },
                    File.ReadAllLines(Path.Combine(settings.Home, "Start++", "playlist.m3u")));
            }
        }

        [Fact]
        public void GadgetSearchesFollowTheQueryRulesAndColumns()
        {
            using (SettingsFolder settings = new SettingsFolder())
            {
                settings.AddFile("old report.txt", 3);
                settings.AddFile("new report.PDF", 1);
                settings.AddFile("report.lnk", 2);
                settings.AddFile("report.mp3", 0);
                GadgetScriptObject script = new GadgetScriptObject();

                // Both conditions must hold: .txt and .PDF map to document, ignoring case, while
                // .lnk is a link and .mp3 is music, which leaves two rows.
                Assert.Equal(2, script.SearchDesktop("report kind:document", "System.ItemName,System.Kind", "System.ItemDate DESC", 0));
                Assert.Equal("new report.PDF", script.GetProperty(0, "System.ItemName"));
                Assert.Equal(new[] { "document" }, script.GetProperty(1, "System.Kind"));

                // The negated extension test compares ".pdf" with ".PDF" ignoring case, so the PDF
                // drops out.
                Assert.Equal(1, script.SearchDesktop("report -ext:pdf kind:document", "System.ItemName", "", 0));
                Assert.Equal("old report.txt", script.GetProperty(0, "System.ItemName"));

                // All four files contain "report", and TOP 1 keeps only the first after the sort.
                Assert.Equal(1, script.SearchDesktop("report", "System.ItemName", "System.ItemDate DESC", 1));
                Assert.Equal("report.mp3", script.GetProperty(0, "System.ItemName"));

                Exception unknown = Assert.ThrowsAny<Exception>(delegate { script.SearchDesktop("report", "System.Author", "", 0); });
                Assert.Contains("System.Author", unknown.Message);
            }
        }
    }
}
