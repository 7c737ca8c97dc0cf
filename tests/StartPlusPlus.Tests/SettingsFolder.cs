using System;
using System.IO;

namespace StartPlusPlus.Tests
{
    /// <summary>
    /// A temporary settings folder that Utils.SettingsDirectory points into while it lives.
    /// </summary>
    internal sealed class SettingsFolder : IDisposable
    {
        public readonly string Home = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public SettingsFolder()
        {
            Directory.CreateDirectory(Path.Combine(Home, "Start++"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Home);
        }

        /// <summary>
        /// Writes a settings file; fileName is one of Utils' file names.
        /// </summary>
        public void Write(string fileName, string xml)
        {
            File.WriteAllText(Utils.SettingsDirectory + fileName, xml);
        }

        /// <summary>
        /// A simple command that writes the given shell words, with their placeholders filled,
        /// to the returned file.
        /// </summary>
        public string CommandWriting(string shortcut, string words, out string output)
        {
            output = Path.Combine(Home, shortcut + ".txt");
            return "<StartShortcut Shortcut=\"" + shortcut + "\" Command=\"/bin/sh\" Arguments=\"-c &quot;echo " +
                words + " &gt; " + output + "&quot;\" RunElevated=\"false\" />";
        }

        /// <summary>
        /// The text of a file that a started command writes, once it is there.
        /// </summary>
        public static string WaitForOutput(string output)
        {
            DateTime until = DateTime.Now.AddSeconds(10);
            while (!File.Exists(output) && DateTime.Now < until)
                System.Threading.Thread.Sleep(20);
            System.Threading.Thread.Sleep(200);
            return File.ReadAllText(output).Trim();
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            Directory.Delete(Home, true);
        }
    }
}
