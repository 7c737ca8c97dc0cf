namespace StartPlusPlus
{
    /// <summary>
    /// A simple command: the program that an alias starts, with the typed words filled into its
    /// command line.
    /// </summary>
    public class StartShortcut
    {
        public string Shortcut = "";
        public string Command = "";
        public string Arguments = "";
        /// <summary>
        /// "true" or "false".
        /// </summary>
        public string RunElevated = "false";
    }
}
