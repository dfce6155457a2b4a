using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace X410Settings;

/// <summary>
/// Starts the program: the settings window, or with the arguments
/// "&lt;user-id&gt; &lt;license-id&gt; &lt;activation-code&gt; [/silent]" the automatic license activation,
/// whose result is the exit code (0 activated, 1 not).
/// </summary>
public partial class App : Application
{
    [STAThread]
    public static int Main(string[] args)
    {
        var app = new App();
        app.InitializeComponent();

        if (args.Length >= 3)
        {
            // Closing the dialog must not shut the program down before the exit code is set.
            app.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            bool bSilent = args.Length > 3 && string.Equals(args[3], "/silent", StringComparison.OrdinalIgnoreCase);
            return AutoLicenseActivationPane.ShowInWindow(null, args[0], args[1], args[2], bSilent) ? 0 : 1;
        }

        return app.Run(new MainWindow());
    }

    /// <summary>
    /// The settings store: the current user's registry.
    /// </summary>
    public static class X410Settings
    {
        private const string _CONST_strRegKey_Settings = @"Software\X410Settings";
        private const string _CONST_strRegValue_AdditionalFontPaths = "AdditionalFontPaths";

        /// <summary>
        /// Adds the stored paths; no key or no value adds none.
        /// </summary>
        public static void LoadFontPaths(ICollection<string> COLL_FontPaths)
        {
            using RegistryKey? regKey = Registry.CurrentUser.OpenSubKey(_CONST_strRegKey_Settings);
            // A multi-string comes back one entry per line.
            string? strFontPaths = AppWin32Registry.GetRegValueAsString(regKey, _CONST_strRegValue_AdditionalFontPaths);
            foreach (string strPath in (strFontPaths ?? string.Empty).Split(['\r', '\n'], StringSplitOptions.RemoveEmptyEntries))
            {
                COLL_FontPaths.Add(strPath);
            }
        }

        public static void SaveFontPaths(IEnumerable<string> COLL_FontPaths)
        {
            using RegistryKey regKey = Registry.CurrentUser.CreateSubKey(_CONST_strRegKey_Settings);
            regKey.SetValue(_CONST_strRegValue_AdditionalFontPaths, COLL_FontPaths.ToArray(), RegistryValueKind.MultiString);
        }
    }

    /// <summary>
    /// Messages to the running display server.
    /// </summary>
    public static class X410IntMsg
    {
        private const string _CONST_strMsg_UpdateSubscriptionStatus = "X410Settings.UpdateSubscriptionStatus";
        private static readonly IntPtr _CONST_HWND_BROADCAST = new(0xFFFF);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern uint RegisterWindowMessage(string lpString);
        [DllImport("user32.dll")]
        private static extern bool PostMessage(IntPtr hWnd, uint uMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Asks the display server to re-read its subscription status.
        /// </summary>
        public static void POST_UpdateSubscriptionStatus()
        {
            uint uMsg = RegisterWindowMessage(_CONST_strMsg_UpdateSubscriptionStatus);
            if (uMsg != 0) PostMessage(_CONST_HWND_BROADCAST, uMsg, IntPtr.Zero, IntPtr.Zero);
        }
    }
}
