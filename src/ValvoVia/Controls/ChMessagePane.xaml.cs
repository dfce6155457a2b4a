using System;
using System.Windows;
using System.Windows.Controls;

namespace ValvoVia.Controls
{
    /// <summary>
    /// Interaction logic for ChMessagePane.xaml
    /// </summary>
    public partial class ChMessagePane : UserControl
    {
        /// <summary>
        /// ctor
        /// </summary>
        public ChMessagePane()
        {
            InitializeComponent();
        }

        private void Init(string strMessage, MessageBoxImage enIcon)
        {
            this.IconTextBlock.Text = ChMessagePane.GetMessageBoxImageAsGlyph(enIcon);
            // MessageBoxImage.None gives an empty glyph. Collapsing the icon lets the Auto column
            // shrink to zero width.
            this.IconTextBlock.Visibility = String.IsNullOrEmpty(this.IconTextBlock.Text) ? Visibility.Collapsed : Visibility.Visible;
            // The one-element array holds the most recently added TextBlock across callbacks. It
            // starts as null, so blank lines at the start of the message have nothing to pad.
            StringUtil.GetTextLines(strMessage, OnMsgTextLine, new TextBlock[1] { null });
        }

        /// <summary>
        /// Callback for scanning each line of text.
        /// </summary>
        /// <param name="strLine"></param>
        /// <param name="objParam"></param>
        /// <returns></returns>
        private bool OnMsgTextLine(string strLine, bool bHasLineEnd, object objParam)
        {
            bool bContinue = true;
            // objParam must be the one-element TextBlock array passed by Init.
            TextBlock[] tbCtx = objParam as TextBlock[];

            // A blank line creates no TextBlock. It only sets a 6px bottom margin on the previous
            // line. Repeated blank lines overwrite the same margin, so they collapse into one gap.
            if (String.IsNullOrEmpty(strLine))
            {
                // Make last blank line larger (using left property for blank text)
                if (tbCtx[0] != null)
                {
                    tbCtx[0].Margin = new Thickness(0, 0, 0, 6);
                }
            }
            else
            {
                tbCtx[0] = new TextBlock
                {
                    Text = strLine
                };
                this.MsgStackPanel.Children.Add(tbCtx[0]);
            }

            return bContinue;
        }

        /// <summary>
        /// Maps a message box icon ID to an SS glyph.
        /// </summary>
        /// <param name="enIcon"></param>
        /// <returns></returns>
        protected static string GetMessageBoxImageAsGlyph(MessageBoxImage enIcon)
        {
            switch (enIcon)
            {
                case MessageBoxImage.Error:
                    return "\uE783";
                case MessageBoxImage.Question:
                    return "\uE9CE";
                case MessageBoxImage.Warning:
                    return "\uE7BA";
                case MessageBoxImage.None:
                    return string.Empty;
                case MessageBoxImage.Information:
                default:
                    // Information and any value not listed above share this glyph.
                    return "\uE946";
            }
        }

        /// <summary>
        /// Event handler setting window size once loaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DialogWindow_Loaded(object sender, RoutedEventArgs e)
        {
            ChDialogWindow win = sender as ChDialogWindow;
            // Unsubscribing means the resize runs only once, even if Loaded fires again.
            win.Loaded -= DialogWindow_Loaded; // prevent repeated processing :-)

            // Adapt window height to fit text.
            ScrollViewer sv = UIHelper.FindParent<ScrollViewer>(this.ContentRootGrid);
            // Without a ScrollViewer ancestor, the window keeps its initial size.
            if (sv is not null)
            {
                // Window height minus viewport height gives the space used outside the scroll
                // area. Adding the content height and its margins gives the window height needed
                // to show all text. Example: window 160, viewport 80, content 200 with no margins
                // gives 280.
                double dHeightDelta = win.ActualHeight - sv.ViewportHeight
                                    + this.ContentRootGrid.ActualHeight + this.ContentRootGrid.Margin.Top + this.ContentRootGrid.Margin.Bottom;
                // The window only grows. Text that already fits keeps the initial 160.
                if (dHeightDelta > win.ActualHeight)
                {
                    // Rounding up keeps a fractional pixel from being cut off. The result is
                    // capped by this pane's MaxHeight.
                    win.Height = Math.Min(this.MaxHeight, Math.Ceiling(dHeightDelta));
                }
            }
        }

        /// <summary>
        /// Method doing the service for static ShowInWindow.
        /// </summary>
        /// <param name="OwnerWindow"></param>
        /// <param name="strText"></param>
        /// <param name="strTitle"></param>
        /// <param name="enIcon"></param>
        /// <param name="enButtonSet"></param>
        /// <param name="enInitialFocus"></param>
        /// <returns></returns>
        private MessageBoxResult? DoShowInWindow(Window OwnerWindow, string strText, string strTitle = null,
                                                    MessageBoxImage enIcon = MessageBoxImage.Information,
                                                    MessageBoxButton enButtonSet = MessageBoxButton.OK,
                                                    MessageBoxResult enInitialFocus = MessageBoxResult.None)
        {
            // The text panel is filled before the window exists, so it is already laid out when
            // Loaded measures it.
            this.Init(strText, enIcon);

            // MinHeight equals the starting Height, and MaxHeight bounds how far the window can
            // grow.
            ChDialogWindow win = new()
            {
                Width = 400,
                Height = 160,
                MinHeight = 160,
                MaxHeight = 480
            };
            win.SetTitle(strTitle, OwnerWindow, ResizeMode.NoResize);
            win.Loaded += DialogWindow_Loaded;
            return win.ShowDialog(this, enButtonSet, enInitialFocus);
        }

        /// <summary>
        /// Open a modal window containing <ChMessagePane> (or derived) as its content.
        /// If the embedded XAML specifies a height, the window height will remain unchanged.
        /// Otherwise the embedded XAML specifies no height, the dialog window height will adapt to the content.
        /// </summary>
        /// <param name="OwnerWindow">owner</param>
        /// <param name="strText">text</param>
        /// <param name="strTitle">title</param>
        /// <param name="enIcon">icon</param>
        /// <param name="enButtonSet">buttons</param>
        /// <param name="enInitialFocus">initial focus</param>
        /// <returns>input value selected by user (or null if user cancels out of dialog).</returns>
        public static MessageBoxResult? ShowInWindow(Window OwnerWindow, string strText, string strTitle = null,
                                                    MessageBoxImage enIcon = MessageBoxImage.Information,
                                        MessageBoxButton enButtonSet = MessageBoxButton.OK, MessageBoxResult enInitialFocus = MessageBoxResult.None)
        {
            ChMessagePane dlgNotification = new ChMessagePane();
            return dlgNotification.DoShowInWindow(OwnerWindow,
                                            strText, strTitle, enIcon, enButtonSet, enInitialFocus);
        }
    }
}
