/*
 * Activates a license from a user id, license id and activation code, either by blocking on a
 * background task or inside a modal dialog. In the dialog path, DoShowInWindow binds the info as
 * DataContext and starts the activation once the pane loads. ApplyLicenseAsync checks the input,
 * reports progress through the bound properties and holds a cancellation source that the dialog's
 * close path also uses. Success closes the dialog with OK, while a failure leaves it open and
 * shows the error text.
 */
using ValvoVia;
using ValvoVia.Controls;

namespace X410Settings;
public partial class AutoLicenseActivationPane : UserControl
{
	private const string _CONST_strWindowTitle = "X410 License Activation";
	private const string _CONST_strLicenseActivationFailedMsg = "License activation failed due to incomplete or corrupted required information.";

	/// <summary>
	/// Each activation replaces this source, and DisposeCancellationToken clears it, so at most one
	/// source is held at a time.
	/// </summary>
	private CancellationTokenSource? m_cancellationTokenSource;
	private ChDialogWindow? m_DialogWindow;

	public AutoLicenseActivationPane()
	{
		InitializeComponent();
	}

	/// <summary>
	/// The field is detached before cancelling, so a second call finds null and returns false
	/// instead of disposing twice.
	/// </summary>
	private bool DisposeCancellationToken()
	{
		if (m_cancellationTokenSource != null)
		{
			var cts = m_cancellationTokenSource;
			m_cancellationTokenSource = null;
			if (!cts.IsCancellationRequested)
			{
				cts.Cancel();
			}
			cts.Dispose();
			return true;
		}
		return false;
	}

	private void ShowErrorMsg(string strMsg)
	{
		// Only DoShowInWindow sets DataContext, so a silent run changes nothing here.
		if (DataContext is IChLicenseInfo LicenseInfo)
		{
			LicenseInfo.StatusMsg = strMsg;
			LicenseInfo.IsApplying = false;
			if (m_DialogWindow?.FindCommitButton(MessageBoxResult.Cancel) is Button btn)
			{
				btn.Content = "Close";
			}
		}
	}
	/// <summary>
	/// This can be called from a background thread.
	/// </summary>
	private Task<IChLicenseKey.EnumBlobType> DoApplyLicenseAsync(IChLicenseInfo LicenseInfo)
	{
		return LicenseKeyHelper.ApplyLicenseAsync(LicenseInfo.UserId, LicenseInfo.LicenseId, LicenseInfo.ActivationCode, "X410", "5.0.0", 1040);
	}

	private void CloseWindow_SUCCESS()
	{
		ArgumentNullException.ThrowIfNull(m_DialogWindow, nameof(m_DialogWindow));

		m_DialogWindow.Close(MessageBoxResult.OK);
	}

	private async Task ApplyLicenseAsync(IChLicenseInfo LicenseInfo)
	{
		// Inputs are trimmed first, so an id made only of spaces fails here before any background
		// work starts.
		if (string.IsNullOrEmpty(LicenseInfo.UserId) || string.IsNullOrEmpty(LicenseInfo.LicenseId) || string.IsNullOrEmpty(LicenseInfo.ActivationCode))
		{
			throw new Exception(_CONST_strLicenseActivationFailedMsg);
		}

		LicenseInfo.StatusMsg = "Automatic license activation is in progress. Please wait...";
		LicenseInfo.IsApplying = true;

		DisposeCancellationToken();

		var cts = new CancellationTokenSource();
		m_cancellationTokenSource = cts;
		var cancellationToken = cts.Token;
		try
		{
			// Task.Run unwraps the returned task, so this await waits for the whole activation;
			// its result is discarded.
			await Task.Run(() => DoApplyLicenseAsync(LicenseInfo), cancellationToken);
		}
		catch
		{
			// Once the dialog has cancelled the token, an error is swallowed here, so only
			// failures during a live run reach the caller.
			if (!cancellationToken.IsCancellationRequested) throw;
		}
		finally
		{
			DisposeCancellationToken();
			LicenseInfo.IsApplying = false;
		}
	}

	/// <summary>
	/// It is async void so the Loaded handler can start it without awaiting, and the catch stops
	/// failures from escaping unhandled.
	/// </summary>
	private async void ApplyLicenseAfloat(IChLicenseInfo LicenseInfo)
	{
		try
		{
			await ApplyLicenseAsync(LicenseInfo);
            UIHelper.DispatchToUI(this, CloseWindow_SUCCESS);
        }
		catch (Exception ex)
		{
			ShowErrorMsg(Win32Helper.GetErrorMessage(ex));
		}
	}

	private bool DoShowInWindow(Window OwnerWindow, IChLicenseInfo LicenseInfo)
	{
		DataContext = LicenseInfo;
		this.OneTimeEvent_Loaded(() =>
		{
			ApplyLicenseAfloat(LicenseInfo);
		});
		var dlg = new ChDialogWindow()
		{
			Width = 480.0,
			Height = 180.0,
			MinHeight = 0.0,
			HideMinimizeButton = false,
			HideMaximizeButton = true
		};
		dlg.SetTitle(_CONST_strWindowTitle, OwnerWindow, ResizeMode.NoResize, true);
		m_DialogWindow = dlg;
		// This call blocks until the dialog closes, either through CloseWindow_SUCCESS with OK or
		// through the user's Cancel.
		var ret = dlg.ShowDialog(this, [ChDialogWindow.ResultItem.Create(MessageBoxResult.Cancel)], MessageBoxResult.Cancel);
		// Cancels any activation still running when the user closes the dialog early.
		DisposeCancellationToken();
		return ret == MessageBoxResult.OK;
	}

	public static bool ShowInWindow(Window OwnerWindow,
		string strUserId,
		string strLicenseId,
		string strActCode,
		bool bSilent)
	{
		var LicenseInfo = new IChLicenseInfo()
		{
			UserId = strUserId.Trim(),
			LicenseId = strLicenseId.Trim(),
			ActivationCode = strActCode.Trim()
		};

		var paneContent = new AutoLicenseActivationPane();
		if (bSilent)
		{
            // Blocks the caller until the activation ends; any exception, including the
            // empty-field check, makes this return false.
            try { Task.Run(() => paneContent.ApplyLicenseAsync(LicenseInfo)).Wait();	return true; } catch { return false; }
        }
		else
		{
			return paneContent.DoShowInWindow(OwnerWindow, LicenseInfo);
		}
	}

	private class IChLicenseInfo : IChNotifyPropertyChanged
	{
		public required string UserId { get; init; }
		public required string LicenseId { get; init; }
		public required string ActivationCode { get; init; }
		public string StatusMsg { get => m_strStatusMsg; set => SetValue(ref m_strStatusMsg, value); }
		public bool IsApplying { get => m_bIsApplying; set => SetValue(ref m_bIsApplying, value); }

		/// <summary>
		/// Starts as true, so the info reads as applying before the Loaded handler begins the
		/// activation.
		/// </summary>
		private bool m_bIsApplying = true;
		private string m_strStatusMsg = string.Empty;
	}
}
