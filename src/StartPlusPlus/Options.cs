/*
 * Holds three startup flags and writes them to, or reads them from, an XML file as attributes of
 * one Options element, so a file written by ToXml can be read back by FromXml.
 */
namespace StartPlusPlus
{
	using System;

	using System.Xml;

	public class Options
	{
		public bool RunInBackground = true;
		public bool EnableStartMenuStartlets = true;
		public bool EnableCommandLineStartlets = true;

		public Options()
		{
		}

		/// <summary>
		/// Creates or overwrites the file at path, writing each flag as "True" or "False" so that
		/// bool.Parse accepts it on reload.
		/// </summary>
		public void ToXml(string path)
		{
			XmlTextWriter xmlWriter = new XmlTextWriter(path,  System.Text.Encoding.UTF8);
			xmlWriter.Formatting = Formatting.Indented;
			xmlWriter.WriteStartElement("Options");

			xmlWriter.WriteAttributeString("RunInBackground", this.RunInBackground.ToString());
			xmlWriter.WriteAttributeString("EnableStartMenuStartlets", this.EnableStartMenuStartlets.ToString());
			xmlWriter.WriteAttributeString("EnableCommandLineStartlets", this.EnableCommandLineStartlets.ToString());

			xmlWriter.WriteEndElement();
			xmlWriter.Flush();
			xmlWriter.Close();
		}

		public void FromXml(string path)
		{
			XmlTextReader xmlReader = new XmlTextReader(path);
			// DTDs are rejected and no external resources are resolved while reading.
			xmlReader.DtdProcessing = DtdProcessing.Prohibit;
			xmlReader.XmlResolver = null;
			try
			{
				xmlReader.ReadToFollowing("Options");

				// A missing Options element or attribute makes GetAttribute return null and
				// bool.Parse throw, so later fields keep their current values while earlier ones
				// keep what was already parsed.
				this.RunInBackground = bool.Parse(xmlReader.GetAttribute("RunInBackground"));
				this.EnableStartMenuStartlets = bool.Parse(xmlReader.GetAttribute("EnableStartMenuStartlets"));
				this.EnableCommandLineStartlets = bool.Parse(xmlReader.GetAttribute("EnableCommandLineStartlets"));				
			
				xmlReader.Close();
			}
			catch(Exception)
			{
				xmlReader.Close();
				// just use the defaults
				return;
			}
		}
	}
}
