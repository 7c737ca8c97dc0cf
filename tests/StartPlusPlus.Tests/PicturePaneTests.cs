/*
 * Drives the picture search pane of StartWnd. The test first runs a real search over a temporary
 * home folder, then feeds a hand-built result table to OnQueryCompleted, then sends arrow keys.
 * The status label reads "Image n of m" for the one picture shown, and listView1 holds that
 * picture's name. Up steps forward, Down steps back, and both wrap around.
 */
using System;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using StartPlusPlus;
using Xunit;

namespace StartPlusPlus.Tests
{
    public class PicturePaneTests
    {
        [Fact]
        public void PictureSearchShowsOnePictureAtATimeAndArrowsStepAndWrap()
        {
            using (SettingsFolder home = new SettingsFolder())
            using (StartWnd wnd = new StartWnd())
            {
                // The files are 300, 2 and 1 days old. Only the two names holding "beach" outside
                // the hidden ".cache" folder match, and the 2-day-old PNG is newer, so it comes
                // first.
                home.AddFile("beach 2025.jpg", 300);
                home.AddFile("Beach party.png", 2);
                home.AddFile("forest.jpg", 1);
                home.AddFile(".cache/beach.jpg", 1);
                // MainForm creates the pane's handle, through which search results come back.
                wnd.Handle.ToString();
                Control status = wnd.Controls.Find("label2", true)[0];

                // The pictures named with the word, newest first; none from a hidden folder. The
                // status shows its designer text until the search is back.
                wnd.SetShortcut("pic", "pic", "pic beach");
                // The loop pumps messages until the label leaves its designer text or 20 seconds
                // pass.
                DateTime until = DateTime.Now.AddSeconds(20);
                while (status.Text == "label2" && DateTime.Now < until)
                {
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
                Assert.Equal("Image 1 of 2", status.Text);
                Assert.Equal("Beach party.png", wnd.listView1.Items[0].Text);

                DataTable table = new DataTable();
                table.Columns.Add("System.ItemUrl", typeof(string));
                table.Columns.Add("System.ItemNameDisplay", typeof(string));
                table.Columns.Add("Thumbnail", typeof(Bitmap));
                // Only the first row has a thumbnail; the rows holding DBNull still count toward
                // the total of 3.
                table.Rows.Add("file:/pics/a.jpg", "a.jpg", new Bitmap(200, 200));
                table.Rows.Add("file:/pics/b.jpg", "b.jpg", DBNull.Value);
                table.Rows.Add("file:/pics/c.jpg", "c.jpg", DBNull.Value);
                wnd.OnQueryCompleted(table, " beach kind:picture -ext:lnk");
                Assert.Equal("Image 1 of 3", status.Text);
                Assert.Equal("a.jpg", wnd.listView1.Items[0].Text);

                // Down from picture 1 of 3 wraps to 3. Up from 3 then wraps to 1, and a second Up
                // gives 2.
                wnd.SendKey(Keys.Down);
                Assert.Equal("Image 3 of 3", status.Text);
                Assert.Equal("c.jpg", wnd.listView1.Items[0].Text);
                wnd.SendKey(Keys.Up);
                Assert.Equal("Image 1 of 3", status.Text);
                wnd.SendKey(Keys.Up);
                Assert.Equal("Image 2 of 3", status.Text);
            }
        }
    }
}
