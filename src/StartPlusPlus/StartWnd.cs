using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ShellDll;
using System.Runtime.Remoting.Contexts;

namespace StartPlusPlus
{
    public partial class StartWnd : Form
    {
        #region Private Data
        /// <summary>
        /// With this style, showing or clicking the window does not activate it, so focus stays
        /// with the window the user is typing in.
        /// </summary>
        private const int WS_EX_NOACTIVATE = 0x08000000;
        private const int WM_LBUTTONUP = 0x0202;

        private ImageList picsImageList = new ImageList();

        private string shortcutName = "";  // Locally named version of the selected shortcut
        private string userString = "";  // Command terms
        private string shortcutAlias = "";  // Actual alias of the alias
        private string currentQuery = "";  // Holds the current query to prevent race conditions where multiple queries happen, but we only need display of the last
        private DataTable dtResults = new DataTable();

        /// <summary>
        /// This handle is zero whenever no hook is installed, which is whenever the window is
        /// hidden.
        /// </summary>
        internal IntPtr hookHandleMouse = IntPtr.Zero;

        private StartletType sType;
        private StartGadget currentGadget;
        private string queuedUrl;
        private MainForm mainForm;
        private bool bQueryRunning;
        private bool bExecuteOnQueryReturn;
        private QueryFinishedCallback queryCallback;
        private Thread queryThread;
        private int ImageIndex;
        /// <summary>
        /// This is this window's own record of the page offset; it is not read back from the page,
        /// and it only moves through the scroll code here.
        /// </summary>
        private int vScroll;
        private ShellAPI.HookProc mouseHookDelegate;
        #endregion

        #region Initialization

        public StartWnd()
        {
            picsImageList.ColorDepth = ColorDepth.Depth32Bit;
            queryCallback = new QueryFinishedCallback(OnQueryCompleted);
            // The native hook keeps only a pointer to this delegate, so it is held in a field for
            // the form's lifetime; a delegate reached only from unmanaged code could be
            // garbage-collected while the hook is still installed.
            mouseHookDelegate = new ShellAPI.HookProc(this.MouseHookProc);
            this.ActiveControl = this.dummyBox;

            InitializeComponent();
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= WS_EX_NOACTIVATE;
                return cp;
            }
        }

        /// <summary>
        /// Sets up the initial shortcut window to be displayed.
        /// </summary>
        /// <param name="size">The desired size of the window.</param>
        /// <param name="location">The desired location of the window.</param>
        /// <param name="parent">The parent's form.</param>
        public void SetupWindow(Size size, Point location, MainForm parent)
        {
            mainForm = parent;

            Size = size;
            Location = location;

            TopMost = true;
            this.ActiveControl = this.dummyBox;
        }
        #endregion

