/*
 * Holds the settings of one gadget: the text that triggers it, the URLs or script to run on each
 * event, how the page is zoomed and scrolled, credentials and post data. Every member is a plain
 * field behind a get/set property, with no checks on what is assigned. The Category and
 * Description attributes group and label the properties in a System.ComponentModel-aware editor
 * such as a PropertyGrid. StartGadgetCollection writes each property to XML as an attribute and
 * reads it back.
 */
namespace StartPlusPlus
{
    public class StartGadget
    {
        /// <summary>
        /// Unlike the other string fields, this has no initializer, so Name stays null until it is
        /// assigned.
        /// </summary>
        private string _Name;
        [System.ComponentModel.Category("Basic")]
        [System.ComponentModel.Description("The name of this Start Gadget.")]
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// StartGadgetCollection.HasShortcut matches query text against this value with a
        /// case-insensitive, current-culture comparison, so "Wiki" and "wiki" find the same gadget.
        /// </summary>
        private string _Shortcut = "";
        [System.ComponentModel.Category("Basic")]
        [System.ComponentModel.Description("The text that triggers this gadget.")]
        public string Shortcut
        {
            get { return _Shortcut; }
            set { _Shortcut = value; }
        }

        /// <summary>
        /// Starts empty. StartGadgetCollection.FromXml assigns the raw attribute here, so a file
        /// without OnActivate leaves this null rather than "".
        /// </summary>
        private string _OnActivate = "";
        [System.ComponentModel.Category("Events")]
        [System.ComponentModel.Description("URL to navigate to when this gadget is triggered, can be blank.")]
        public string OnActivate
        {
            get { return _OnActivate; }
            set { _OnActivate = value; }
        }

        private string _OnQueryChanged = "";
        [System.ComponentModel.Category("Events")]
        [System.ComponentModel.Description("URL to navigate to when the query text is changed.  Can also be javascript (ie. \"javascript:doSomething();\") or blank.")]
        public string OnQueryChanged
        {
            get { return _OnQueryChanged; }
            set { _OnQueryChanged = value; }
        }

        private string _OnSubmit = "";
        [System.ComponentModel.Category("Events")]
        [System.ComponentModel.Description("URL to navigate to when the enter key is pressed.  Can also be javascript (ie. \"javascript:doSomething();\") or blank.")]
        public string OnSubmit
        {
            get { return _OnSubmit; }
            set { _OnSubmit = value; }
        }

        private string _OnArrowUp = "";
        [System.ComponentModel.Category("Events")]
        [System.ComponentModel.Description("URL to navigate to when the up arrow key is pressed.  Can also be javascript (ie. \"javascript:doSomething();\") or blank.")]
        public string OnArrowUp
        {
            get { return _OnArrowUp; }
            set { _OnArrowUp = value; }
        }

        private string _OnArrowDown = "";
        [System.ComponentModel.Category("Events")]
        [System.ComponentModel.Description("URL to navigate to when the down arrow key is pressed.  Can also be javascript (ie. \"javascript:doSomething();\") or blank.")]
        public string OnArrowDown
        {
            get { return _OnArrowDown; }
            set { _OnArrowDown = value; }
        }

        /// <summary>
        /// StartGadgetCollection.FromXml turns a missing OnAfterSubmit attribute into "", so this
        /// is never null after a load.
        /// </summary>
        private string _OnAfterSubmit = "";
        [System.ComponentModel.Category("Events")]
        [System.ComponentModel.Description("URL to navigate to when the down arrow key is pressed.  Can also be javascript (ie. \"javascript:doSomething();\") or blank.")]
        public string OnAfterSubmit
        {
            get { return _OnAfterSubmit; }
            set { _OnAfterSubmit = value; }
        }

        /// <summary>
        /// Defaults to false. It is saved through bool.ToString() as "True" or "False", and only a
        /// case-insensitive "true" reads back as true.
        /// </summary>
        private bool _SubmitNewWindow;
        [System.ComponentModel.Category("Events")]
        [System.ComponentModel.Description("Determines whether the URL in the OnSubmit property is executed inside the gadget or in a new window.")]
        public bool SubmitNewWindow
        {
            get { return _SubmitNewWindow; }
            set { _SubmitNewWindow = value; }
        }

        /// <summary>
        /// Defaults to 1.0, the same value StartGadgetCollection.FromXml uses when the attribute is
        /// missing. Nothing here limits the range, so zero or negative values are kept as given.
        /// </summary>
        private double _ZoomFactor = 1.0;
        [System.ComponentModel.Category("Layout")]
        [System.ComponentModel.Description("Amount by which the page should be scaled.")]
        public double ZoomFactor
        {
            get { return _ZoomFactor; }
            set { _ZoomFactor = value; }
        }

        /// <summary>
        /// Defaults to 0. On load, a missing attribute also gives 0, and a non-integer one makes
        /// int.Parse throw.
        /// </summary>
        private int _HorizontalOffset;
        [System.ComponentModel.Category("Layout")]
        [System.ComponentModel.Description("Amount by which the page should be scrolled to the right.")]
        public int HorizontalOffset
        {
            get { return _HorizontalOffset; }
            set { _HorizontalOffset = value; }
        }

        private int _VerticalOffset;
        [System.ComponentModel.Category("Layout")]
        [System.ComponentModel.Description("Amount by which the page should be scrolled down.")]
        public int VerticalOffset
        {
            get { return _VerticalOffset; }
            set { _VerticalOffset = value; }
        }

        /// <summary>
        /// Saved only when StartGadgetCollection.ToXml is called with saveCredentials true.
        /// Otherwise it reads back as "".
        /// </summary>
        private string _UserName="";
        [System.ComponentModel.Category("Credentials")]
        [System.ComponentModel.Description("The user name to send via HTTP Basic Authentication.")]
        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        /// <summary>
        /// Held here as plain text. The value goes through Encrypter.Encrypt only as it is written
        /// to XML, and through Encrypter.Decrypt as it is read back.
        /// </summary>
        private string _Password="";
        [System.ComponentModel.Category("Credentials")]
        [System.ComponentModel.Description("The password to send via HTTP Basic Authentication.")]
        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        /// <summary>
        /// Like OnActivatePostData, it is written out unchanged, and a missing attribute reads back
        /// as "".
        /// </summary>
        private string _OnSubmitPostData="";
        [System.ComponentModel.Category("Post Data")]
        [System.ComponentModel.Description("Post data to send to the URL provided in the OnSubmit event property.")]
        public string OnSubmitPostData
        {
            get { return _OnSubmitPostData; }
            set { _OnSubmitPostData = value; }
        }

        private string _OnActivatePostData="";
        [System.ComponentModel.Category("Post Data")]
        [System.ComponentModel.Description("Post data to send to the URL provided in the OnActivate event property.")]
        public string OnActivatePostData
        {
            get { return _OnActivatePostData; }
            set { _OnActivatePostData = value; }
        }
    }
}
