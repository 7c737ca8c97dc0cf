/*
 * Keeps a list of StartGadget objects and converts it to and from XML. Each gadget becomes one
 * StartGadget element, and each of its properties becomes an attribute. ToXml writes the password
 * only when credentials are requested, and then through Encrypter. FromXml clears the list and
 * rebuilds it, filling defaults for attributes an older file lacks. Both catch every exception and
 * show its message in a MessageBox rather than throwing, so a failed load can leave a partly
 * filled list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace StartPlusPlus
{
    /// <summary>
    /// A collection of Start Gadgets, one for each defined shortcut
    /// </summary>
    public class StartGadgetCollection : List<StartGadget>
    {
        /// <summary>
        /// Query this collection to see if it contains a start gadget whose shortcut
        /// property matches a provided query.
        /// </summary>
        public StartGadget HasShortcut(string name)
        {
            // A linear scan in list order, so if two gadgets share a shortcut, the earlier one
            // wins. Returns null when none match.
            foreach (StartGadget shortcut in this)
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
        /// <param name="xw"></param>
        public void ToXml(System.Xml.XmlTextWriter xw, bool saveCredentials)
        {
            try
            {
                xw.WriteStartElement("StartGadgetCollection");

                foreach (StartGadget sgad in this)
                {
                    xw.WriteStartElement("StartGadget");

                    xw.WriteAttributeString("Shortcut", sgad.Shortcut);
                    xw.WriteAttributeString("Name", sgad.Name);
                    xw.WriteAttributeString("OnActivate", sgad.OnActivate);
                    xw.WriteAttributeString("OnQueryChanged", sgad.OnQueryChanged);
                    xw.WriteAttributeString("OnSubmit", sgad.OnSubmit);
                    xw.WriteAttributeString("OnArrowUp", sgad.OnArrowUp);
                    xw.WriteAttributeString("OnArrowDown", sgad.OnArrowDown);
                    xw.WriteAttributeString("OnAfterSubmit", sgad.OnAfterSubmit);
                    xw.WriteAttributeString("SubmitNewWindow",sgad.SubmitNewWindow.ToString());
                    // Under a culture that uses a comma as the decimal separator, 1.5 prints as
                    // "1,5". The replace gives "1.5", which FromXml then parses with the invariant
                    // culture.
                    xw.WriteAttributeString("ZoomFactor", sgad.ZoomFactor.ToString().Replace(',', '.'));
                    xw.WriteAttributeString("HorizontalOffset", sgad.HorizontalOffset.ToString());
                    xw.WriteAttributeString("VerticalOffset", sgad.VerticalOffset.ToString());

                    // With saveCredentials false, neither UserName nor Password is written, so
                    // FromXml later restores both as "".
                    if (saveCredentials)
                    {
                        xw.WriteAttributeString("UserName", sgad.UserName);
                        // The encryption arguments are fixed literals shared with the Decrypt call
                        // in FromXml. A password written here reads back only while both calls use
                        // the same values.
                        xw.WriteAttributeString("Password", Encrypter.Encrypt(sgad.Password, "PASSPHRASE_PLACEHOLDER", "SALT_PLACEHOLDER", "SHA1", 1,
                            "INIT_VECTOR_16CH", 256));
                    }
                    xw.WriteAttributeString("OnSubmitPostData", sgad.OnSubmitPostData);
                    xw.WriteAttributeString("OnActivatePostData", sgad.OnActivatePostData);

                    xw.WriteEndElement();


                }
                xw.WriteEndElement();
            }
            catch (Exception ex)
            {
                // The caller gets no exception, and the writer may be left inside an unclosed
                // StartGadget or StartGadgetCollection element.
                MessageBox.Show(ex.Message);
           }
            
        }

        /// <summary>
        /// Reconstitute the shortcut collection from an XML fragment on disk.
        /// </summary>
        /// <param name="xr"></param>
        public void FromXml(System.Xml.XmlTextReader xr)
        {

            try
            {
                // Clearing first makes a load replace the contents instead of appending to them.
                this.Clear();
                // ReadToFollowing searches to the end of the reader, not just to the end of the
                // current collection element. This is why Startlet hands this method a reader over
                // the collection element alone.
                while (xr.ReadToFollowing("StartGadget"))
                {
                    StartGadget sgad = new StartGadget();
                    // GetAttribute returns null for a missing attribute. These first seven
                    // properties take that null as it is, while the ones below substitute
                    // defaults.
                    sgad.Shortcut = xr.GetAttribute("Shortcut");
                    sgad.Name = xr.GetAttribute("Name");
                    sgad.OnActivate = xr.GetAttribute("OnActivate");
                    sgad.OnQueryChanged = xr.GetAttribute("OnQueryChanged");
                    sgad.OnSubmit = xr.GetAttribute("OnSubmit");
                    sgad.OnArrowUp = xr.GetAttribute("OnArrowUp");
                    sgad.OnArrowDown = xr.GetAttribute("OnArrowDown");

                    // ugly but backward-compatible - not all don't have OnAfterSubmit so we need to tolerate it
                    string onAfterSubmit = xr.GetAttribute("OnAfterSubmit");
                    sgad.OnAfterSubmit = (onAfterSubmit == null ? "" : onAfterSubmit);

                    // handle new properties with exceptions
                    string submitNewWindowString = xr.GetAttribute("SubmitNewWindow");
                    sgad.SubmitNewWindow = (submitNewWindowString != null && (submitNewWindowString.Equals("true",StringComparison.CurrentCultureIgnoreCase)));

                    string zoomFactor = xr.GetAttribute("ZoomFactor");
                    // Replacing a comma also accepts values written with a comma separator. For
                    // example, "1,25" becomes "1.25" and parses to 1.25 under the invariant
                    // culture.
                    sgad.ZoomFactor = (zoomFactor == null ? 1.0 : double.Parse(zoomFactor.Replace(',', '.'), System.Globalization.NumberStyles.Float,
                        System.Globalization.CultureInfo.InvariantCulture.NumberFormat));

                    string horizScroll = xr.GetAttribute("HorizontalOffset");
                    // int.Parse uses the current culture. An unparsable value throws into the
                    // outer catch, which ends the load with the gadgets added so far.
                    sgad.HorizontalOffset = (horizScroll == null ? 0 : int.Parse(horizScroll));

                    string vertScroll = xr.GetAttribute("VerticalOffset");
                    sgad.VerticalOffset = (vertScroll == null ? 0 : int.Parse(vertScroll));

                    string userName = xr.GetAttribute("UserName");
                    sgad.UserName = (userName == null ? "" : userName);

                    string password = xr.GetAttribute("Password");
                    // This inner catch limits a failed decryption to an empty password for this
                    // gadget. Without it, the outer catch would stop the whole load.
                    try
                    {
                        sgad.Password = (password == null ? "" : Encrypter.Decrypt(password, "PASSPHRASE_PLACEHOLDER", "SALT_PLACEHOLDER", "SHA1", 1,
                            "INIT_VECTOR_16CH", 256));
                    }
                    catch (Exception)
                    {
                        sgad.Password = "";
                    }

                    // backwarn compatibility
                    string postData = xr.GetAttribute("OnSubmitPostData");
                    sgad.OnSubmitPostData = (postData == null ? "" : postData);

                    postData = xr.GetAttribute("OnActivatePostData");
                    sgad.OnActivatePostData = (postData == null ? "" : postData);

                    // Added only after every attribute has been read, so a gadget that throws part
                    // way is never in the list.
                    this.Add(sgad);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Read a shortcut collection from an XML colleciton on disk.
        /// </summary>
        /// <param name="path">Path to XML file on disk, a regular collection file.</param>
        public void FromXml(string path)
        {
            // The reader is closed after FromXml returns normally. That method swallows its own
            // exceptions, so an exception thrown while it reads does not skip the Close.
            System.Xml.XmlTextReader xr = new System.Xml.XmlTextReader(path);
            // With no resolver, external resources referenced from the file, such as a DTD, are
            // not fetched.
            xr.XmlResolver = null;
            this.FromXml(xr);
            xr.Close();
        }

    }
}