        #region Keyboard Handling
        /// <summary>
        /// Processes mouse events when within the browser window to allow for scrolling when the control key is held, which mimics normal windows behavior.
        /// </summary>
        /// <param name="nCode">Unused.</param>
        /// <param name="wParam">Type of event.</param>
        /// <param name="lParam">Event Data.</param>
        /// <returns>Relays the event to the next event in the hook chain.</returns>
        private int MouseHookProc(int nCode, IntPtr wParam, IntPtr lParam)
        {
            ShellAPI.MSLLHOOKSTRUCT mouseInfo = (ShellAPI.MSLLHOOKSTRUCT)Marshal.PtrToStructure(lParam, typeof(ShellAPI.MSLLHOOKSTRUCT));

            // A negative code must be passed on untouched, so handling only happens for codes of
            // zero and above.
            if (nCode >= 0)
            {
                if (wParam == (IntPtr)ShellAPI.WM_MOUSEWHEEL)
                {
                    // The high word of mouseData is the signed wheel delta, so the short cast
                    // keeps its sign. For example, 0x00780000 gives 120 (forward) and 0xFF880000
                    // gives -120 (backward).
                    short wheelVal = (short)((mouseInfo.mouseData >> 16) & 0xffff);
                    // A low-level hook sees wheel events anywhere on the screen. The hit test
                    // limits scrolling to when the pointer is over the browser, after converting
                    // the screen point to client coordinates.
                    if (webBrowser1.Visible && !webBrowser1.IsBusy &&                                 // Only process valid events
                        webBrowser1.Document != null &&                                                 // Don't try to scroll a gadget that has already gone away
                        this.GetChildAtPoint(this.PointToClient(new Point(mouseInfo.pt.x, mouseInfo.pt.y))) == webBrowser1)
                    {
                        if (wheelVal > 0)
                        {
                            // Wheel went forward, scroll up
                            vScroll = vScroll > 30 ? vScroll - 30 : 0;
                            webBrowser1.Document.Window.ScrollTo(0, vScroll);
                        }
                        else
                        {
                            // Wheel went backward, scroll down
                            if ((vScroll + webBrowser1.Size.Height) < (webBrowser1.Document.Body.ScrollRectangle.Height))
                            {
                                // Scrolling down stops once the viewport bottom reaches the
                                // document height. The last step can pass it by up to 29 pixels.
                                vScroll += 30;
                                webBrowser1.Document.Window.ScrollTo(0, vScroll);
                            }
                        }
                    }
                }
                else if (this.GetChildAtPoint(this.PointToClient(new Point(mouseInfo.pt.x, mouseInfo.pt.y))) != webBrowser1)
                {
                    this.ActiveControl = this.dummyBox;
                }
                else
                {
                    if (wParam == (IntPtr)WM_LBUTTONUP)
                    {
                        // Posting rather than sending returns at once, so the hook callback does
                        // not wait on the main form.
                        ShellAPI.PostMessage(mainForm.Handle, StartPlusPlus.Program.wmStartMenuChanged, IntPtr.Zero, IntPtr.Zero);
                    }
                }
            }
            // Every event is always passed on, so the hook never consumes input meant for other
            // windows.
            return ShellAPI.CallNextHookEx(hookHandleMouse, nCode, wParam, lParam);
        }

        public void SendKey(Keys key)
        {
            if (key == Keys.Up)
            {
                // Only the down-now bit (0x8000) selects scrolling; the pressed-since-last-check
                // bit does not.
                if ((sType == StartletType.Gadget) && ((ShellAPI.GetAsyncKeyState(ShellAPI.VK_CONTROL) & 0x8000) != 0))
                {
                    // Control + up, scroll page up.
                    if (webBrowser1.Visible && !webBrowser1.IsBusy &&
                        webBrowser1.Document != null)
                    {
                        // Steps are 15 pixels for Ctrl+arrow, 30 for the wheel and 50 for Page Up
                        // and Page Down, and never go below 0.
                        vScroll = vScroll > 15 ? vScroll - 15 : 0;
                        webBrowser1.Document.Window.ScrollTo(0, vScroll);
                    }
                }
                else
                {
                    if (sType == StartletType.Picture)
                    {
                        // Up steps to the next picture and Down steps back one; both wrap around.
                        this.Invoke(new MethodInvoker(this.NextPicture));
                    }

                    if ((sType == StartletType.Gadget) && (currentGadget != null) && (currentGadget.OnArrowUp != ""))
                    {
                        // Arrow URLs go through the 750 ms queue like typed queries, rather than
                        // loading at once.
                        DoQueueNavigate(Utils.FillUrl(currentGadget.OnArrowUp, userString, false));
                    }
                }
            }

            if (key == Keys.Down)
            {
                if ((sType == StartletType.Gadget) && ((ShellAPI.GetAsyncKeyState(ShellAPI.VK_CONTROL) & 0x8000) != 0))
                {
                    // Control + down, scroll page down.
                    if (webBrowser1.Visible && !webBrowser1.IsBusy &&
                        webBrowser1.Document.Body != null)
                    {
                        if ((vScroll + webBrowser1.Size.Height) < (webBrowser1.Document.Body.ScrollRectangle.Height))
                        {
                            vScroll += 15;
                            webBrowser1.Document.Window.ScrollTo(0, vScroll);
                        }
                    }
                }
                else
                {
                    if (sType == StartletType.Picture)
                    {
                        this.Invoke(new MethodInvoker(this.LastPicture));
                    }
                    if ((sType == StartletType.Gadget) && (currentGadget != null) && (currentGadget.OnArrowDown != ""))
                    {
                        DoQueueNavigate(Utils.FillUrl(currentGadget.OnArrowDown, userString, false));
                    }
                }
            }

            if ((key == Keys.PageDown) && (sType == StartletType.Gadget))
            {
                // Page down, scroll page down.
                if (webBrowser1.Visible && !webBrowser1.IsBusy &&
                   webBrowser1.Document.Body != null)
                {
                    if ((vScroll + webBrowser1.Size.Height) < (webBrowser1.Document.Body.ScrollRectangle.Height))
                    {
                        vScroll += 50;
                        webBrowser1.Document.Window.ScrollTo(0, vScroll);

                    }
                }
            }
            if ((key == Keys.PageUp) && (sType == StartletType.Gadget))
            {
                // Page up, scroll page up.
                if (webBrowser1.Visible && !webBrowser1.IsBusy &&
                    webBrowser1.Document != null)
                {
                    vScroll = vScroll > 50 ? vScroll - 50 : 0;
                    webBrowser1.Document.Window.ScrollTo(0, vScroll);
                }
            }
        }
        #endregion

