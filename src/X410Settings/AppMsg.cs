/*
 * Builds the license and restart message strings shown to users, and shows alert or confirmation
 * dialogs in the window that holds a given control. Format constants stay private and are exposed
 * through read-only properties that put in the product name, and in one case a version number,
 * each time they are read. Plain constants are public. Both confirm methods end in the same dialog
 * call, because the callback overload wraps the bool-returning one.
 */
using System.Windows;
using System.Windows.Controls;

using ValvoVia;
using ValvoVia.Controls;
using Telerik.Windows.Controls;

namespace X410Settings;

public static class AppMsg
{
    /// <summary>
    /// In each private format string, {0} is the product name. The properties below fill it in, so
    /// callers never get raw placeholders.
    /// </summary>
    private const   string  _CONST_FMT_StrLicenseActivation_InputDataMsg    = 
        "Please enter the following information as shown on the order confirmation email you received after purchasing a license for {0}.";

    private const   string  _CONST_StrRestartAppFmt                         = 
        "Please restart {0} to have your new license key take full effect.";
    private const   string  _CONST_FMT_StrLicenseKey_ProductVersionTooHigh = 
        "Your license key or activation code cannot be applied to {0} version {1} or higher. Please consider upgrading your license.";
    private const   string  _CONST_FMT_StrLicenseKey_DownloadedSuccessfully = 
        "Your license key is successfully downloaded and stored.\nPlease restart {0} to have your new license key take full effect.";
    private const   string  _CONST_FMT_StrLicenseKey_SavedSuccessfully      =
        "Your license key is successfully stored.\nPlease restart {0} to have your new license key take full effect.";
    private const   string  _CONST_FMT_StrLicenseServer_NoLicenseAvailable  =
        "You've reached the device limit that is set for your license activation code. If you want to activate {0} on this device, please purchase additional licenses.";
    public const    string  LicenseActivation_DataError                     =
        "License activation data error.\nPlease check the information you entered and make sure it's for this software and you've accurately copied or typed in.";
    public const    string  LicenseKey_DataCorrupted                        =
        "Stored license key is invalid or corrupted.\nPlease apply your license activation code again.";
    public const    string  LicenseServer_NoInternet                        =
        "Failed to download a license key for this device.\nPlease make sure the Internet connection is working properly.";
    public const    string  LicenseServer_UnexpectedServerResponse          =
        "Unexpected server response.\nPlease try again later or contact support@telsaza.net for assistance.";

    /// <summary>
    /// {0} is a verb phrase that carries its own trailing space and {1} is the product name, so
    /// "Restarting " plus the name reads "Restarting &lt;name&gt; terminates ...".
    /// </summary>
    private const   string  _CONST_FMT_StrConfirmMsg_AppRestartOrShutDown   =
        "{0}{1} terminates all currently running X-Window apps. Continue?";
    
    public static string LicenseActivation_InputDataMsg => string.Format(_CONST_FMT_StrLicenseActivation_InputDataMsg, 
        "X410");

    /// <summary>
    /// {1} is the result of IChLicenseKey.ExtractMajorVersionNumber applied to "5.0.0", and it is
    /// worked out again on every read of this property.
    /// </summary>
    public static string LicenseKey_ProductVersionTooHigh => string.Format(_CONST_FMT_StrLicenseKey_ProductVersionTooHigh, 
        "X410", IChLicenseKey.ExtractMajorVersionNumber("5.0.0"));

    public static string LicenseKey_DownloadedSuccessfully => string.Format(_CONST_FMT_StrLicenseKey_DownloadedSuccessfully, 
        "X410");
    public static string LicenseKey_SavedSuccessfully =>string.Format(_CONST_FMT_StrLicenseKey_SavedSuccessfully, 
        "X410");

    public static string LicenseServer_NoLicenseAvailable => string.Format(_CONST_FMT_StrLicenseServer_NoLicenseAvailable, 
        "X410");

    public static string ConfirmMsg_AppRestart => string.Format(_CONST_FMT_StrConfirmMsg_AppRestartOrShutDown, 
        "Restarting ", "X410");
    public static string ConfirmMsg_AppShutDown => string.Format(_CONST_FMT_StrConfirmMsg_AppRestartOrShutDown, 
        "Shutting down ", "X410");

    /// <summary>
    /// The dialog's owner window is found by walking up from OwnerCtrl. The null-forgiving operator
    /// means nothing here handles a control that has no Window ancestor.
    /// </summary>
    public static void ShowAlertMessageBox(FrameworkElement OwnerCtrl, string strText, MessageBoxImage enMsgBoxImg, string? strTitle = null)
    {// Error, Warning or Info
        // An explicit title is kept, even an empty one, and only null gets a title chosen from the
        // icon.
        if (strTitle is null)
        {
            strTitle = enMsgBoxImg switch
            {
                MessageBoxImage.Error        => "Error",
                MessageBoxImage.Warning      => "Warning",
                MessageBoxImage.Information => "Information",
                _ => string.Empty,
            };
        }

        // Only an OK button is offered and OK is also the default result, so the returned value is
        // not needed.
        ChMessagePane.ShowInWindow(OwnerCtrl.FindParent<Window>()!, strText, strTitle, enMsgBoxImg, MessageBoxButton.OK, MessageBoxResult.OK);
    }

    public static bool ShowConfirmMessageBox(FrameworkElement OwnerCtrl, string strText, MessageBoxImage enMsgBoxImg, string strTitle = "Confirm")
    {
        // Cancel takes the place that OK has in the alert call. The return below is true only when
        // the result equals OK, so every other result counts as declined.
        var enReturn = ChMessagePane.ShowInWindow(OwnerCtrl.FindParent<Window>()!, 
            strText, strTitle, enMsgBoxImg, MessageBoxButton.OKCancel, MessageBoxResult.Cancel);
        return enReturn == MessageBoxResult.OK;
    }

    public static void ShowConfirmMessageBox(FrameworkElement OwnerCtrl, string strText, MessageBoxImage enMsgBoxImg, EventHandler<WindowClosedEventArgs> OnClosed, string strTitle = "Confirm")
    {
        // The same confirm box; the callback runs before this returns, DialogResult true only for OK.
        bool bConfirmed = ShowConfirmMessageBox(OwnerCtrl, strText, enMsgBoxImg, strTitle);
        // The sender passed is OwnerCtrl itself, not a window, and DialogResult is the only field
        // set on the event args.
        OnClosed(OwnerCtrl, new WindowClosedEventArgs { DialogResult = bConfirmed });
    }
}
