/*
 * Checks that saving a gadget collection with ToXml(writer, true) keeps the password out of the
 * file text, while FromXml still restores it unchanged. The test builds one gadget and writes it
 * through an XmlTextWriter to a temporary file. It then reads the raw text and loads a fresh
 * collection from the same path.
 */
using System.IO;
using System.Text;
using System.Xml;
using StartPlusPlus;
using Xunit;

namespace StartPlusPlus.Tests
{
    public class GadgetCredentialsTests
    {
        [Fact]
        public void SavedCredentialsComeBackWithNoPlainPasswordInTheFile()
        {
            StartGadgetCollection gadgets = new StartGadgetCollection();
            StartGadget gadget = new StartGadget();
            gadget.Name = "Mail";
            gadget.Shortcut = "mail";
            gadget.UserName = "ann";
            gadget.Password = "s3cret pass";
            gadgets.Add(gadget);

            string path = Path.GetTempFileName();
            try
            {
                XmlTextWriter xw = new XmlTextWriter(path, Encoding.UTF8);
                gadgets.ToXml(xw, true);
                // The writer must be closed before the file is read, or its buffered output may
                // not yet be on disk.
                xw.Close();
                Assert.DoesNotContain("s3cret", File.ReadAllText(path));

                StartGadgetCollection loaded = new StartGadgetCollection();
                loaded.FromXml(path);

                Assert.Single(loaded);
                Assert.Equal("ann", loaded[0].UserName);
                Assert.Equal("s3cret pass", loaded[0].Password);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