        #region UI/Data Setup Methods
        /// <summary>
        /// Tells the window to display a gadget
        /// </summary>
        /// <param name="gadget">Gadget to display.</param>
        /// <param name="shortcut">Shortcut of the gadget.</param>
        /// <param name="text">Command text.</param>
        public void SetGadget(StartGadget gadget, string shortcut, string text)
        {
            sType = StartletType.Gadget;

            label1.Visible = false;
            dummyBox.Visible = true;
            this.ActiveControl = this.dummyBox;
            userString = text;

            // The browser is undocked and shifted up and left to crop the gadget page, then grown
            // by the same offsets so it still reaches the right and bottom edges. For example,
            // with offsets 10,40 on a 262x502 window, the location is (-10,-40) and the size is
            // 272x542.
            webBrowser1.Dock = DockStyle.None;
            webBrowser1.Location = new Point(-gadget.HorizontalOffset, -gadget.VerticalOffset);
            webBrowser1.Size = new Size(Size.Width + gadget.HorizontalOffset, Size.Height + gadget.VerticalOffset);

            // This check allows multiple gadgets to share the same window
            //  e.g. gadgets with states.
            if (gadget != currentGadget)
            {
                // currentGadget must be set before DoNavigate below, because DoNavigate reads the
                // credentials of currentGadget rather than of its argument.
                currentGadget = gadget;

                webBrowser1.Visible = true;

                // Load new URL.  If data to post, encode and post it.
                DoNavigate(gadget.OnActivate, gadget.OnActivatePostData, text);
                webBrowser1.ObjectForScripting = new GadgetScriptObject();

                // Queuing rather than navigating lets the activation page start first; the timer
                // only hands over the query URL once the browser is no longer busy.
                if (gadget.OnQueryChanged != "")
                {
                    DoQueueNavigate(Utils.FillUrl(gadget.OnQueryChanged, text, false));
                }
                else
                {
                    if (gadget.OnSubmit != "" && gadget.OnActivate == "")
                    {
                        webBrowser1.Visible = false;
                        ListInfo(gadget.Name, "Press Enter to submit");
                    }

                }
            }
            else if (gadget.OnQueryChanged != "")
            {
                DoQueueNavigate(Utils.FillUrl(gadget.OnQueryChanged, text, false));
            }
            else if (gadget.OnSubmit != "" && gadget.OnActivate == "")
            {
                webBrowser1.Visible = false;
                ListInfo(gadget.Name, "Press Enter to submit");
            }
        }

