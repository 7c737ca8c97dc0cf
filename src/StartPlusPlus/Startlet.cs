/*
 * Groups three collections, of shortcuts, search actions and gadgets, with an author and a
 * description, and saves them to or loads them from a single XML file. The root Startlet element
 * carries the two text values as attributes and contains each collection's own element. On load,
 * each collection element is cut out into its own reader so the collection reads only its part.
 */
using System;
using System.Text;

namespace StartPlusPlus
{
    /// <summary>
    /// A Startlet is a collection of Start Arrival tricks.
    /// </summary>
    public class Startlet
    {
        public StartShortcutCollection SimpleCommands;
        public SearchActionCollection SearchActions;
        public StartGadgetCollection StartGadgets;

        public string Author = "";
        public string Description = "";

        public Startlet()
        {
            this.SimpleCommands = new StartShortcutCollection();
            this.SearchActions = new SearchActionCollection();
            this.StartGadgets = new StartGadgetCollection();
        }

        /// <summary>
        /// Gadgets are always saved with saveCredentials false, so a Startlet file never holds user
        /// names or passwords.
        /// </summary>
        public void ToXml(string path)
        {
            System.Xml.XmlTextWriter xw = new System.Xml.XmlTextWriter(path, System.Text.Encoding.UTF8);
            xw.Formatting = System.Xml.Formatting.Indented;

            // begin
            xw.WriteStartElement("Startlet");
            xw.WriteAttributeString("Author", this.Author);
            xw.WriteAttributeString("Description", this.Description);

            // Empty collections are left out entirely, and FromXml then leaves them untouched.
            if (this.SimpleCommands.Count > 0)
            {
                this.SimpleCommands.ToXml(xw);
            }

            if (this.SearchActions.Count > 0)
            {
                this.SearchActions.ToXml(xw);
            }

            if (this.StartGadgets.Count > 0)
            {
                this.StartGadgets.ToXml(xw,false);
            }

            // finish it
            xw.WriteEndElement();
            xw.Flush();
            xw.Close();

        }

        /// <summary>
        /// A reader over the element the reader stands on, which moves past it: a collection reads
        /// to the end of its reader, so given its own element only, the ones after it are still read.
        /// </summary>
        private static System.Xml.XmlTextReader OwnElement(System.Xml.XmlTextReader xr)
        {
            return new System.Xml.XmlTextReader(new System.IO.StringReader(xr.ReadOuterXml()));
        }

        public void FromXml(string path)
        {
            System.Xml.XmlTextReader xr = new System.Xml.XmlTextReader(path);
            xr.XmlResolver = null;
            try
            {
                xr.ReadToFollowing("Startlet");
                // If the Startlet element or these attributes are missing, Author and Description
                // become null.
                this.Author = xr.GetAttribute("Author");
                this.Description = xr.GetAttribute("Description");

                // OwnElement consumes the whole collection element and leaves the reader on the
                // next node. The three checks therefore run in turn on successive nodes, which
                // lets adjacent collection elements each be found.
                while (xr.Read())
                {
                    if (xr.Name == "StartShortcutCollection") { this.SimpleCommands.FromXml(OwnElement(xr)); }
                   if(xr.Name=="SearchActionCollection"){ this.SearchActions.FromXml(OwnElement(xr)); }
                    if(xr.Name=="StartGadgetCollection"){  this.StartGadgets.FromXml(OwnElement(xr)); }
                }

                xr.Close();
            }
            catch (Exception)
            {
                // The reader is closed before the exception is rethrown, so a failure still
                // releases the file and still reaches the caller.
                xr.Close();
                throw;
            }

        }

    }
}
