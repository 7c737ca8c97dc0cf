/*
 * Watches the Start menu's search box through a global low-level keyboard hook and, when the first
 * typed word matches a configured alias, shows a side pane next to the menu. The same aliases can
 * also run directly as commands. Aliases come from three XML files under the local application
 * data folder: simple commands, search actions and gadgets. Simple commands expand %*, %N, %>N and
 * %+ placeholders and start a process. Search actions turn the words into a query on the Windows
 * Search index, read through OLE DB, then play, open or script over the results.
 * DesktopQueryThread runs picture searches off the UI thread and posts the rows back, and
 * GadgetScriptObject exposes search and process start to COM callers.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.IO;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Web;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Xml;
using Microsoft.Win32;
using StartPlusPlus.Properties;
using SearchAPILib;
using ShellDll;


namespace StartPlusPlus
{
	/// <summary>
	/// Pairs a list of strings with one color.
	/// </summary>
	public class SyntaxList
	{
		public List<string> m_rgList = new List<string>();
		public Color m_color = new Color();
	}



/// <summary>
/// The program's main window. It is never shown: it watches the keys typed in the Start menu's
/// search box and shows the pane (StartWnd) for the alias typed there.
/// </summary>
public class MainForm : Form
{
	/// <summary>
	/// Win32 message numbers for key press and release, as they arrive in the hook's wParam.
	/// </summary>
	private const int WM_KEYDOWN = 0x0100;
	private const int WM_KEYUP = 0x0101;

	/// <summary>
	/// The Start menu's window, the parent of the pane's dialogs; zero while none is found.
	/// </summary>
	public static IntPtr paneHwnd = IntPtr.Zero;

	/// <summary>
	/// The Edit child of the Start menu window, from which the alias text is read; it stays zero if
	/// the menu window was not found at construction.
	/// </summary>
	private IntPtr searchBoxHwnd = IntPtr.Zero;
	private StartWnd startWnd;
	/// <summary>
	/// These three collections are loaded once, in the constructor, so UpdatePane does not see
	/// later edits to the files, whereas Utils.RunSimpleCommand and RunSearchAction re-read their
	/// file on every call.
	/// </summary>
	private StartShortcutCollection simpleCommands = new StartShortcutCollection();
	private SearchActionCollection searchActions = new SearchActionCollection();
	private StartGadgetCollection startGadgets = new StartGadgetCollection();
	/// <summary>
	/// Handle of the global keyboard hook, released in Dispose.
	/// </summary>
	private IntPtr hookHandleKeyboard = IntPtr.Zero;
	private ShellAPI.HookProc keyboardHookDelegate;

	/// <summary>
	/// Loads each settings file that exists, finds the Start menu window and its search box once,
	/// creates the pane's handle, then installs the hook. If the menu window does not exist at this
	/// moment, paneHwnd stays zero and the hook passes every key on untouched.
	/// </summary>
	public MainForm()
	{
		if (File.Exists(Utils.SettingsDirectory + Utils.SimpleCommandsFileName))
			simpleCommands.FromXml(Utils.SettingsDirectory + Utils.SimpleCommandsFileName);
		if (File.Exists(Utils.SettingsDirectory + Utils.SearchActionsFileName))
			searchActions.FromXml(Utils.SettingsDirectory + Utils.SearchActionsFileName);
		if (File.Exists(Utils.SettingsDirectory + Utils.StartGadgetsFileName))
			startGadgets.FromXml(Utils.SettingsDirectory + Utils.StartGadgetsFileName);

		paneHwnd = ShellAPI.FindWindow("DV2ControlHost", null);
		if (paneHwnd != IntPtr.Zero)
			searchBoxHwnd = ShellAPI.FindWindowEx(paneHwnd, IntPtr.Zero, "Edit", null);

		startWnd = new StartWnd();
		// Reading the handle creates it: the pane's search results come back through it, even
		// before the pane is first shown.
		startWnd.Handle.ToString();

		// Held in a field for the same reason as StartWnd's mouse hook delegate.
		keyboardHookDelegate = new ShellAPI.HookProc(this.KeyboardHookProc);
		// Thread id 0 makes the low-level hook global: it sees keys for every thread on the
		// desktop and runs on this thread's message loop.
		using (Process curProcess = Process.GetCurrentProcess())
		using (ProcessModule curModule = curProcess.MainModule)
		{
			hookHandleKeyboard = ShellAPI.SetWindowsHookEx(ShellAPI.HookType.WH_KEYBOARD_LL, keyboardHookDelegate, ShellAPI.GetModuleHandle(curModule.ModuleName), 0);
		}
	}

	/// <summary>
	/// While the Start menu is in front, Enter and the paging keys go to the visible pane and no
	/// further; any other key updates the pane once it has reached the search box.
	/// </summary>
	private int KeyboardHookProc(int nCode, IntPtr wParam, IntPtr lParam)
	{
		// A negative nCode must go straight to CallNextHookEx; otherwise keys are handled only
		// while the Start menu is the foreground window.
		if (nCode >= 0 && paneHwnd != IntPtr.Zero && ShellAPI.GetForegroundWindow() == paneHwnd)
		{
			ShellAPI.KBDLLHOOKSTRUCT keyInfo = (ShellAPI.KBDLLHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(ShellAPI.KBDLLHOOKSTRUCT));
			Keys key = (Keys)keyInfo.vkCode;
			// Both key-down and key-up of these keys are swallowed while the pane is visible, but
			// only key-down acts, so one press gives one action. While the pane is hidden they
			// fall through and the Start menu handles them as usual.
			if (key == Keys.Enter || key == Keys.Up || key == Keys.Down || key == Keys.PageUp || key == Keys.PageDown)
			{
				if (startWnd.Visible)
				{
					if (wParam == (IntPtr)WM_KEYDOWN)
					{
						if (key == Keys.Enter)
							startWnd.Execute();
						else
							startWnd.SendKey(key);
					}
					// A nonzero return keeps the key from the Start menu and from later hooks.
					return 1;
				}
			}
			// Under Mono, SendKeys (the Escapes of StartWnd.Execute) sends key-ups that name no key.
			else if (wParam == (IntPtr)WM_KEYUP && keyInfo.vkCode != 0)
			{
				UpdatePane();
			}
		}
		return ShellAPI.CallNextHookEx(hookHandleKeyboard, nCode, wParam, lParam);
	}

	/// <summary>
	/// Shows the pane for the alias that the search box's text starts with, or hides it.
	/// </summary>
	private void UpdatePane()
	{
		// Text longer than the buffer is cut to 1023 characters, enough for the first word.
		StringBuilder sb = new StringBuilder(1024);
		ShellAPI.GetWindowText(searchBoxHwnd, sb, sb.Capacity);
		string text = sb.ToString();
		// The alias is the text before the first space, e.g. "g cats dogs" gives "g"; empty text
		// gives "", which matches only an alias whose shortcut is empty.
		string alias = text.Split(' ')[0];

		// All four lookups run, but the chain below sets the precedence: gadget, then "pic", then
		// simple command, then search action. If "pic" were also a simple command's alias, the
		// picture pane would win.
		StartGadget gadget = startGadgets.HasShortcut(alias);
		StartShortcut shortcut = simpleCommands.HasShortcut(alias);
		SearchAction action = searchActions.HasShortcut(alias);
		bool picture = alias.Equals("pic", StringComparison.CurrentCultureIgnoreCase);
		if (gadget == null && !picture && shortcut == null && action == null)
		{
			startWnd.Hide();
			return;
		}

		// The pane is placed against the Start menu window's right edge, aligned with its top, at
		// its height, keeping the pane's own width.
		ShellAPI.RECT rect;
		ShellAPI.GetWindowRect(paneHwnd, out rect);
		startWnd.Invoke(new StartWnd.SetupWindowDelegate(startWnd.SetupWindow),
			new Size(startWnd.Width, rect.Bottom - rect.Top), new Point(rect.Right, rect.Top), this);
		if (gadget != null)
			startWnd.Invoke(new StartWnd.SetGadgetDelegate(startWnd.SetGadget), gadget, gadget.Shortcut, text);
		else if (picture)
			startWnd.Invoke(new StartWnd.SetShortcutDelegate(startWnd.SetShortcut), alias, alias, text);
		else if (shortcut != null)
			startWnd.Invoke(new StartWnd.SetShortcutDelegate(startWnd.SetShortcut), shortcut.Command, shortcut.Shortcut, text);
		else
			startWnd.Invoke(new StartWnd.SetShortcutDelegate(startWnd.SetShortcut), action.Query, action.Shortcut, text);

		// Show runs only on the hidden-to-visible change; later keystrokes just refill the pane.
		if (!startWnd.Visible)
		{
			startWnd.Show();
			// Showing the pane must not take the keyboard from the search box.
			ShellAPI.SetForegroundWindow(paneHwnd);
		}
	}

	/// <summary>
	/// The hook is removed on both the Dispose and the finalizer path; the pane, a managed object,
	/// is disposed only when disposing is true.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		ShellAPI.UnhookWindowsHookEx(hookHandleKeyboard);
		if (disposing)
			startWnd.Dispose();
		base.Dispose(disposing);
	}

	protected override void WndProc(ref Message m)
	{
		// A click in a gadget has ended: the search box takes the keyboard back.
		if (m.Msg == Program.wmStartMenuChanged)
			ShellAPI.SetForegroundWindow(paneHwnd);
		base.WndProc(ref m);
	}
}

/// <summary>
/// Static helpers: settings paths, running an alias as a simple command or search action,
/// placeholder substitution and argument splitting.
/// </summary>
internal class Utils
{
    /// <summary>
    /// Each name starts with a backslash so it can be appended straight to SettingsDirectory.
    /// </summary>
    public static string SimpleCommandsFileName = "\\SimpleCommands.xml";
    public static string SearchActionsFileName = "\\SearchActions.xml";
    public static string StartGadgetsFileName = "\\StartGadgets.xml";

    /// <summary>
    /// Managed mirror of the Win32 STARTUPINFOW layout; field order and sizes must match it for
    /// GetStartupInfo to fill it. Only lpTitle is public, since GetStartupShortcutName reads it.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct STARTUPINFO
    {
        int cb;
        IntPtr lpReserved;
        IntPtr lpDesktop;
        public IntPtr lpTitle;
        int dwX;
        int dwY;
        int dwXSize;
        int dwYSize;
        int dwXCountChars;
        int dwYCountChars;
        int dwFillAttribute;
        int dwFlags;
        short wShowWindow;
        short cbReserved2;
        IntPtr lpReserved2;
        IntPtr hStdInput;
        IntPtr hStdOutput;
        IntPtr hStdError;
    }


    [DllImport("kernel32.dll", EntryPoint = "GetStartupInfoW")]
    public static extern void GetStartupInfo(out STARTUPINFO lpStartupInfo);


    /// <summary>
    /// Computed on each read; it is not created here.
    /// </summary>
    public static string SettingsDirectory
    {
        get
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Start++";
        }
    }

    public static string LinksDirectory
    {
        get
        {
            return Utils.SettingsDirectory + "\\LNKs";
        }
    }

    public static string CmdsDirectory
    {
        get
        {
            return Utils.SettingsDirectory + "\\CMDs";
        }
    }

	/// <summary>
	/// Re-reads the simple commands file and runs the first entry whose Shortcut equals alias
	/// exactly, case included (unlike HasShortcut). Element 0 of args is skipped, so args[1] onward
	/// are the user's words. Returns true once an entry matches, even if starting it failed.
	/// </summary>
	public static bool RunSimpleCommand(string alias, string[] args, bool bViaHook, IntPtr hwnd)
	{
		string allArgs = "";
		string urlArgs = "";
		// allArgs is the words joined by single spaces.
		for (int i = 1; i < args.Length; i++) allArgs += args[i] + " ";
		// urlArgs URL-encodes each word, quoting one that holds a space first, and joins them with
		// '+'. For words "a b" and "c" this gives "%22a+b%22+c".
		for (int i = 1; i < args.Length; i++) 
		{
			if (args[i].Contains(" "))
			{
				string arg = '"' + args[i] + '"';
				urlArgs += HttpUtility.UrlEncode(arg) + '+';
			}
			else
			{
				urlArgs += HttpUtility.UrlEncode(args[i]) + '+';
			}
		}
		allArgs = allArgs.Trim();
		urlArgs = urlArgs.Trim(new char[] {' ', '+'});

		StartShortcutCollection shortcuts = new StartShortcutCollection();
		shortcuts.FromXml(Utils.SettingsDirectory + Utils.SimpleCommandsFileName);
		foreach (StartShortcut ss in shortcuts)
		{
			if (ss.Shortcut == alias)
			{
				// %* is replaced first, then %N and %>N for each N from the last word down, then
				// %+. Placeholders beyond the given words stay as typed: "%3" with two words
				// remains "%3".
				string command = ss.Command.Replace("%*", allArgs);
				string arguments = ss.Arguments.Replace("%*", allArgs);
				// Counting down replaces %10 before %1 can take its first two characters.
				for (int i = args.Length - 1; i >= 1; i--)
				{
					if (command.Contains('%' + i.ToString()))
					{
						command = command.Replace('%' + i.ToString(), args[i]);
					}
					if (command.Contains("%>" + i.ToString()))
					{
						// %>N takes every word after word N; for the last word the count is zero
						// and the result is empty. With words a, b, c, "%>1" becomes "b c".
						string subString = String.Join(" ", args, i + 1, args.Length - (i + 1));
						command = command.Replace("%>" + i.ToString(), subString);
					}
					if (arguments.Contains('%' + i.ToString()))
					{
						arguments = arguments.Replace('%' + i.ToString(), args[i]);
					}
					if (arguments.Contains("%>" + i.ToString()))
					{
						string subString = String.Join(" ", args, i + 1, args.Length - (i + 1));
						arguments = arguments.Replace("%>" + i.ToString(), subString);
					}
				}
				command = command.Replace("%+", urlArgs);
				arguments = arguments.Replace("%+", urlArgs);

				try
				{
					// RunElevated is compared to "true" ignoring case; elevated starts go through
					// the shell's "runas" verb with error dialogs parented to the Start menu
					// window.
					if (ss.RunElevated.Equals("true", StringComparison.CurrentCultureIgnoreCase))
					{
						ProcessStartInfo info = new ProcessStartInfo(command);
						info.Arguments = arguments;
						info.Verb = "runas";
						info.UseShellExecute = true;
						info.ErrorDialogParentHandle = MainForm.paneHwnd;
						info.ErrorDialog = true;
						Process.Start(info);
					}
					else
					{
						Process.Start(command, arguments);
					}
				}
				catch (Exception e)
				{
					// A start the user cancelled, such as a declined elevation prompt, stays
					// silent; other errors are shown.
					if (!e.Message.Contains("canceled"))
						MessageBox.Show(e.Message);
				}

				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// userText is the whole typed text; the first word (the alias) is dropped and the rest split
	/// by BuildArgArray, whose empty element 0 lines indexes up with %1. Without a space after a
	/// non-empty first word the URL is returned unchanged. Example: "w hello world" with "q=%*" and
	/// urlEncode true gives "q=hello+world".
	/// </summary>
	public static string FillUrl(string url, string userText, bool urlEncode)
	{
		int i = userText.IndexOf(' ');
		if (i > 0)
		{
			userText = userText.Substring(i + 1);
		}
		else
		{
			return url;
		}

		string[] args = Utils.BuildArgArray(userText);
		string allArgs = "";
		string urlArgs = "";
		for (int j = 1; j < args.Length; j++) allArgs += args[j] + " ";
		for (int j = 1; j < args.Length; j++)
		{
			if (args[j].Contains(" "))
			{
				string arg = '"' + args[j] + '"';
				urlArgs += HttpUtility.UrlEncode(arg) + '+';
			}
			else
			{
				urlArgs += HttpUtility.UrlEncode(args[j]) + '+';
			}
		}
		allArgs = allArgs.Trim();
		urlArgs = urlArgs.Trim(new char[] { ' ', '+' });

		// urlEncode governs %*, %N and %>N; %+ always gets the per-word encoded form.
		if (urlEncode)
		{
			url = url.Replace("%*", HttpUtility.UrlEncode(allArgs));
		}
		else
		{
			url = url.Replace("%*", allArgs);
		}
	
		// Counting down replaces %10 before %1 can take its first two characters.
		for (int j = args.Length - 1; j >= 1; j--)
		{
			if (url.Contains('%' + j.ToString()))
			{
				if (urlEncode)
				{
					url = url.Replace('%' + j.ToString(), HttpUtility.UrlEncode(args[j]));
				}
				else
				{
					url = url.Replace('%' + j.ToString(), args[j]);					
				}
			}
			if (url.Contains("%>" + j.ToString()))
			{
				string subString = String.Join(" ", args, j + 1, args.Length - (j + 1));
				if (urlEncode)
				{
					url = url.Replace("%>" + j.ToString(), HttpUtility.UrlEncode(subString));
				}
				else
				{
					url = url.Replace("%>" + j.ToString(), subString);
				}
			}
		}
		url = url.Replace("%+", urlArgs);


		return url;
	}
        



	/// <summary>
	/// Simple commands are tried before search actions, so an alias in both files runs only as a
	/// simple command. A file that does not exist is skipped rather than read.
	/// </summary>
	public static bool DoAlias(string alias, string[] args, bool bViaHook, IntPtr hwnd)
	{
		if (System.IO.File.Exists(Utils.SettingsDirectory + Utils.SimpleCommandsFileName))
			if (Utils.RunSimpleCommand(alias, args, bViaHook, hwnd))
				return true;

		if (System.IO.File.Exists(Utils.SettingsDirectory + Utils.SearchActionsFileName))
			if (Utils.RunSearchAction(alias, args))
				return true;
		return false;
	}

	/// <summary>
	/// The alias is the name of the shortcut this process was started from; the command line's
	/// element 0, the program path, lines up with the runners skipping element 0.
	/// </summary>
	public static bool DoAlias()
	{
		string alias = GetStartupShortcutName();
		return DoAlias(alias, Environment.GetCommandLineArgs(), false, IntPtr.Zero);
	}

	/// <summary>
	/// Words holding a space are quoted in place, so the caller's args array is changed. Matching
	/// is exact and case-sensitive; the first match runs and true is returned even if Execute
	/// failed.
	/// </summary>
	public static bool RunSearchAction(string alias, string[] args)
	{
		string allArgs = "";
		for (int i = 1; i < args.Length; i++)
		{
			if (args[i].Contains(" "))
				args[i] = '"' + args[i] + '"';
			allArgs += args[i] + " ";
		}
		allArgs = allArgs.Trim();

		SearchActionCollection actions = new SearchActionCollection();
		actions.FromXml(Utils.SettingsDirectory + Utils.SearchActionsFileName);
		foreach (SearchAction action in actions)
		{
			if (action.Shortcut == alias)
			{
				string query = action.Query.Replace("%*", allArgs);

				// %OR% joins the words with " OR ": words cat and dog give "cat OR dog", a quoted
				// phrase staying one term.
				StringBuilder allTerms = new StringBuilder();
				for (int i = 1; i < args.Length; i++)
				{
					if (allTerms.Length > 0) allTerms.Append(" OR ");
					allTerms.Append(args[i]);
				}
				query = query.Replace("%OR%", allTerms.ToString().Trim());

				// Counting down replaces %10 before %1 can take its first two characters.
				for (int i = args.Length - 1; i >= 1; i--)
				{
					if (query.Contains('%' + i.ToString()))
					{
						query = query.Replace('%' + i.ToString(), args[i]);
					}
				}
				try
				{
					action.Execute(query, allArgs);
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
	/// Splits on spaces outside double quotes and drops the quotes, always putting "" at index 0.
	/// Example: a "b c" d gives "", "a", "b c", "d". Empty input gives just "".
	/// </summary>
	public static string[] BuildArgArray(string args)
	{
		List<string> lArgs = new List<string>();
		lArgs.Add("");
		bool quoted = false;
		int i = 0;
		for (int j = 0; j<args.Length; j++)
		{
			// The last character is handled here, before the quote and space checks, unless it is a
			// space outside quotes. An open quoted run ends at it with that character dropped, and
			// an unquoted tail is taken whole from i.
			if (j == args.Length-1 && j >= i && (quoted || args[j] != ' '))
			{
				if (quoted)
				{
					lArgs.Add(args.Substring(i, j - i));
				}
				else
				{
					lArgs.Add(args.Substring(i));
				}
			}
			else if (args[j] == '"')
			{
				if (quoted)
				{
					if (j>i) lArgs.Add(args.Substring(i, j - i));
					quoted = false;
					i = j+1;
				}
				else
				{
					i = j+1;
					quoted = true;
				}
			}
			else if (args[j] == ' ' && !quoted)
			{
				if (j > i) lArgs.Add(args.Substring(i, j - i));
				i = j+1;
			}
		}
		return lArgs.ToArray();
	}

        /// <summary>
        /// When the process is started from a shortcut, lpTitle holds the shortcut file's path; its
        /// name without the last extension is returned, e.g. "g.lnk" gives "g". A null pointer
        /// gives a null string, which File.Exists rejects, so the result is "". A name without a
        /// dot makes Remove throw, which is also caught and gives "".
        /// </summary>
        public static string GetStartupShortcutName()
        {
            try
            {
                STARTUPINFO startupInfo;

                Utils.GetStartupInfo(out startupInfo);

                string startupInfoShortcutName = Marshal.PtrToStringAuto(startupInfo.lpTitle);

                if (System.IO.File.Exists(startupInfoShortcutName))
                {
                    FileInfo fi = new FileInfo(startupInfoShortcutName);
                    return fi.Name.Remove(fi.Name.LastIndexOf('.'));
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

public enum StartletType
{
	Normal,
	Picture,
	Gadget
}

/// <summary>
/// The query travels back with the table so the receiver can tell which search the rows answer.
/// </summary>
public delegate void QueryFinishedCallback(DataTable table, string query);

/// <summary>
/// Runs a desktop search for pictures on its own thread and hands the results, with a thumbnail
/// of each picture, to the callback on the thread of the window the callback belongs to.
/// </summary>
public class DesktopQueryThread
{
	private string query;
	private string sort;
	private QueryFinishedCallback callback;

	public DesktopQueryThread(string query, string sort, QueryFinishedCallback callback)
	{
		this.query = query;
		this.sort = sort;
		this.callback = callback;
	}

	/// <summary>
	/// Intended as a thread start: it queries the SystemIndex catalog for URL and display name
	/// using the given sort, adds a Thumbnail column, fills it for file: results, then posts to the
	/// callback. The callback must be an instance method of a Control, since its Target is cast to
	/// Control for BeginInvoke.
	/// </summary>
	public void ThreadProc()
	{
		DataTable table = new DataTable();
		try
		{
			CSearchManager oSearchManager = new CSearchManagerClass();
			CSearchCatalogManager oCatManager = oSearchManager.GetCatalog("SystemIndex");
			CSearchQueryHelper QueryHelper = oCatManager.GetQueryHelper();
			QueryHelper.QuerySelectColumns = "System.ItemUrl,System.ItemNameDisplay";
			QueryHelper.QuerySorting = sort;
			string sOleDbQuery = QueryHelper.GenerateSQLFromUserQuery(query);
			OleDbDataAdapter oAdapter = new OleDbDataAdapter(sOleDbQuery, QueryHelper.ConnectionString);
			oAdapter.Fill(table);
		}
		catch (Exception)
		{
			// A failed search shows as no results; the query runs again at the next keystroke.
			table = new DataTable();
			table.Columns.Add("System.ItemUrl", typeof(string));
			table.Columns.Add("System.ItemNameDisplay", typeof(string));
		}

		table.Columns.Add("Thumbnail", typeof(Bitmap));
		foreach (DataRow row in table.Rows)
		{
			string url = row["System.ItemUrl"].ToString();
			if (url.StartsWith("file:", StringComparison.CurrentCultureIgnoreCase))
			{
				try
				{
					// Substring(5) strips the "file:" scheme, leaving the path.
					row["Thumbnail"] = MakeThumbnail(url.Substring(5), 200);
				}
				catch (Exception)
				{
					// A file that is no readable picture gets no thumbnail.
				}
			}
		}

		((Control)callback.Target).BeginInvoke(callback, table, query);
	}

	/// <summary>
	/// Scales the picture to fit a square of the given size, keeping its proportions.
	/// </summary>
	private static Bitmap MakeThumbnail(string path, int size)
	{
		using (Image picture = Image.FromFile(path))
		{
			// Example: an 800x400 picture with size 200 gives scale 0.25, so 200x100 drawn at (0,
			// 50); the rest of the new 32-bit bitmap stays transparent. Math.Max keeps a very thin
			// picture at least one pixel wide or high.
			float scale = Math.Min((float)size / picture.Width, (float)size / picture.Height);
			int width = Math.Max(1, (int)(picture.Width * scale));
			int height = Math.Max(1, (int)(picture.Height * scale));
			Bitmap thumbnail = new Bitmap(size, size, PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(thumbnail))
			{
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				g.DrawImage(picture, (size - width) / 2, (size - height) / 2, width, height);
			}
			return thumbnail;
		}
	}
}

/// <summary>
/// One configured search alias. Type selects what Execute does with the results: "Play Media",
/// "Open Results" or "Script"; any other value does nothing.
/// </summary>
public class SearchAction
{

	public String Shortcut = "";
	public String Query = "";
	public string Type = "";
	/// <summary>
	/// Count of 0 or less sets no result limit; SortBy "Rank" sorts by search rank, any other value
	/// by item date, newest first.
	/// </summary>
	public int Count = 0;
	public string SortBy = "";
	public string Script = "";
	public string ScriptColumns = "";


	public void Execute(string query, string allArgs)
	{
		if (this.Type == "Play Media")
		{
			try
			{
				// One fixed playlist path, overwritten on each run.
				string tempPlaylist = Utils.SettingsDirectory + "\\playlist.m3u";
				List<string> urls = GetResultUrls(query);
				if (urls.Count == 0) return;

				FileStream fs = new FileStream(tempPlaylist, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
				TextWriter tw = new StreamWriter(fs);
				// M3U header, then one path per file: result; other results are left out.
				tw.WriteLine("#EXTM3U");

				foreach (string url in urls)
				{
					if (url.StartsWith("file:", StringComparison.CurrentCultureIgnoreCase))
					{
						string path = url.Substring(5);
						tw.WriteLine(path);
					}
				}
				tw.Flush();
				fs.Flush();
				tw.Close();
				fs.Close();

				
				Application.DoEvents();

				Process.Start("wmplayer.exe", "\"" + tempPlaylist + "\"");
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		else if (this.Type == "Open Results")
		{
			List<string> urls = GetResultUrls(query);
			if (urls.Count == 0) return;
			foreach (string url in urls)
			{
				if (url.StartsWith("file:", StringComparison.CurrentCultureIgnoreCase))
				{
					string path = url.Substring(5);
					try
					{
						Process.Start(path);
					}
					catch (Exception e)
					{
						MessageBox.Show(e.Message);
					}
				}

				if (url.StartsWith("mapi:", StringComparison.CurrentCultureIgnoreCase))
				{
					try
					{
						Process.Start(url + "/AT=0");
					}
					catch (Exception e)
					{
						MessageBox.Show(e.Message);
					}
				}

			}
		}

		else if (this.Type == "Script")
		{
			// Time of day gives each run its own script name, e.g. 14:05:09.123 gives
			// "14-05-09-00123".
			string timestamp =
				String.Format("{0:00}-{1:00}-{2:00}-{3:00000}",
				DateTime.Now.Hour, DateTime.Now.Minute,
				DateTime.Now.Second, DateTime.Now.Millisecond);
			string scriptFile = Utils.SettingsDirectory + "\\SearchActionScript" + timestamp + ".js";


			StringBuilder sb = new StringBuilder();
			DataTable dt = GetTable(query, ScriptColumns);
			// The script opens with ResultCount, StartPath, UserQuery and FullQuery as JScript
			// variables, backslashes and quotes escaped, then one array per column.
			sb.AppendLine("var ResultCount = " + dt.Rows.Count.ToString() + ";");
			sb.AppendLine("var StartPath = \"" + Utils.SettingsDirectory.Replace(@"\", @"\\") + "\";");
			sb.AppendLine("var UserQuery = \"" + allArgs.Replace(@"\", @"\\").Replace(@"""", @"\""") + "\";");
			sb.AppendLine("var FullQuery = \"" + query.Replace(@"\", @"\\").Replace(@"""", @"\""") + "\";");


			foreach (DataColumn col in dt.Columns)
			{
				// Column names are uppercased with dots made underscores, so System.ItemUrl
				// becomes SYSTEM_ITEMURL. Each row adds one string; a multi-valued cell becomes
				// its values joined by ", ".
				sb.Append("var " + col.ColumnName.Replace('.','_').ToUpper() + " = [ ");
				int i = 0;
				foreach (DataRow row in dt.Rows)
				{
					sb.Append("\"");
					if (row[col].GetType() == typeof(string[]))
					{
						string[] s = (string[])row[col];
						sb.Append(EscapeScriptString(s[0]));
						for (int j = 1; j < s.Length; j++)
						{
							sb.Append(", " + EscapeScriptString(s[j]));
						}

					}
					else
					{
						sb.Append(EscapeScriptString(row[col].ToString()));
					}
					sb.Append("\" ");
					if (++i < dt.Rows.Count)
					{
						sb.Append(", ");
					}
				}

				sb.Append(" ];\n");
			}


			// The user's script comes last so it can read every variable above.
			sb.Append(Script);

			StreamWriter sw = System.IO.File.CreateText(scriptFile);
			sw.Write(sb.ToString());
			sw.Flush();
			sw.Close();

			ProcessStartInfo info = new ProcessStartInfo();
			info.FileName = "wscript.exe";
			info.Arguments = "\"" + scriptFile + "\"";

			// Waits up to 60 seconds for the script to finish before deleting its file; a failed
			// delete is ignored.
			Process process = System.Diagnostics.Process.Start(info);

			process.WaitForInputIdle();
			process.WaitForExit(60000);

			try
			{
				System.IO.File.Delete(scriptFile);
			}
			catch (Exception ) { }
		}
	}

	/// <summary>
	/// Escapes a value for a JScript double-quoted literal; null gives "". Example: C:\a "b"
	/// becomes C:\\a \"b\".
	/// </summary>
	private static string EscapeScriptString(string value)
	{
		if (value == null) return "";
		return value.Replace(@"\", @"\\").Replace(@"""", @"\""").Replace("\r", @"\r").Replace("\n", @"\n");
	}

	/// <summary>
	/// Only System.ItemUrl is selected, so each row's first item is the URL. Search errors
	/// propagate to Execute's caller.
	/// </summary>
	private List<string> GetResultUrls(string query)
	{
		CSearchManager oSearchManager = new CSearchManagerClass();
		CSearchCatalogManager oCatManager = oSearchManager.GetCatalog("SystemIndex");
		CSearchQueryHelper QueryHelper = oCatManager.GetQueryHelper();
		if (Count > 0) QueryHelper.QueryMaxResults = Count;
		QueryHelper.QuerySelectColumns = "System.ItemUrl";
		QueryHelper.QuerySorting = (SortBy == "Rank") ? "System.Search.Rank DESC" : "System.ItemDate DESC";
        string sOleDbQuery = QueryHelper.GenerateSQLFromUserQuery(query);
        OleDbDataAdapter oAdapter = new OleDbDataAdapter(sOleDbQuery, QueryHelper.ConnectionString);
        DataTable oResult = new DataTable();
        oAdapter.Fill(oResult);

		List<string> urls = new List<string>();
		foreach (DataRow row in oResult.Rows)
		{
			urls.Add(row.ItemArray[0].ToString());
		}
		return urls;
	}

	/// <summary>
	/// Same query set-up as GetResultUrls, with the caller's column list and the whole table
	/// returned.
	/// </summary>
	private DataTable GetTable(string query, string columns)
	{
		CSearchManager oSearchManager = new CSearchManagerClass();
		CSearchCatalogManager oCatManager = oSearchManager.GetCatalog("SystemIndex");
		CSearchQueryHelper QueryHelper = oCatManager.GetQueryHelper();
		if (Count > 0) QueryHelper.QueryMaxResults = Count;
		QueryHelper.QuerySelectColumns = columns;
		QueryHelper.QuerySorting = (SortBy == "Rank") ? "System.Search.Rank DESC" : "System.ItemDate DESC";
		string sOleDbQuery = QueryHelper.GenerateSQLFromUserQuery(query);
		OleDbDataAdapter oAdapter = new OleDbDataAdapter(sOleDbQuery, QueryHelper.ConnectionString);
		DataTable oResult = new DataTable();
		oAdapter.Fill(oResult);
		return oResult;
	}

}


	
	/// <summary>
	/// HasShortcut matches ignoring case and returns the first hit or null.
	/// </summary>
	public class SearchActionCollection : List<SearchAction>
	{

		public SearchAction HasShortcut(string name)
		{
			foreach (SearchAction action in this)
			{
				if (action.Shortcut.Equals(name, StringComparison.CurrentCultureIgnoreCase))
					return action;
			}
			return null;
		}



		/// <summary>
		/// Writes one SearchActionCollection element holding a SearchAction element per action,
		/// every field as an attribute; the caller owns the writer and the document around it.
		/// </summary>
		public void ToXml(XmlTextWriter xw)
		{
			try
			{
				xw.WriteStartElement("SearchActionCollection");
				foreach (SearchAction action in this)
				{
					xw.WriteStartElement("SearchAction");
					xw.WriteAttributeString("Shortcut", action.Shortcut);
					xw.WriteAttributeString("Query", action.Query);
					xw.WriteAttributeString("Type", action.Type);
					xw.WriteAttributeString("Count", action.Count.ToString());
					xw.WriteAttributeString("SortBy", action.SortBy);
					xw.WriteAttributeString("Script", action.Script);
					xw.WriteAttributeString("ScriptColumns", action.ScriptColumns);

					xw.WriteEndElement();
				}
				xw.WriteEndElement();
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		/// Clears the list first, so an error midway leaves only the actions read before it and
		/// shows the message. Count must parse as an integer or loading stops there. Script and
		/// ScriptColumns default to "" when absent; other missing attributes stay null.
		/// </summary>
		public void FromXml(XmlTextReader xr)
		{
			try
			{
				this.Clear();
				while (xr.ReadToFollowing("SearchAction"))
				{
					SearchAction action = new SearchAction();
					action.Shortcut = xr.GetAttribute("Shortcut");
					action.Query = xr.GetAttribute("Query");
					action.Type = xr.GetAttribute("Type");
					action.Count = Int32.Parse(xr.GetAttribute("Count"));
					action.SortBy = xr.GetAttribute("SortBy");
					action.Script = xr.GetAttribute("Script");
					action.ScriptColumns = xr.GetAttribute("ScriptColumns");
					if (action.Script == null) action.Script = "";
					if (action.ScriptColumns == null) action.ScriptColumns = "";


					Add(action);
				}
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		public void FromXml(string path)
		{
			XmlTextReader xr = new XmlTextReader(path);
			FromXml(xr);
			xr.Close();
		}

	}
	/// <summary>
	/// COM-visible: SearchDesktop must run first, storing its rows in ResultsTable, which
	/// GetProperty then reads. Before any search GetProperty returns null; an out-of-range row
	/// index throws.
	/// </summary>
	[ComVisible(true)]
	public class GadgetScriptObject
	{
		public DataTable ResultsTable;

		public int SearchDesktop(string query, string columns, string sort, int max)
		{
			CSearchManager oSearchManager = new CSearchManagerClass();
			CSearchCatalogManager oCatManager = oSearchManager.GetCatalog("SystemIndex");
			CSearchQueryHelper QueryHelper = oCatManager.GetQueryHelper();
			if (max > 0) QueryHelper.QueryMaxResults = max;
			QueryHelper.QuerySelectColumns = columns;
			QueryHelper.QuerySorting = sort;
			string sOleDbQuery = QueryHelper.GenerateSQLFromUserQuery(query);
			OleDbDataAdapter oAdapter = new OleDbDataAdapter(sOleDbQuery, QueryHelper.ConnectionString);
			ResultsTable = new DataTable();
			oAdapter.Fill(ResultsTable);

			return ResultsTable.Rows.Count;
		}

		public object GetProperty(int rowIndex, string columnName)
		{
			if (ResultsTable != null)
				return ResultsTable.Rows[rowIndex][columnName];
			else
				return null;
		}

		public void ShellExecute(string command, string args)
		{
			Process.Start(command, args);
		}

	}
	
}