        /// <summary>
        /// Sets the window to list a shortcut.  Depending on the shortcut name (alias), different views are used for the window.
        /// "pic" refers to a compatible, unattended query
        /// </summary>
        /// <param name="name">Name of the shortcut to display</param>
        /// <param name="shortcut">Alias of the shortcut.</param>
        /// <param name="command">Command into the alias.</param>
        public void SetShortcut(string name, string shortcut, string command)
        {
            webBrowser1.Visible = false;
            dummyBox.Visible = false;

            // Clearing the gadget makes the next SetGadget call reload the page, even for the
            // gadget that was shown before.
            currentGadget = null;
            label2.Visible = false;
            label1.Visible = false;
            
            shortcutAlias = shortcut;
            shortcutName = name;
            userString = command;

            // Special case logic to get pictures that match the alias extension typed
            if (shortcutAlias.Equals("pic", StringComparison.CurrentCultureIgnoreCase))
            {
                // Search for pictures that match the query, excluding any shortcuts.
                sType = StartletType.Picture;
                // The command must be at least as long as the alias, since the alias is stripped
                // by length only. For example, "pic beach" gives " beach kind:picture -ext:lnk".
                SendQuery(userString.Substring(shortcutAlias.Length) + " kind:picture -ext:lnk");
            }
            else
            {
                sType = StartletType.Normal;
                // Display the shortcut
                ListSingle();
            }
        }
        #endregion

        #region Search Methods
        /// <summary>
        /// Sends a query to the search subsystem
        /// </summary>
        /// <param name="query">String representing the query to issue to the system.</param>
        private void SendQuery(string query)
        {
            // Set before the thread starts, so an Execute call in the meantime is deferred rather
            // than run on old results.
            bQueryRunning = true;

            // Enable the waiting bar
            pictureBox3.Visible = true;
            // Stop displaying any current results as they are no longer valid
            listView1.Visible = false;

            // Set before the thread starts, so any result from an older query fails the comparison
            // in OnQueryCompleted.
            currentQuery = query;

            // Kill any threads that may still be running for queries
            if (queryThread != null && queryThread.ThreadState == System.Threading.ThreadState.Running)
            {
                // Only a thread in the Running state is aborted. A thread that is waiting or
                // sleeping is left to finish, and its result is then dropped by the query
                // comparison.
                queryThread.Abort();
            }

            // Schedule a new query to build results and sort by most recent first
            DesktopQueryThread thread = new DesktopQueryThread(query, "System.ItemDate DESC", queryCallback);
            queryThread = new Thread(new ThreadStart(thread.ThreadProc));
            queryThread.Start();
        }

        /// <summary>
        /// Callback method that takes the result of the query and displays the data
        /// in a meaningful arrangement.
        /// </summary>
        /// <param name="table">DataTable of the results</param>
        /// <param name="query">The query that was submitted.</param>
        public void OnQueryCompleted(DataTable table, string query)
        {
            // Comparison is by text, so re-sending an identical query makes an older result count
            // as current. A stale result leaves the waiting bar and bQueryRunning to the newer
            // query.
            if (query != currentQuery)
            {
                // This query is no longer necessary.  Don't waste screen updates on it.
                return;
            }

            // Disable the waiting bar
            pictureBox3.Visible = false;
            dtResults = table;
            // Only picture mode renders results; other modes just keep the table.
            switch (sType)
            {
                case StartletType.Picture:

                    ImageIndex = 0;
                    ListPicture();
                    break;
            }
            bQueryRunning = false;

            // The flag is cleared before calling Execute, so a deferred execute runs once, on the
            // new results.
            if (this.bExecuteOnQueryReturn)
            {
                this.bExecuteOnQueryReturn = false;
                this.Execute();
            }
        }
        #endregion

