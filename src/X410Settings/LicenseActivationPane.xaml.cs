/*
 * Shows a license activation dialog that displays this device's ID, collects a user ID, license ID
 * and activation code, and applies them. Pressing Apply starts closing the window with OK, but the
 * Closing handler cancels that close until activation succeeds and queues the apply on the UI
 * dispatcher. On success the pane records it and sets DialogResult, which closes the window again
 * without being cancelled. On failure the selected result is cleared and the dialog stays open.
 */
using ValvoVia;
using ValvoVia.Controls;
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace X410Settings
{
	/// <summary>
	/// Interaction logic for LicenseActivationPane.xaml
	/// </summary>
	public partial class LicenseActivationPane : UserControl
	{
		#region members

		/// <summary>
		/// Set only after a successful apply, so the close raised by setting DialogResult is let
		/// through instead of being cancelled and applied again.
		/// </summary>
		private bool	m_bLicenseApplied;

		#endregion

		#region constructor and destructor

		public LicenseActivationPane()
		{
			this.InitializeComponent();

			this.ProdNameTextBlock.Text = "X410";
			this.ProdVerTextBlock.Text = "5.0.0";

			this.MsgTextBlock.Text = AppMsg.LicenseActivation_InputDataMsg;
			// The device ID bytes become lowercase hex split into chunks of 8 characters joined by
			// "-".
			this.DeviceIdTextBlock.Text = ByteUtil.ToHexStringChunks(IChLicenseKey.GetThisDeviceId(),
				8, "-").ToLowerInvariant();
		}

		#endregion

		#region methods

		private void CopyDeviceIdClick(object sender, RoutedEventArgs e)
		{
			// Copies the product name and version on one line, then the device ID, each line
			// ending in CRLF.
			Clipboard.SetText(string.Format("{0} {1}\r\n{2}\r\n",
				this.ProdNameTextBlock.Text, this.ProdVerTextBlock.Text,
				this.DeviceIdTextBlock.Text), TextDataFormat.UnicodeText);
		}

		private async Task<bool> ApplyAsync(ChDialogWindow dlgRoot)
		{
			// An empty field focuses its text box and returns false, so the caller clears the
			// result and the dialog stays open.
			string strUserId = this.UserId_TextBox.Text.Trim();
			if (string.IsNullOrEmpty(strUserId))
			{
				this.UserId_TextBox.Focus();
				return	false;
			}

			string	strLicenseId = this.LicenseId_TextBox.Text.Trim();
			if (string.IsNullOrEmpty(strLicenseId))
			{
				this.LicenseId_TextBox.Focus();
				return	false;
			}

			string	strActivationCode = this.LicActCode_TextBox.Text.Trim();
			if (string.IsNullOrEmpty(strActivationCode))
			{
				this.LicActCode_TextBox.Focus();
				return	false;
			}

			string	? strErrorMsg = null;
			IChLicenseKey.EnumBlobType?	enBlobType = null;

			dlgRoot.ShowBusyIndicator(true);
			try
			{
				enBlobType = await LicenseKeyHelper.ApplyLicenseAsync(strUserId, strLicenseId,
					strActivationCode, "X410", "5.0.0",
					1040u);
			}
			catch (Exception x)
			{
				strErrorMsg = x.Message;
				// An ArgumentException or an empty message is replaced by a generic hint to
				// recheck the entered data.
				if ((x is ArgumentException) || string.IsNullOrEmpty(strErrorMsg))
				{
					strErrorMsg = "License activation data error.\n" +
						"Please check the information you entered and make sure it's for this software and you've accurately copied or typed in.";
				}
			}

			// The exception is caught above, so the busy indicator is hidden on both success and
			// failure.
			dlgRoot.ShowBusyIndicator(false);

			if (!string.IsNullOrEmpty(strErrorMsg))
			{
				AppMsg.ShowAlertMessageBox(this, strErrorMsg, MessageBoxImage.Error);
				return	false;
			}

			// A null blob type falls through to the saved message.
			strErrorMsg = ((enBlobType != null) &&
				(enBlobType.Value == IChLicenseKey.EnumBlobType.LicenseActivationCode)) ?
				AppMsg.LicenseKey_DownloadedSuccessfully: AppMsg.LicenseKey_SavedSuccessfully;
			AppMsg.ShowAlertMessageBox(this, strErrorMsg, MessageBoxImage.Information);

			return	true;
		}

		private async void	ApplyAfloat()
		{
			ChDialogWindow?	dlgRoot = UIHelper.FindParent<ChDialogWindow>(this);
			if (dlgRoot != null)
			{
				if (await this.ApplyAsync(dlgRoot))
				{
					this.m_bLicenseApplied = true;
					dlgRoot.DialogResult = true;
				}
				else
				{
					dlgRoot.ClearSelectedResult();
				}
			}
		}

		/// <summary>
		/// Closing cannot await, so an OK close is cancelled and the apply runs later on the UI
		/// dispatcher.
		/// </summary>
		private void DialogWindow_Closing(object ?sender, CancelEventArgs e)
		{
			ChDialogWindow?	dlg = UIHelper.FindParent<ChDialogWindow>(this);
			if ((dlg != null) &&
				dlg.IsResultSelected(MessageBoxResult.OK) &&
				!this.m_bLicenseApplied)
			{
				e.Cancel = true;

				UIHelper.DispatchToUI(this, ApplyAfloat);
			}
		}

		private bool DoShowInWindow(Window OwnerWindow)
		{
			ChDialogWindow	dlg = new()
			{
				Width = 420, Height = 500,
				MinWidth = 300, MinHeight = 480,
				HideMinimizeButton = true, HideMaximizeButton = true
			};

			dlg.SetTitle("License Activation", OwnerWindow, ResizeMode.CanResize, false);

			dlg.Closing += this.DialogWindow_Closing;

			var	result = dlg.ShowDialog(this,
				ChDialogWindow.ResultItem.Create(MessageBoxResult.OK, "Apply"),
				ChDialogWindow.ResultItem.Create(MessageBoxResult.Cancel));

			if (result == MessageBoxResult.OK)
				return	true;
			else
				return	false;
		}

		public static bool ShowInWindow(Window OwnerWindow)
		{
			LicenseActivationPane	p = new();
			return p.DoShowInWindow(OwnerWindow);
		}

		#endregion
	}
}
