using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace ValvoVia.SystemDialogs
{
    /// <summary>
    /// The shell's folder picker (COM IFileOpenDialog with FOS_PICKFOLDERS).
    /// </summary>
    public class ChSelectFolderDialog
    {
        private const uint _CONST_FOS_PICKFOLDERS = 0x00000020;
        private const uint _CONST_FOS_ALLNONSTORAGEITEMS = 0x00000080;
        private const uint _CONST_SIGDN_DESKTOPABSOLUTEPARSING = 0x80028000;
        private const int _CONST_HRESULT_ERROR_CANCELLED = unchecked((int)0x800704C7);

        [ComImport, Guid("DC1C5A9C-E88A-4dde-A5A1-60F82A20AEF7")]
        private class FileOpenDialogCoClass { }

        /// <summary>
        /// IFileOpenDialog, declared up to GetResult (the last method called here).
        /// </summary>
        [ComImport, Guid("d57c7288-d4ad-4768-be02-9d969532d960"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IFileOpenDialog
        {
            /// <summary>
            /// PreserveSig returns the HRESULT instead of throwing, so a cancel can be told apart
            /// from a failure.
            /// </summary>
            [PreserveSig] int Show(IntPtr hwndOwner);
            /// <summary>
            /// COM calls go by vtable slot, so every method up to GetResult must stay, in this
            /// order, even if unused; dropping or reordering one makes later calls reach the wrong
            /// method.
            /// </summary>
            void SetFileTypes(uint cFileTypes, IntPtr rgFilterSpec);
            void SetFileTypeIndex(uint iFileType);
            void GetFileTypeIndex(out uint piFileType);
            void Advise(IntPtr pfde, out uint pdwCookie);
            void Unadvise(uint dwCookie);
            void SetOptions(uint fos);
            void GetOptions(out uint pfos);
            void SetDefaultFolder(IShellItem psi);
            void SetFolder(IShellItem psi);
            void GetFolder(out IShellItem ppsi);
            void GetCurrentSelection(out IShellItem ppsi);
            void SetFileName([MarshalAs(UnmanagedType.LPWStr)] string pszName);
            void GetFileName([MarshalAs(UnmanagedType.LPWStr)] out string pszName);
            void SetTitle([MarshalAs(UnmanagedType.LPWStr)] string pszTitle);
            void SetOkButtonLabel([MarshalAs(UnmanagedType.LPWStr)] string pszText);
            void SetFileNameLabel([MarshalAs(UnmanagedType.LPWStr)] string pszLabel);
            void GetResult(out IShellItem ppsi);
        }

        /// <summary>
        /// IShellItem, declared up to GetDisplayName.
        /// </summary>
        [ComImport, Guid("43826d1e-e718-42ee-bc55-a1e261c37bfe"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
        private interface IShellItem
        {
            /// <summary>
            /// Kept in vtable order for the same reason: GetDisplayName is reached by its slot.
            /// </summary>
            void BindToHandler(IntPtr pbc, ref Guid bhid, ref Guid riid, out IntPtr ppv);
            void GetParent(out IShellItem ppsi);
            void GetDisplayName(uint sigdnName, [MarshalAs(UnmanagedType.LPWStr)] out string ppszName);
        }

        public string Title { get; set; }

        /// <summary>
        /// Lets virtual folders be picked too; they come back as "::{GUID}" parsing names.
        /// </summary>
        public bool AllNonStorageItems { get; set; }

        /// <summary>
        /// The picked item's desktop-absolute parsing name.
        /// </summary>
        public string FileName { get; private set; }

        public bool? ShowDialog(Window? OwnerWindow)
        {
            var dlg = (IFileOpenDialog)new FileOpenDialogCoClass();
            try
            {
                // Read the current flags first and OR ours in, so the dialog's default options are
                // kept rather than overwritten.
                dlg.GetOptions(out uint uOptions);
                uOptions |= _CONST_FOS_PICKFOLDERS;
                if (this.AllNonStorageItems) uOptions |= _CONST_FOS_ALLNONSTORAGEITEMS;
                dlg.SetOptions(uOptions);
                if (!string.IsNullOrEmpty(this.Title)) dlg.SetTitle(this.Title);

                // With no owner the handle is zero and the dialog is not tied to any window.
                int hr = dlg.Show((OwnerWindow != null) ? new WindowInteropHelper(OwnerWindow).Handle : IntPtr.Zero);
                // Cancelling returns false and leaves FileName as it was.
                if (hr == _CONST_HRESULT_ERROR_CANCELLED) return false;
                // Any other failure HRESULT throws here; success falls through to read the result.
                Marshal.ThrowExceptionForHR(hr);

                dlg.GetResult(out IShellItem item);
                item.GetDisplayName(_CONST_SIGDN_DESKTOPABSOLUTEPARSING, out string strName);
                Marshal.ReleaseComObject(item);
                this.FileName = strName;
                return true;
            }
            finally
            {
                // Runs on cancel and on throw too, so the dialog's COM object is always released.
                Marshal.ReleaseComObject(dlg);
            }
        }
    }
}