        #region UI Display Methods
        /// <summary>
        /// Display the result of an alias.
        /// </summary>
        private void ListSingle()
        {
            // Don't show any navigation buttons
            btnNext.Visible = false;
            btnLast.Visible = false;

            // Position near button
            listView1.Location = new Point(listView1.Location.X, this.Size.Height - 300);
            // The list sits 300 pixels above the bottom and is 250 tall, leaving 50 below it. For
            // example, in a 502-high window it spans y 202 to 452.
            listView1.Size = new Size(listView1.Size.Width, 250);

            listView1.Items.Clear();
            listView1.View = View.Tile;
            listView1.LargeImageList = imageListSingle;
            ListViewItem lvi = new ListViewItem(shortcutName, 0);
            // The subitem shows the text typed after the alias; the same length rule as for the
            // alias applies.
            lvi.SubItems.Add(userString.Substring(shortcutAlias.Length));
            listView1.Items.Add(lvi);
        }

        /// <summary>
        /// Callback method for gadgets that can be submitted (per their alias settings).
        /// </summary>
        /// <param name="name">Name of the shortcut</param>
        /// <param name="detail">Additional information text about the activation.</param>
        private void ListInfo(string name, string detail)
        {
            dummyBox.Visible = false;
            // Don't show any navigation buttons
            btnNext.Visible = false;
            btnLast.Visible = false;

            // Position near button
            listView1.Location = new Point(listView1.Location.X, this.Size.Height - 300);
            listView1.Size = new Size(listView1.Size.Width, 250);

            listView1.Items.Clear();
            listView1.View = View.Tile;
            listView1.LargeImageList = imageListSingle;
            ListViewItem lvi = new ListViewItem(name, 0);
            lvi.SubItems.Add(detail);
            listView1.Items.Add(lvi);
        }

        /// <summary>
        /// Displays the current picture result.
        /// </summary>
        private void ListPicture()
        {
            // LastPicture on an empty table leaves the index at -1, so it is reset to 0 here.
            if(ImageIndex < 0)
            {
                ImageIndex = 0;
            }
            listView1.Items.Clear();
            listView1.Visible = true;
            this.picsImageList.Images.Clear();
            label2.Visible = true;
            // The counter is 1-based; index 0 of 12 rows shows "Image 1 of 12".
            label2.Text = "Image " + (ImageIndex + 1).ToString() + " of " + this.dtResults.Rows.Count.ToString();
            if (this.dtResults.Rows.Count == 0)
            {       
                label2.Text = "No results.";
            }

            // Paging buttons are hidden when there are zero or one results.
            if (this.dtResults.Rows.Count < 2)
            {
                btnLast.Visible = false;
                btnNext.Visible = false;
            }
            else
            {
                btnLast.Visible = true;
                btnNext.Visible = true;
            }



            // With no row at this index, the status text stays but the list remains empty.
            if(ImageIndex >= this.dtResults.Rows.Count)
            {
                return;
            }

            // Position near button
            listView1.Location = new Point(listView1.Location.X, this.Size.Height - 300);
            listView1.Size = new Size(listView1.Size.Width, 250);
            picsImageList.ImageSize = new Size(200, 200);

            DataRow row = dtResults.Rows[ImageIndex];
            // Only a Bitmap cell adds a thumbnail; otherwise the item has no picture at index 0.
            if (row["Thumbnail"].GetType() == typeof(Bitmap) && row["Thumbnail"] != null)
            {
                picsImageList.Images.Add((Bitmap)row["Thumbnail"]);
            }

            listView1.LargeImageList = this.picsImageList;
            listView1.View = View.LargeIcon;
            // Image index 0 works because the image list holds only the current thumbnail.
            ListViewItem lvi = new ListViewItem(row["System.ItemNameDisplay"].ToString(), 0);
            listView1.Items.Add(lvi);
        }

        /// <summary>
        /// Helper function to display the next picture result.
        /// </summary>
        private void NextPicture()
        {   
            // Wraps to the first row; for example, with 3 rows, index 2 goes to 0.
            if (++ImageIndex >= this.dtResults.Rows.Count)
            {
                ImageIndex = 0;
            }
            ListPicture();
        }

