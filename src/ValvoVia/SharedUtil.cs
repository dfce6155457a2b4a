using System.Diagnostics;

namespace ValvoVia
{
    /// <summary>
    /// Starts programs through the shell.
    /// </summary>
    public static class SharedUtil
    {
        // -----------------------------------------------------------------------------
        //  Open a URL (throws Win32Exception when nothing can open it)
        // -----------------------------------------------------------------------------
        public static void OpenUrl(string strUrl, bool bUseShellExecute)
        {
            Process.Start(new ProcessStartInfo(strUrl) { UseShellExecute = bUseShellExecute })?.Dispose();
        }

        // -----------------------------------------------------------------------------
        //  Open a folder in File Explorer
        // -----------------------------------------------------------------------------
        public static void OpenFolderInFileExplorer(string strFolderPath)
        {
            Process.Start(new ProcessStartInfo("explorer.exe") { ArgumentList = { strFolderPath } })?.Dispose();
        }
    }
}
