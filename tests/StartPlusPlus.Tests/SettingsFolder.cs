using System;
using System.IO;

namespace StartPlusPlus.Tests
{
    /// <summary>
    /// A temporary home folder, searched by the desktop searches, that holds the settings folder
    /// Utils.SettingsDirectory points into while it lives.
    /// </summary>
    internal sealed class SettingsFolder : IDisposable
    {
        public readonly string Home = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string oldHome = Environment.GetEnvironmentVariable("HOME");

        public SettingsFolder()
        {
            Directory.CreateDirectory(Path.Combine(Home, "Start++"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Home);
            Environment.SetEnvironmentVariable("HOME", Home);
        }

        /// <summary>
        /// Writes an empty file into the home folder, last written the given number of days ago,
        /// and returns its path.
        /// </summary>
        public string AddFile(string name, int daysOld)
        {
            string path = Path.Combine(Home, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "");
            File.SetLastWriteTime(path, DateTime.Now.AddDays(-daysOld));
            return path;
        }

        /// <summary>
        /// Writes a settings file; fileName is one of Utils' file names.
        /// </summary>
        public void Write(string fileName, string xml)
        {
            File.WriteAllText(Utils.SettingsDirectory + fileName, xml);
        }

        /// <summary>
        /// Writes the simple commands file with one command that writes the given shell words, with
        /// their placeholders filled, to the returned file.
        /// </summary>
        public string WriteCommand(string shortcut, string words)
        {
            string output = Path.Combine(Home, shortcut + ".txt");
            Write(Utils.SimpleCommandsFileName, "<StartShortcutCollection><StartShortcut Shortcut=\"" + shortcut +
                "\" Command=\"/bin/sh\" Arguments=\"-c &quot;echo " + words + " &gt; " + output +
                "&quot;\" RunElevated=\"false\" /></StartShortcutCollection>");
            return output;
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
            Environment.SetEnvironmentVariable("HOME", oldHome);
            Directory.Delete(Home, true);
        }
    }
}