        /// <summary>
        /// Helper function to display the last picture result.
        /// </summary>
        private void LastPicture()
        {
            // Wraps to the last row; on an empty table this gives -1.
            if (--ImageIndex < 0)
            {
                ImageIndex = this.dtResults.Rows.Count - 1;
            }
            ListPicture();
        }
        #endregion

        #region Execution Methods
        /// <summary>
        /// This method determines the action to take when the user has indicated that he/she would like an alias/gadget to execute.
        /// </summary>
        public void Execute()
        {
            // Defer execution if the query has not yet returned, and set the execute flag.
            // The query thread will call Execute again after it has returned, and the app will
            // perform the desired operation with a full dataset.
            if (bQueryRunning)
            {
                bExecuteOnQueryReturn = true;
                return;
            }

            try
            {
                // Check to see if this is an URL widget (URL + FORM, actually)
                if ((sType == StartletType.Gadget) && (currentGadget != null))
                {
                    // Check to see if this gadget needs to be shown in a new window instead of in the browser pane.
                    // If this is the case, hide, submit the event, and return.
                    if (!currentGadget.SubmitNewWindow)
                    {
                        // Show the web browser
                        webBrowser1.Visible = true;

                        // Fill in the template
                        if (currentGadget.OnAfterSubmit != "")
                        {
                            // OnAfterSubmit is queued right after the submit so the gadget can move on to its follow-up page.
                            DoNavigate(currentGadget.OnSubmit, currentGadget.OnSubmitPostData, userString);
                            // Only the {username} placeholder is filled here, not the user text.
                            // Queuing lets the submit page load before this follow-up page.
                            DoQueueNavigate(currentGadget.OnAfterSubmit.Replace("{username}", currentGadget.UserName));
                        }
                        else
                        {
                            DoNavigate(currentGadget.OnSubmit, currentGadget.OnSubmitPostData, userString);
                        }
                    }
                    else
                    {
                        SendKeys.Send("{ESC}{ESC}");

                        // No result window to play around with.  Launch in browser and exit.
                        System.Diagnostics.Process.Start(Utils.FillUrl(currentGadget.OnSubmit, userString, false));
                        this.Hide();
                    }
                }
                else
                {
                    // We aren't displaying a gadget, so assume an alias will go.
                    SendKeys.Send("{ESC}{ESC}");
                    // Hiding clears currentGadget and the queued URL, but not dtResults or
                    // ImageIndex, so the picture launch below still sees the selection.
                    this.Hide();
                    if (sType == StartletType.Picture)
                    {
                        // This is a picture, so we have to give special instructions
                        if (ImageIndex < dtResults.Rows.Count)
                        {
                            ProcessStartInfo si = new ProcessStartInfo();
                            // On .NET Framework, ProcessStartInfo uses the shell by default, so
                            // the file opens in its associated application.
                            si.FileName = dtResults.Rows[ImageIndex]["System.ItemUrl"].ToString();
                            Process.Start(si);
                        }

                    }
                    else if (sType == StartletType.Normal)
                    {
                        // This is a more normal alias, so run through the file:// : list parser and get the app going
                        String args = userString.Substring(shortcutAlias.Length);
                        // The arguments are the text typed after the alias.
                        String[] argsA = Utils.BuildArgArray(args);
                        Utils.DoAlias(shortcutAlias, argsA, true, Handle);
                    }
                }
            }
            catch (Exception tex)
            {
                MessageBox.Show("Start++ encountered an error.  Please report it!\n\n" + tex.Message + "\n" + tex.StackTrace);
            }
        }
        #endregion
        #region Event Handlers

        private void StartWnd_Shown(object sender, EventArgs e)
        {
        }

