/*
 * Builds an about pane that lists bundled open-source projects and shows each one's license text
 * on request, inside a modal dialog with a single OK button. The constructor parses a resource
 * list file into project items and binds them to an items control. Each item reads its license
 * text lazily from a resource named after its file name. Clicking a project title opens its
 * homepage, the license button swaps the main grid for a license view, and the close button swaps
 * back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Resources;

using ValvoVia;
using ValvoVia.Controls;


namespace X410Settings
{
    /// <summary>
    /// Interaction logic for AboutPane.xaml
    /// </summary>
    public partial class AboutPane : UserControl
    {
        /// <summary>
        /// One list entry. Name, HomepageUrl and FileName are fixed at construction, while
        /// LicenseText is read from resources only when a binding first asks for it.
        /// </summary>
        private class IChOpensourceProjectItem
        {
            private string m_strLicenseText;

            public string Name { get; }

            public string HomepageUrl { get; }

            public string FileName { get; }

            public string LicenseText => LoadLicenseText();

            public IChOpensourceProjectItem(string strName,
                                            string strHomepageUrl,
                                            string strFileName)
            {
                Name = strName;
                HomepageUrl = strHomepageUrl;
                FileName = strFileName;
            }



            // PRIVATE SECTION
            private string LoadLicenseText()
            {
                // The field stays null when no resource stream comes back, so a later read tries
                // again; callers still get an empty string rather than null.
                if (m_strLicenseText == null)
                {
                    // A FileName of abc maps to the relative resource path
                    // opensource-projects/abc.txt.
                    Uri uriLicense = new Uri(string.Format("opensource-projects/{0}.txt", FileName), UriKind.Relative);
                    StreamResourceInfo infoLicense = Application.GetResourceStream(uriLicense);
                    if (infoLicense != null)
                    {
                        using (var sr = new StreamReader(infoLicense.Stream, Encoding.UTF8))
                        {
                            m_strLicenseText = sr.ReadToEnd() ?? string.Empty;
                        }
                    }
                }
                return m_strLicenseText ?? string.Empty;
            }
        } // End of helper class IChOpensourceProjectItem



        // Private data items
        List<IChOpensourceProjectItem> m_LIST_OpensourceProjects
            = new List<IChOpensourceProjectItem>();



        public AboutPane()
        {
            InitializeComponent();

            // The list is filled before it becomes ItemsSource, because List<T> raises no change
            // notifications and items added later would not appear.
            LoadOpenSourceProjectList();

            OpenSourceProjects_ItemsControl.ItemsSource = m_LIST_OpensourceProjects;

            AppInfoStackPanel.Cursor = Cursors.Hand;
            AppInfoStackPanel.ToolTip = string.Format("Click to open {0}", "https://app-home.example");
            AppInfoStackPanel.MouseDown += this.AppInfoStackPanel_MouseDown;
        }

        private void AppInfoStackPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            SharedUtil.OpenUrl("https://app-home.example", true);
        }

        private void LoadOpenSourceProjectList()
        {
            /*
             * File format:
             * 
                Name
                https://homepage-url
                license-file-name

                Name
                https://homepage-url
                license-file-name
             *
             */
            Uri uriFileList = new Uri("opensource-projects/_list.txt", UriKind.Relative);
            StreamResourceInfo infoFileList = Application.GetResourceStream(uriFileList);
            if (infoFileList != null)
            {
                using (var sr = new StreamReader(infoFileList.Stream, Encoding.UTF8))
                {
                    string strChunk;
                    // Collects the three lines of one record in order: name, homepage URL and
                    // license file name.
                    string[] arrProjectData = new string[3];

                    int iDataIDX = 0;
                    while ((strChunk = sr.ReadLine()) != null)
                    {
                        // Blank lines before a record starts are skipped as separators. A blank
                        // line after one or two fields of a record stops parsing, and those fields
                        // are not added.
                        if (string.IsNullOrEmpty(strChunk))
                        {
                            if (iDataIDX > 0)
                                break;
                            continue;
                        }
                        arrProjectData[iDataIDX++] = strChunk;
                        // After the third field a project is added and the index resets, so six
                        // non-blank lines give two projects. A trailing record of fewer than three
                        // lines is dropped when the stream ends.
                        if (iDataIDX == arrProjectData.Length)
                        {
                            m_LIST_OpensourceProjects.Add(
                                new IChOpensourceProjectItem(arrProjectData[0],
                                                             arrProjectData[1],
                                                             arrProjectData[2]));
                            iDataIDX = 0;
                        }
                    }
                }
            }
        }



        // PRIVATE SECTION
        private IChOpensourceProjectItem GetAsOpensourceProjectItem(object objSender)
        {
            // Each row's DataContext is its project, so the clicked element carries it; any other
            // sender yields null.
            return (objSender as FrameworkElement)?.DataContext as IChOpensourceProjectItem;
        }

        private void TitlePanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                var prjItem = GetAsOpensourceProjectItem(sender);
                // Marked handled before the null check, so the mouse-down is consumed even when no
                // project is found.
                e.Handled = true;
                if (prjItem == null)
                    return;
                // A Win32Exception raised while opening the homepage is caught and ignored, so the
                // click then has no further effect.
                SharedUtil.OpenUrl(prjItem.HomepageUrl, true);
            }
            catch (Win32Exception)
            { }
        }

        private void LicenseButton_Click(object sender, RoutedEventArgs e)
        {
            var prjItem = GetAsOpensourceProjectItem(sender);
            if (prjItem == null)
                return;

            // Show license
            SelectedProject_ContentControl.Content = prjItem;
            // The project becomes the license view's Content, so its LicenseText binding triggers
            // the lazy load; the main grid is collapsed so only one view shows.
            SelectedProject_ContentControl.Visibility = Visibility.Visible;
            MainContentGrid.Visibility = Visibility.Collapsed;
        }

        private void CloseLicenseButton_Click(object sender, RoutedEventArgs e)
        {
            SelectedProject_ContentControl.Content = null;
            SelectedProject_ContentControl.Visibility = Visibility.Collapsed;
            MainContentGrid.Visibility = Visibility.Visible;
        }

        private void LicenseTextBlock_TargetUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // When the license text binding updates, the enclosing ScrollViewer goes back to the
            // top, so a newly opened license does not keep the previous one's scroll offset.
            var scrollContainer = (sender as FrameworkElement)?.Parent as ScrollViewer;
            if (scrollContainer != null)
            {
                scrollContainer.ScrollToVerticalOffset(0);
            }
        }

        private MessageBoxResult? DoShowInWindow(Window OwnerWindow)
        {
            var dlg = new ChDialogWindow()
            {
                Width = 400,
                Height = 360,
                HideMinimizeButton = true,
                HideMaximizeButton = true
            };
            dlg.SetTitle(null, OwnerWindow, ResizeMode.CanResize, false);
            // The pane itself is the dialog content, with OK as both the only button and the
            // default result.
            return dlg.ShowDialog(this,
                                  MessageBoxButton.OK,
                                  MessageBoxResult.OK);
        }

        public static MessageBoxResult? ShowInWindow(Window OwnerWindow)
        {
            // Each call builds a new pane, so the project list is parsed again from resources.
            var objUCtrl = new AboutPane();
            return objUCtrl.DoShowInWindow(OwnerWindow);
        }
    }
}
