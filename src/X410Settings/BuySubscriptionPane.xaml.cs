/*
 * Lists the store add-on SKUs sold for this app in a resizable dialog and lets the user buy the
 * selected one. The constructor starts an asynchronous refresh that queries the Windows Store and
 * wraps each usable SKU in a titled item. The items are sorted with subscriptions first, then by
 * price, and bound to the combo box. A progress bar, buy panel and retry grid are toggled around
 * that refresh. Buying parents the store dialog to the hosting window and lowers its Topmost, and
 * on success closes the hosting window and the application's main window. The store context is
 * created by the first refresh and reused by the purchase path.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.Services.Store;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Windows.Documents;
using ValvoVia;
using ValvoVia.Controls;
using TelsazaSdl;
using WinRT.Interop;


namespace X410Settings
{
    public partial class BuySubscriptionPane: UserControl
    {
        /// <summary>
        /// Pairs a SKU with a display title; ToString returns the title, which is what the combo
        /// box shows for each entry.
        /// </summary>
        private class IChSubscriptionItem
        {
            public string Title { get; private set; }
            public StoreSku StoreSku { get; private set; }

            public IChSubscriptionItem(string strTitle, StoreSku storeSku)
            {
                Title = strTitle;
                StoreSku = storeSku;
            }

            /// <summary>
            /// Returns null for a subscription SKU without SubscriptionInfo, and the refresh drops
            /// such SKUs. A non-subscription SKU uses the first non-empty description line as its
            /// period text. A subscription appends any parenthesised tail of that line, so "Monthly
            /// (7-day trial)" gives "per month (7-day trial)".
            /// </summary>
            public static IChSubscriptionItem? Create(StoreSku storeSku)
			{
				string strPeriod = string.Empty;
                if (storeSku.IsSubscription)
                {
                    if (storeSku.SubscriptionInfo == null)
                        return null;
                    // Builds "per month" for a one-unit period and "per 3 months" for a three-unit
                    // period.
                    strPeriod = string.Format("per {0}{1}{2}", storeSku.SubscriptionInfo.BillingPeriod > 1 ? storeSku.SubscriptionInfo.BillingPeriod.ToString() + " " : "",
                        storeSku.SubscriptionInfo.BillingPeriodUnit.ToString().ToLowerInvariant(),
                        storeSku.SubscriptionInfo.BillingPeriod > 1 ? "s" : "");
                }

                // RemoveEmptyEntries drops blank lines and the empty piece between '\r' and '\n',
                // so index 0 is the first line that has text.
                string[] astrDescLines = storeSku.Description.Split(['\r', '\n'], StringSplitOptions.RemoveEmptyEntries);
                if (astrDescLines != null && astrDescLines.Length > 0)
                {
                    if (string.IsNullOrEmpty(strPeriod))
                        strPeriod = astrDescLines[0];
                    else
                    {
                        int nIndex = astrDescLines[0].IndexOf('(');
                        if (nIndex >= 0)
                            strPeriod += " " + astrDescLines[0].Substring(nIndex);
                    }
                }

                // For example "USD", "$4.99" and "per month" give the title "USD $4.99 per month".
                string strName = string.Format("{0} {1} {2}", storeSku.Price.CurrencyCode, storeSku.Price.FormattedBasePrice, strPeriod);
                return new(strName, storeSku);
            }

            /// <summary>
            /// Parses each formatted price as currency under the current culture. If either parse
            /// throws, it falls back to comparing titles as text, where "$10.00" sorts before
            /// "$9.99" because '1' precedes '9'.
            /// </summary>
            private static int ComparePrice(IChSubscriptionItem Item_1, IChSubscriptionItem Item_2)
            {
                try
                {
					double dPrice_1 = double.Parse(Item_1.StoreSku.Price.FormattedBasePrice, System.Globalization.NumberStyles.Currency);
					double dPrice_2 = double.Parse(Item_2.StoreSku.Price.FormattedBasePrice, System.Globalization.NumberStyles.Currency);
                    return dPrice_1.CompareTo(dPrice_2);
                }
                catch { }
                return string.Compare(Item_1.Title, Item_2.Title);
            }

            /// <summary>
            /// Puts any subscription ahead of any non-subscription. Two items of the same kind are
            /// ordered by price, so a $2.99 monthly plan precedes a $29.99 yearly one.
            /// </summary>
            public static int Compare(IChSubscriptionItem Item_1, IChSubscriptionItem Item_2)
            {
                if (Item_1.StoreSku.IsSubscription)
                {
                    if (!Item_2.StoreSku.IsSubscription)
                        return -1;
                }
                else if (Item_2.StoreSku.IsSubscription)
                    return 1;

                return ComparePrice(Item_1, Item_2);
            }

            public override string ToString()
            {
                return Title;
            }
        }

        // Member variables
        private List<IChSubscriptionItem> m_LST_StoreItems = [];

        /// <summary>
        /// Null until the first refresh creates it; the purchase path throws if it is still null.
        /// </summary>
        private StoreContext? m_ctxStore = null;

        public BuySubscriptionPane()
        {
            InitializeComponent();

            // WPF refuses to set ItemsSource while the Items collection holds entries, so it is
            // emptied before the refresh binds the list.
            SubscriptionComboBox.Items.Clear();
            SubscriptionComboBox.DropDownOpened += SubscriptionComboBox_DropDownOpened;
            SubscriptionComboBox.DropDownClosed += SubscriptionComboBox_DropDownClosed;

            // Fire-and-forget: the constructor returns before the store query finishes, with the
            // progress bar showing meanwhile.
            RefreshStoreItemsAfloat();
        }

        private void SubscriptionComboBox_DropDownOpened(object? sender, EventArgs e)
        {
            // Dims the notes list while the drop-down covers it; closing the drop-down restores
            // full opacity.
            NotesListBox.Opacity = 0.1;
        }

        private void SubscriptionComboBox_DropDownClosed(object? sender, EventArgs e)
        {
            NotesListBox.Opacity = 1.0;
        }

        /// <summary>
        /// Shared by the constructor and the retry button. Hidden keeps the buy panel's layout
        /// space while it is invisible. After the query, an empty list shows the retry grid instead
        /// of the buy panel.
        /// </summary>
        private async void RefreshStoreItemsAfloat()
        {
            BuildSkuListProgressBar.IsEnabled = true;
            BuyNowStackPanel.Visibility = Visibility.Hidden;
            RetryMsgGrid.Visibility = Visibility.Collapsed;

            await Dispatcher.InvokeAsync(async () =>
            {
                await DoRefreshStoreItemsAsync();
                BuildSkuListProgressBar.IsEnabled = false;
                if (m_LST_StoreItems.Count > 0)
                    BuyNowStackPanel.Visibility = Visibility.Visible;
                else
                    RetryMsgGrid.Visibility = Visibility.Visible;
            });
        }

        /// <summary>
        /// Clears and refills the same list instance, unbinding the combo box first. Only products
        /// of kind "Durable" are queried. If the query reports an ExtendedError, the list stays
        /// empty, which leads the caller to show the retry grid.
        /// </summary>
        private async Task DoRefreshStoreItemsAsync()
        {
            if (m_ctxStore == null)
                m_ctxStore = StoreContext.GetDefault();

            SubscriptionComboBox.ItemsSource = null;
            m_LST_StoreItems.Clear();

            StoreProductQueryResult sprqrAsso = await m_ctxStore.GetAssociatedStoreProductsAsync(["Durable"]);
            if (sprqrAsso.ExtendedError == null)
            {
                foreach (KeyValuePair<string, StoreProduct> spKeyVal in sprqrAsso.Products)
                {
                    foreach (StoreSku storeSku in spKeyVal.Value.Skus)
                    {
                        IChSubscriptionItem? item = IChSubscriptionItem.Create(storeSku);
                        if (item != null)
                            m_LST_StoreItems.Add(item);
                    }
                }

                if (m_LST_StoreItems.Count > 0)
                {
                    // Sorting before binding makes index 0 the cheapest subscription, or the
                    // cheapest item when no subscriptions exist.
                    m_LST_StoreItems.Sort(IChSubscriptionItem.Compare);
                    SubscriptionComboBox.ItemsSource = m_LST_StoreItems;
                    SubscriptionComboBox.SelectedIndex = 0;
                }
            }
        }

        private void HyperlinkUri_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Hyperlink ulLink)
                SharedUtil.OpenUrl(ulLink.NavigateUri.OriginalString, true);
        }

        private async void BuyNowButton_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing when no item is selected or no parent window is found.
            if (SubscriptionComboBox.SelectedItem is IChSubscriptionItem item)
			{
                Window? winRoot = UIHelper.FindParent<Window>(this);
                if (winRoot != null)
				{
                    // Topmost is dropped so the store purchase dialog is not covered by this
                    // window, and it is restored only when the purchase does not succeed.
                    bool bWasTopmost = winRoot.Topmost;
					winRoot.Topmost = false;

					ArgumentNullException.ThrowIfNull(m_ctxStore);
					if (await RequestPurchaseAsync(winRoot, m_ctxStore, item.StoreSku))
					{
						// A successful purchase closes both this dialog's window and the main
						// window.
						winRoot.Close();
						Application.Current.MainWindow.Close();
					}
					else
						winRoot.Topmost = bWasTopmost;
				}
			}
        }

        /// <summary>
        /// Returns true only for Succeeded. AlreadyPurchased shows an information message but
        /// returns false. Statuses that reach the default branch, such as a cancelled purchase,
        /// show nothing. Any exception becomes an error message.
        /// </summary>
        private async Task<bool> RequestPurchaseAsync(Window winRoot, StoreContext ctxStore, StoreSku sku)
        {
            string? strMessage = null;
            var msgIcon = MessageBoxImage.Information;
            bool bToClose = false;
            bool bRet = false;

            try
            {
                // Set the Window to manage Store Dialog
                WindowInteropHelper interopHelper = new (winRoot);
                // Desktop apps have no core window for store UI, so the context must be given the
                // WPF window's handle before requesting the purchase.
                InitializeWithWindow.Initialize(ctxStore, interopHelper.Handle);

                // Request the purchase and capture the asynchronous call with Task
                StorePurchaseResult sprRet = await sku.RequestPurchaseAsync();
                switch (sprRet.Status)
                {
                    case StorePurchaseStatus.Succeeded:
                        strMessage = "Microsoft Store has successfully processed your order. Your subscription status will be updated when you restart X410.";
                        bRet = true;
                        bToClose = true;
                        break;
                    case StorePurchaseStatus.AlreadyPurchased:
                        strMessage = "You already own the selected subscription.";
                        break;
                    case StorePurchaseStatus.NetworkError:
                    case StorePurchaseStatus.ServerError:
                        strMessage = "Microsoft Store failed to process your order due to a server or network error. Please try again later.";
                        if (!string.IsNullOrEmpty(sprRet.ExtendedError?.Message))
                            strMessage += $"\n\n({sprRet.ExtendedError.Message})";
                        msgIcon = MessageBoxImage.Error;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception exp)
            {
                strMessage = exp.Message;
                msgIcon = MessageBoxImage.Error;
            }

            if (!string.IsNullOrEmpty(strMessage))
                AppMsg.ShowAlertMessageBox(this, strMessage, msgIcon, winRoot.Title);
            if (bToClose)
                App.X410IntMsg.POST_UpdateSubscriptionStatus();

            return bRet;
        }

        private void RetryButton_Click(object sender, RoutedEventArgs e)
        {
            RefreshStoreItemsAfloat();
        }

        /// <summary>
        /// Hosts this pane in a resizable dialog with minimize and maximize hidden and a single OK
        /// button, returning that dialog's result.
        /// </summary>
        private MessageBoxResult? DoShowInWindow(Window OwnerWindow)
        {
            ChDialogWindow chDialog = new()
            {
                Width = 480,
                Height = 490,
                MinWidth = 400,
                MinHeight = 420,
                HideMinimizeButton = true,
                HideMaximizeButton = true,
            };
            chDialog.SetTitle("X410 Subscription", OwnerWindow, ResizeMode.CanResize);

            return chDialog.ShowDialog(this, MessageBoxButton.OK, MessageBoxResult.OK);
        }

        /// <summary>
        /// Creating the pane starts the store refresh, so the dialog opens with the progress bar
        /// active.
        /// </summary>
        public static MessageBoxResult? ShowInWindow(Window OwnerWindow)
        {
            BuySubscriptionPane pane = new ();
            return pane.DoShowInWindow(OwnerWindow);
        }
    }
}