        private void StartWnd_VisibleChanged(object sender, EventArgs e)
        {
            // If made invisible because not needed, stop servicing requests to clean up.
            if (this.Visible == false)
            {
                this.ActiveControl = this.dummyBox;
                currentGadget = null;
                // A pending timer tick finds nothing to load once this is null, so a hidden window
                // does not navigate.
                queuedUrl = null;
                try
                {
                    webBrowser1.Navigate("about:blank");
                }
                catch (Exception)
                {
                }
                // Handle is reset to zero after unhooking, so the next show installs a fresh hook.
                if (hookHandleMouse != IntPtr.Zero)
                {
                    ShellAPI.UnhookWindowsHookEx(hookHandleMouse);
                    hookHandleMouse = IntPtr.Zero;
                }
            }
            else
            {
                // This guard stops a second hook from being installed if the window is shown again
                // without being hidden first.
                if (hookHandleMouse == IntPtr.Zero)
                {
                    // Hook this window's mouse events so that we can invoke the start menu when appropriate.
                    using (Process curProcess = Process.GetCurrentProcess())
                    using (ProcessModule curModule = curProcess.MainModule)
                    {
                        // Thread id 0 with WH_MOUSE_LL installs a hook for the whole desktop.
                        // The hook exists only while this window is visible.
                        hookHandleMouse = ShellAPI.SetWindowsHookEx(ShellAPI.HookType.WH_MOUSE_LL, mouseHookDelegate, ShellAPI.GetModuleHandle(curModule.ModuleName), 0);
                    }

                }
            }
        }

        /// <summary>
        /// pictureBox1 is the clear-button image.
        /// </summary>
        private void pictureBox1_MouseDown(object sender, MouseEventArgs e)
        {
            this.Hide();
        }
        private void StartWnd_Load(object sender, EventArgs e)
        {
            // Give the list view the explorer visual theme.
            ShellAPI.SetWindowTheme(listView1.Handle, "explorer", null);
        }

        private void btnNext_MouseDown(object sender, MouseEventArgs e)
        {
            NextPicture();
        }

        private void btnLast_MouseDown(object sender, MouseEventArgs e)
        {
            LastPicture();
        }

