/*
 * Turns an alias and its arguments into a launched program or a search. DoAlias tries the simple
 * commands file first and then the search actions file, both under SettingsDirectory, and each
 * file is read again on every call. Both runners read only args[1] onward, since slot 0 holds the
 * program path in the process command line and an empty string in BuildArgArray's output. With no
 * arguments given, the alias comes from the startup title: if it names an existing file, that
 * file's name without its extension is used.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using StartPlusPlus;

namespace StartPlus
{
    internal class Utils
    {
        /// <summary>
        /// Mirrors the Win32 STARTUPINFOW layout field for field, because GetStartupInfoW writes
        /// into it by position; only lpTitle is read.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct STARTUPINFO
        {
            private Int32 cb;
            private IntPtr lpReserved;
            private IntPtr lpDesktop;
            public IntPtr lpTitle;
            private Int32 dwX;
            private Int32 dwY;
            private Int32 dwXSize;
            private Int32 dwYSize;
            private Int32 dwXCountChars;
            private Int32 dwYCountChars;
            private Int32 dwFillAttribute;
            private Int32 dwFlags;
            private Int16 wShowWindow;
            private Int16 cbReserved2;
            private IntPtr lpReserved2;
            private IntPtr hStdInput;
            private IntPtr hStdOutput;
            private IntPtr hStdError;
        }

        [DllImport("kernel32.dll", EntryPoint = "GetStartupInfoW")]
        public static extern void GetStartupInfo(out STARTUPINFO lpStartupInfo);

        /// <summary>
        /// %LOCALAPPDATA%/Start++
        /// </summary>
        public static String SettingsDirectory
        {
            get
            {
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData) + "\\Start++";
            }
        }
        /// <summary>
        /// The leading backslash lets this be appended straight to SettingsDirectory, as DoAlias
        /// and both runners do.
        /// </summary>
        public static String SimpleCommandsFileName = "\\SimpleCommands.xml";
        public static String SearchActionsFileName = "\\SearchActions.xml";

        public static String LinksDirectory
        {
            get
            {
                return Utils.SettingsDirectory + "\\LNKs";
            }
        }

        public static String CmdsDirectory
        {
            get
            {
                return Utils.SettingsDirectory + "\\CMDs";
            }
        }


        /// <summary>
        /// Returns true once an entry's Shortcut equals alias (case-sensitive), even if the launch
        /// then fails, and false when no entry matches.
        /// </summary>
        public static Boolean RunSimpleCommand(String alias, String[] args, IntPtr hwnd)
        {
            String arguments = "";
            String urlArguments = "";
            int index;

            for (index = 1; index < args.Length; index++)
            {
                arguments += args[index] + " ";
            }

            // Builds the '+'-joined, URL-encoded form used for %+. For example, args {"", "a b",
            // "c"} gives "%22a+b%22+c", while the plain form built above is "a b c".
            for (index = 1; index < args.Length; index++)
            {
                if (args[index].Contains(" "))
                {
                    String newString = "\"" + args[index] + "\"";
                    urlArguments += System.Web.HttpUtility.UrlEncode(newString) + "+";
                }
                else
                {
                    urlArguments += System.Web.HttpUtility.UrlEncode(args[index]) + "+";
                }
            }

            arguments = arguments.Trim();
            // Removes the '+' left after the last argument.
            urlArguments = urlArguments.Trim(' ', '+');
            StartShortcutCollection Commands = new StartShortcutCollection();
            Commands.FromXml(Utils.SettingsDirectory + Utils.SimpleCommandsFileName);
            foreach (StartShortcut com in Commands)
            {
                // The first matching entry is the only one run.
                if (com.Shortcut == alias)
                {
                    // %* is filled before the numbered placeholders, so the numbered loop below
                    // also rewrites any %n text the arguments bring in.
                    String command = com.Command.Replace("%*", arguments);
                    String commandArguments = com.Arguments.Replace("%*", arguments);


                    // Counting down replaces %10 before %1 can take its first two characters.
                    for (index = args.Length - 1; index >= 1; index--)
                    {

                        if (command.Contains("%" + index.ToString()))
                        {
                            command = command.Replace("%" + index.ToString(), args[index]);
                        }

                        if (command.Contains("%>" + index.ToString()))
                        {
                            // %>n takes the arguments after n, so with args {"", "a", "b", "c"},
                            // %>1 becomes "b c". For the last index the count is zero and the
                            // result is an empty string. Placeholders numbered past the last
                            // argument stay as written.
                            String rest = String.Join(" ", args, index + 1, args.Length - (index + 1));
                            command = command.Replace("%>" + index.ToString(), rest);
                        }

                        if (commandArguments.Contains("%" + index.ToString()))
                        {
                            commandArguments = commandArguments.Replace("%" + index.ToString(), args[index]);
                        }

                        if (commandArguments.Contains("%>" + index.ToString()))
                        {
                            String rest = String.Join(" ", args, index + 1, args.Length - (index + 1));
                            commandArguments = commandArguments.Replace("%>" + index.ToString(), rest);
                        }

                    }

                    // %+ is filled last, after the numbered placeholders.
                    command = command.Replace("%+", urlArguments);
                    commandArguments = commandArguments.Replace("%+", urlArguments);

                    try
                    {
                        // RunElevated is a string, matched against "true" ignoring case. The
                        // "runas" verb requires UseShellExecute.
                        if (com.RunElevated.Equals("true", StringComparison.CurrentCultureIgnoreCase))
                        {
                            System.Diagnostics.ProcessStartInfo processInfo = new System.Diagnostics.ProcessStartInfo(command);
                            // An error dialog is shown only when the caller supplies a window
                            // handle, which DoAlias() with no arguments never does.
                            if (hwnd != IntPtr.Zero)
                            {
                                processInfo.ErrorDialog = true;
                                processInfo.ErrorDialogParentHandle = hwnd;
                            }
                            processInfo.Arguments = commandArguments;
                            processInfo.Verb = "runas";
                            processInfo.UseShellExecute = true;
                            System.Diagnostics.Process.Start(processInfo);
                        }
                        else
                        {
                            System.Diagnostics.Process.Start(command, commandArguments);
                        }
                    }
                    catch (Exception e)
                    {
                        // Messages containing "canceled", as from a declined elevation prompt, are
                        // not shown.
                        if (!e.Message.Contains("canceled"))
                        {
                            MessageBox.Show(e.Message);
                        }

                    }
                    // A matched alias counts as handled, so DoAlias does not go on to the search
                    // actions.
                    return true;
                }
            }
            return false;

        }

        public static bool DoAlias(String alias, String[] args, IntPtr hwnd)
        {
            // The && short-circuits, so a missing file is never loaded, and search actions are
            // tried only when no simple command matched.
            if (System.IO.File.Exists(Utils.SettingsDirectory + SimpleCommandsFileName) && RunSimpleCommand(alias, args, hwnd))
                return true;
            if (System.IO.File.Exists(Utils.SettingsDirectory + SearchActionsFileName) && RunSearchAction(alias, args))
                return true;
            return false;
        }

        public static bool DoAlias()
        {
            String alias = GetStartupShortcutName();
            // GetCommandLineArgs puts the program path in slot 0, which the runners skip.
            return DoAlias(alias, System.Environment.GetCommandLineArgs(), IntPtr.Zero);
        }

        /// <summary>
        /// Arguments that contain spaces are wrapped in quotes inside the caller's own array. %*,
        /// %OR% and %n all then use the quoted form.
        /// </summary>
        public static Boolean RunSearchAction(String alias, String[] args)
        {
            String arguments = "";
            int index;
            for (index = 1; index < args.Length; index++)
            {
                if (args[index].Contains(" "))
                {
                    args[index] = "\"" + args[index] + "\"";
                }
                arguments += args[index] + " ";
            }



            arguments = arguments.Trim();
            SearchActionCollection collection = new SearchActionCollection();
            collection.FromXml(Utils.SettingsDirectory + Utils.SearchActionsFileName);
            foreach (SearchAction action in collection)
            {
                if (action.Shortcut == alias)
                {
                    String query = action.Query.Replace("%*", arguments);

                    // Joins the arguments with " OR ". For example, args {"", "a", "b c"} gives a
                    // OR "b c".
                    StringBuilder orBuilder = new StringBuilder();
                    for (index = 1; index < args.Length; index++)
                    {
                        if (orBuilder.Length > 0)
                            orBuilder.Append(" OR ");
                        orBuilder.Append(args[index]);
                    }


                    query = query.Replace("%OR%", orBuilder.ToString().Trim());



                    // Counting down replaces %10 before %1 can take its first two characters.
                    for (index = args.Length - 1; index >= 1; index--)
                    {

                        if (query.Contains("%" + index.ToString()))
                        {
                            query = query.Replace("%" + index.ToString(), args[index]);
                        }



                    }


                    try
                    {
                        // Execute receives both the filled query and the plain space-joined
                        // arguments.
                        action.Execute(query, arguments);

                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message);
                    }
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Splits a command string into tokens, with an empty slot 0 so the result fits the
        /// runners' args convention. Double quotes group text that contains spaces and are
        /// themselves dropped. For example, go "a b" c gives {"", "go", "a b", "c"}, and an empty
        /// input gives {""}.
        /// </summary>
        public static String[] BuildArgArray(String args)
        {
            List<String> list = new List<string>();
            list.Add("");
            bool inside = false;
            int start = 0;
            for (int index = 0; index < args.Length; index++)
            {
                // On the last character, an open quoted token drops that character, which is taken
                // as the closing quote. An unquoted token keeps it, even a one-character one; a
                // final space or lone opening quote is left to the branches below.
                if (index == args.Length - 1 && (inside ? index > start : args[index] != ' ' && (index > start || args[index] != '"')))
                {
                    if (inside)
                    {
                        list.Add(args.Substring(start, index - start));
                        break;
                    }
                    else
                    {
                        list.Add(args.Substring(start));
                        break;
                    }
                }
                else if (args[index] == '"')
                {
                    if (inside)
                    {

                        // An empty pair of quotes adds no token.
                        if (index > start)
                            list.Add(args.Substring(start, index - start));
                        inside = false;
                        start = index + 1;
                    }
                    else
                    {
                        start = index + 1;
                        inside = true;
                    }
                }
                else if (args[index] == ' ' && !inside)
                {
                    // Runs of spaces add no empty tokens, because start moves past each space.
                    if (index > start)
                        list.Add(args.Substring(start, index - start));
                    start = index + 1;
                }

            }


            return list.ToArray();
        }

        /// <summary>
        /// Returns "" when the title names no existing file or when any step throws.
        /// </summary>
        public static String GetStartupShortcutName()
        {
            try
            {
                STARTUPINFO si;
                GetStartupInfo(out si);
                // The Unicode form matches GetStartupInfoW. A null title pointer gives null, which
                // File.Exists reports as missing.
                String lpTitle = Marshal.PtrToStringAuto(si.lpTitle);
                if (System.IO.File.Exists(lpTitle))
                {
                    System.IO.FileInfo fileInfo = new System.IO.FileInfo(lpTitle);

                    // Cuts at the last dot, so "g.lnk" gives "g". A name with no dot makes Remove
                    // throw, and the catch returns "".
                    return fileInfo.Name.Remove(fileInfo.Name.LastIndexOf('.'));
                }
                else
                {
                    return "";
                }
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
