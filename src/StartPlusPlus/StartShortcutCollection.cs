using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace StartPlusPlus
{
    /// <summary>
    /// A collection of simple commands, one for each defined shortcut
    /// </summary>
    public class StartShortcutCollection : List<StartShortcut>
    {
        /// <summary>
        /// Query this collection to see if it contains a simple command whose shortcut
        /// matches a provided name.
        /// </summary>
        public StartShortcut HasShortcut(string name)
        {
            foreach (StartShortcut shortcut in this)
            {
                if (shortcut.Shortcut.Equals(name, StringComparison.CurrentCultureIgnoreCase))
                {
                    return shortcut;
                }
            }
            return null;
        }

        /// <summary>
        /// Serialize this collection out to an XML writer.  (Typically for saving to disk.)
        /// </summary>
        public void ToXml(System.Xml.XmlTextWriter xw)
        {
            try
            {
                xw.WriteStartElement("StartShortcutCollection");
                foreach (StartShortcut shortcut in this)
                {
                    xw.WriteStartElement("StartShortcut");
                    xw.WriteAttributeString("Shortcut", shortcut.Shortcut);
                    xw.WriteAttributeString("Command", shortcut.Command);
                    xw.WriteAttributeString("Arguments", shortcut.Arguments);
                    xw.WriteAttributeString("RunElevated", shortcut.RunElevated);
                    xw.WriteEndElement();
                }
                xw.WriteEndElement();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Reconstitute the collection from an XML fragment.
        /// </summary>
        public void FromXml(System.Xml.XmlTextReader xr)
        {
            try
            {
                this.Clear();
                while (xr.ReadToFollowing("StartShortcut"))
                {
                    StartShortcut shortcut = new StartShortcut();
                    shortcut.Shortcut = xr.GetAttribute("Shortcut");
                    shortcut.Command = xr.GetAttribute("Command");
                    string arguments = xr.GetAttribute("Arguments");
                    shortcut.Arguments = (arguments == null ? "" : arguments);
                    string runElevated = xr.GetAttribute("RunElevated");
                    shortcut.RunElevated = (runElevated == null ? "false" : runElevated);
                    this.Add(shortcut);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Read the collection from a simple commands file on disk.
        /// </summary>
        public void FromXml(string path)
        {
            System.Xml.XmlTextReader xr = new System.Xml.XmlTextReader(path);
            xr.XmlResolver = null;
            this.FromXml(xr);
            xr.Close();
        }
    }
}
