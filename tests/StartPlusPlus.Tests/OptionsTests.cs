/*
 * Round-trips Options through a file: ToXml writes it, and FromXml on a new instance reads it
 * back. The second test writes the file by hand and leaves out EnableStartMenuStartlets, the
 * middle attribute.
 */
using System.IO;
using StartPlusPlus;
using Xunit;

namespace StartPlusPlus.Tests
{
    public class OptionsTests
    {
        [Fact]
        public void ChangedOptionsComeBack()
        {
            Options options = new Options();
            options.RunInBackground = false;
            options.EnableCommandLineStartlets = false;
            string path = Path.GetTempFileName();
            try
            {
                options.ToXml(path);
                Options loaded = new Options();
                loaded.FromXml(path);

                Assert.False(loaded.RunInBackground);
                // EnableStartMenuStartlets was left untouched, so it must come back true.
                Assert.True(loaded.EnableStartMenuStartlets);
                Assert.False(loaded.EnableCommandLineStartlets);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void MissingAttributeKeepsTheDefaultsFromItOn()
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "<Options RunInBackground=\"False\" EnableCommandLineStartlets=\"False\" />");
                Options loaded = new Options();
                loaded.FromXml(path);

                Assert.False(loaded.RunInBackground);
                Assert.True(loaded.EnableStartMenuStartlets);
                // The file says False, yet the option stays true: after a missing attribute, the
                // ones read later keep their defaults too.
                Assert.True(loaded.EnableCommandLineStartlets);
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