        private void listView1_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicks on empty space, and any click in gadget mode, do nothing.
            if (listView1.HitTest(e.Location).Item != null)
            {
                if (sType == StartletType.Picture)
                {
                    Execute();
                }
                else if (sType == StartletType.Normal)
                {
                    Execute();
                }
            }
        }

        #endregion

        #region Web Browser Callback Methods
        /// <summary>
        /// The timer is used to delay queries as updated by the user so that we aren't sending lots of updates.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (queuedUrl != null && !webBrowser1.IsBusy)
            {
                String url = queuedUrl;
                queuedUrl = null;
                // Only the most recent queued URL is ever loaded; earlier ones overwritten before
                // a tick are skipped. While the browser is busy, the timer keeps ticking and
                // retries.
                timer1.Stop();
                try
                {
                    webBrowser1.Visible = true;

                    // Format is "SetElement:id,value", with 11 characters of prefix removed. For
                    // "SetElement:search,abc,def", element "search" gets "abc"; text after a
                    // second comma is dropped.
                    if (url.StartsWith("SetElement:", StringComparison.CurrentCultureIgnoreCase))
                    {
                        //If the query string starts with a SetElement command, break it apart and set the appropriate
                        //HTML form element.
                        String[] queryPairs = url.Substring(11).Split(',');
                        if (queryPairs.Length > 1)
                        {
                            HtmlElement element = webBrowser1.Document.GetElementById(queryPairs[0]);
                            if (element != null)
                            {
                                element.SetAttribute("value", Utils.FillUrl(queryPairs[1], userString, true));
                            }
                        }
                    }
                    else
                    {
                        // Stopping first keeps a load that is still in progress from finishing
                        // over the new page.
                        webBrowser1.Stop();
                        webBrowser1.Navigate(url);
                    }
                }
                catch (Exception)
                {
                    // A step that fails, such as a SetElement before the page's document is there,
                    // is queued again unless a newer one has taken its place.
                    if (queuedUrl == null)
                        DoQueueNavigate(url);
                }
            }
        }

        /// <summary>
        /// Begins a timer that will allow us to delay query events so that we aren't hammering gadget sites with query requests.
        /// </summary>
        /// <param name="url">URL to use after a delay (so that we can keep typing locally).</param>
        private void DoQueueNavigate(String url)
        {
            queuedUrl = url;
            // Queued URLs load 750 ms after the timer starts, at the earliest.
            timer1.Interval = 750;
            timer1.Start();
        }

        /// <summary>
        /// Perform the actual URL queries and post data events to the current gadget
        /// </summary>
        /// <param name="template">Template URL of the gadget</param>
        /// <param name="postData">Template POST data of the gadget</param>
        /// <param name="text">User input</param>
        private void DoNavigate(String template, String postData, String text)
        {
            // Format the URL and create the navigation string
            String url = Utils.FillUrl(template, text, false);

            // Clear out any functionality this control may be hosting from a previous instance
            webBrowser1.ObjectForScripting = null;
            String headers = "";

            // If the gadget has credentials, switch to Basic Authentication
            byte[] arrUrlEncodedPostData = null;
            // Basic authentication is added only when both user name and password are non-empty.
            // For example, user "a" with password "b" encodes "a:b" to "YTpi".
            if (currentGadget.UserName != "" && currentGadget.Password != "")
            {
                byte[] bytes = Encoding.UTF8.GetBytes(currentGadget.UserName + ":" + currentGadget.Password);
                String encoded = Convert.ToBase64String(bytes);
                headers = headers + "Authorization: Basic " + encoded + "\r\n";
            }

            // Check to see if we're going to post data as well
            if (postData != "")
            {
                // Post data, the header is standard when dealing with POSTs
                headers += "Content-Type: application/x-www-form-urlencoded\r\n";
                // FillUrl fills in the user text first, so it leaves the account values alone; they
                // are URL-encoded to stay within their own fields.
                postData = Utils.FillUrl(postData, text, false);
                postData = postData.Replace("{username}", System.Web.HttpUtility.UrlEncode(currentGadget.UserName));
                postData = postData.Replace("{password}", System.Web.HttpUtility.UrlEncode(currentGadget.Password));
                // ASCII encoding turns any character outside ASCII into '?'.
                arrUrlEncodedPostData = Encoding.ASCII.GetBytes(postData);
                webBrowser1.Navigate(url, null, arrUrlEncodedPostData, headers);
            }
            else
            {
                // Some gadgets only need the Basic headers if at all.
                if (headers != "")
                {
                    // A null post body makes this a GET that still carries the Authorization
                    // header.
                    webBrowser1.Navigate(url, null, null, headers);
                }
                else
                {
                    // This is a straight up, no questions asked URL gadget, so nothing special be necessary
                    webBrowser1.Navigate(url);
                }
            }


        }

        /// <summary>
        /// Called when the navigation is complete.  Mainly in place because some gadget sites are zoom heavy.  This controls for that.
        /// </summary>
        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (webBrowser1.Document.Body != null && currentGadget != null)
            {
                webBrowser1.Document.Body.Style = "zoom:" + currentGadget.ZoomFactor;
            }
        }

        private void webBrowser1_ProgressChanged(object sender,
                    WebBrowserProgressChangedEventArgs e)
        {
            // Check to see if the progress event is valid, and if so then display the
            // progress bar to the user.  Hide the bar when transfer completes.
            if (e.CurrentProgress > 0 &&
                 e.MaximumProgress >= e.CurrentProgress)
            {
                this.progressBar1.Show();
                this.progressBar1.BringToFront();
                // Maximum is set before Value, because a Value above the current Maximum would
                // throw.
                this.progressBar1.Maximum = (int)e.MaximumProgress;
                this.progressBar1.Value = (int)e.CurrentProgress;
            }
            else
            {
                this.progressBar1.Value = 0;
                this.progressBar1.Hide();
            }
        }
        #endregion

     

        #region Delegate Declarations
        public delegate void SetupWindowDelegate(Size size, Point location, MainForm parent);
        public delegate void SetShortcutDelegate(String name, String shortcut, String userString);
        public delegate void SetGadgetDelegate(StartGadget gadget, String shortcut, String userString);
        #endregion
    }
}
