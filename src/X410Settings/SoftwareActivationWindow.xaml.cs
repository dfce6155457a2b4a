/*
 * A dialog collects a user ID, a license ID and an activation code, and shows this device's ID so
 * the user can copy it. Apply checks the three fields in order, then turns on the busy overlay. It
 * formats the code and picks an async or a synchronous apply path from its blob type, then clears
 * the overlay and reports either the error or the success. On success it sets NeedToRestart and
 * closes, so the caller can read that flag once the dialog has ended.
 */
using System.Windows;
using Telerik.Windows.Controls;
using ValvoVia;
using Telerik.Windows;
using System;

namespace X410Settings
{
	public partial class SoftwareActivationWindow : RadWindow
	{
		private RadBusyIndicator m_CTRL_BusyIndicator;

		/// <summary>
		/// Stays false on cancel or on any error, and is set only after a code or key was applied
		/// without error.
		/// </summary>
		public bool NeedToRestart
		{
			get;
			private set;
		}

		public SoftwareActivationWindow()
		{
			this.InitializeComponent();

			ProdNameTextBlock.Text = "X410";
			ProdVerTextBlock.Text = "4.1.0";
			MsgTextBlock.Text = AppMsg.LicenseActivation_InputDataMsg;
            DeviceIdTextBlock.Text = ByteUtil.ToHexStringChunks(IChLicenseKey.GetThisDeviceId(), 8, "-").ToLowerInvariant();
        }

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private async void ApplyButton_Click(object sender, RoutedEventArgs e)
		{
			var StrUserId = UserId_TextBox.Text.Trim();
			// An empty field stops the apply without a message and moves focus to the first empty
			// field.
			if (string.IsNullOrEmpty(StrUserId))
			{
				UserId_TextBox.Focus();
				return;
			}

			var strLicenseId = LicenseId_TextBox.Text.Trim();
			if (string.IsNullOrEmpty(strLicenseId))
			{
				LicenseId_TextBox.Focus();
				return;
			}

			var strLicActCode = LicActCode_TextBox.Text.Trim();
			if (string.IsNullOrEmpty(strLicActCode))
			{
				LicActCode_TextBox.Focus();
				return;
			}

			var StrErrorMsg = default(string);
			var enBlobType = default(IChLicenseKey.EnumBlobType?);

			ShowBusyIndicator(true);
			try
			{
				// The code is formatted before its type is read, so the type check sees the
				// normalized text.
				strLicActCode = IChLicenseKey.FormatLicenseActivationCode(strLicActCode);
				enBlobType = IChLicenseKey.GetLicenseBlobType(strLicActCode);

				switch (enBlobType)
				{
					case IChLicenseKey.EnumBlobType.LicenseActivationCode:
                        await LicenseKeyHelper.ApplyLicenseActivationCodeAsync(strLicActCode, StrUserId, strLicenseId, "X410", "4.1.0", 1040u);
						break;
					case IChLicenseKey.EnumBlobType.LicenseKey:
						LicenseKeyHelper.ApplyLicenseKey(strLicActCode, StrUserId, strLicenseId, "X410", "4.1.0", 1040u);
						break;
					// An unrecognized or null type goes to the same error box as a thrown
					// exception.
					default:
						StrErrorMsg = "License activation data error.\nPlease check the information you entered and make sure it's for this software and you've accurately copied or typed in.";
						break;
				}
			}
			catch (Exception ex)
			{
				StrErrorMsg = ex.Message;
				// An exception with an empty message falls back to the generic text, so the alert
				// is never blank.
				if (string.IsNullOrEmpty(StrErrorMsg))
				{
					StrErrorMsg = "License activation data error.\nPlease check the information you entered and make sure it's for this software and you've accurately copied or typed in.";
				}
			}
			// Runs after both success and a caught failure, so the window is re-enabled before any
			// message box appears.
			ShowBusyIndicator(false);

			if (!string.IsNullOrEmpty(StrErrorMsg))
			{
				AppMsg.ShowAlertMessageBox(this, StrErrorMsg, MessageBoxImage.Error, null);
				return;
			}

			StrErrorMsg = enBlobType == IChLicenseKey.EnumBlobType.LicenseActivationCode ? AppMsg.LicenseKey_DownloadedSuccessfully : AppMsg.LicenseKey_SavedSuccessfully;
			AppMsg.ShowAlertMessageBox(this, StrErrorMsg, MessageBoxImage.Information, null);

			NeedToRestart = true;
			this.Close();
		}

		private void ShowBusyIndicator(bool bShow)
		{
			// The indicator is built only on first use. It replaces the window content and takes
			// RootGrid as its own content, so the existing layout sits under the overlay.
			if (m_CTRL_BusyIndicator == null)
			{
				m_CTRL_BusyIndicator = new Telerik.Windows.Controls.RadBusyIndicator()
				{
					IsIndeterminate = true,
					BusyContent = "",
					OverlayStyle = (Style)this.Resources["BusyIndicatorOverlayStyle"],
				};
                Content = m_CTRL_BusyIndicator;
                m_CTRL_BusyIndicator.Content = RootGrid;
			}

			this.IsEnabled = !bShow;
			m_CTRL_BusyIndicator.IsBusy = bShow;
		}
        
        private void CopyDeviceIdClick(object sender, RoutedEventArgs e)
        {
            // Puts the product name and version on one line and the device ID on the next, each
            // ending in CRLF.
            Clipboard.SetText($"{ProdNameTextBlock.Text} {ProdVerTextBlock.Text}\r\n{DeviceIdTextBlock.Text}\r\n", TextDataFormat.UnicodeText);
        }
    }
}
