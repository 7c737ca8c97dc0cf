/*
 * Saves a Startlet holding one simple command, one search action and one gadget with ToXml. It
 * loads the file into a new Startlet with FromXml, then checks the author, the description and one
 * field of each kind. Assert.Single checks that each list holds exactly one item and returns that
 * item for the field check.
 */
using System.IO;
using StartPlusPlus;
using Xunit;

namespace StartPlusPlus.Tests
{
    public class StartletTests
    {
        [Fact]
        public void StartletWithEveryKindComesBackWhole()
        {
            Startlet startlet = new Startlet();
            startlet.Author = "Ann";
            startlet.Description = "Everyday aliases";
            StartShortcut command = new StartShortcut();
            command.Shortcut = "n";
            command.Command = "notepad.exe";
            command.Arguments = "%*";
            startlet.SimpleCommands.Add(command);
            SearchAction action = new SearchAction();
            action.Shortcut = "music";
            action.Query = "kind:music %*";
            action.Type = "Play Media";
            startlet.SearchActions.Add(action);
            StartGadget gadget = new StartGadget();
            gadget.Shortcut = "w";
            gadget.Name = "Wiki";
            gadget.OnSubmit = "http://localhost/?q=%*";
            startlet.StartGadgets.Add(gadget);

            // GetTempFileName creates an empty file, which ToXml overwrites. The finally block
            // deletes it even when an assertion fails.
            string path = Path.GetTempFileName();
            try
            {
                startlet.ToXml(path);
                Startlet loaded = new Startlet();
                loaded.FromXml(path);

                Assert.Equal("Ann", loaded.Author);
                Assert.Equal("Everyday aliases", loaded.Description);
                Assert.Equal("notepad.exe", Assert.Single(loaded.SimpleCommands).Command);
                Assert.Equal("kind:music %*", Assert.Single(loaded.SearchActions).Query);
                Assert.Equal("Wiki", Assert.Single(loaded.StartGadgets).Name);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
