/*
 * Edits an ordered list of extra font folders inside a modal dialog and writes it back to settings
 * only when Save is chosen after a change. The constructor loads saved paths into an observable
 * collection, binds it to the list box and sets a nested state object as DataContext. That object
 * exposes move, delete and undo availability for binding and keeps one level of undo for the last
 * deleted path. Add, move, delete and undo all edit the collection, whose change handler marks the
 * pane modified, and focus returns to the selected row through a deferred dispatcher call. Closing
 * without Save while modified asks the user to confirm discarding.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;

using ValvoVia;
using ValvoVia.Controls;
using ValvoVia.SystemDialogs;


namespace X410Settings
{
    /// <summary>
    /// Interaction logic for AdditionalFontPathsPane.xaml
    /// </summary>
    public partial class AdditionalFontPathsPane : UserControl
    {
        /// <summary>
        /// Bindable flags read live from the list box's selection, refreshed on each
        /// SelectionChanged and on explicit Update calls. It also holds a single remembered
        /// deletion of index and path for undo; an index of -1 means nothing can be restored.
        /// </summary>
        private class IChListBoxStates : INotifyPropertyChanged
        {
            private ListBox m_CTRL_SourceListBox;
            private int m_iLastDeletedItem_INDEX = -1;
            private string m_strLastDeletedItem_PATH;



            public bool CanMoveItemUp
            {
                get { return m_CTRL_SourceListBox.SelectedIndex > 0; }
            }

            public bool CanMoveItemDown
            {
                get {
                    // True only when a row is selected and it is not the last; with three items,
                    // indexes 0 and 1 qualify.
                    return m_CTRL_SourceListBox.SelectedIndex >= 0 &&
                           m_CTRL_SourceListBox.SelectedIndex < m_CTRL_SourceListBox.Items.Count - 1;
                }
            }

            public bool CanUndoDelete
            {
                get { return m_iLastDeletedItem_INDEX >= 0 && !string.IsNullOrEmpty(m_strLastDeletedItem_PATH); }
            }

            public bool IsItemSelected
            {
                get { return m_CTRL_SourceListBox.SelectedIndex >= 0; }
            }



            // PUBLIC SECTION
            /// <summary>
            /// Implements INotifyPropertyChanged::PropertyChanged.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;

            public IChListBoxStates(ListBox SourceListBox)
            {
                m_CTRL_SourceListBox = SourceListBox;
                m_CTRL_SourceListBox.SelectionChanged += this.SourceListBox_SelectionChanged;
            }

            /// <summary>
            /// Raises notifications for all four flags, because their getters read the list box
            /// directly and bindings have no other way to learn that they changed.
            /// </summary>
            public void Update()
            {
                OnPropertyChanged("CanMoveItemUp");
                OnPropertyChanged("CanMoveItemDown");
                OnPropertyChanged("IsItemSelected");
                OnPropertyChanged("CanUndoDelete");
            }

            /// <summary>
            /// Only CanUndoDelete is notified here, since the stored deletion is all that changes.
            /// </summary>
            public void SetLastDeletedItem(int iIndex, string strPath)
            {
                m_iLastDeletedItem_INDEX = iIndex;
                m_strLastDeletedItem_PATH = strPath;
                OnPropertyChanged("CanUndoDelete");
            }

            public void ClearLastDeletedItem()
            {
                this.SetLastDeletedItem(-1, null);
            }

            public bool RestoreLastDeletedItem()
            {
                if (CanUndoDelete && !string.IsNullOrEmpty(m_strLastDeletedItem_PATH))
                {
                    var fontPaths = m_CTRL_SourceListBox.ItemsSource as System.Collections.Generic.IList<string>;
                    // The index is copied first because Insert raises an Add change. The pane's
                    // handler then calls ClearLastDeletedItem, which sets the stored index to -1
                    // before the selection below is applied.
                    int iRestoredIndex = m_iLastDeletedItem_INDEX;
                    // Each later delete replaces the stored entry and each Add clears it, while
                    // Move keeps the count, so the stored index is never past Count when the path
                    // is inserted back.
                    fontPaths.Insert(m_iLastDeletedItem_INDEX, m_strLastDeletedItem_PATH);
                    m_CTRL_SourceListBox.SelectedIndex = iRestoredIndex;
                    return true;
                }
                return false;
            }



            // PRIVATE SECTION
            private void SourceListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                Update();
            }

            protected void OnPropertyChanged(PropertyChangedEventArgs e)
            {
                this.PropertyChanged?.Invoke(this, e);
            }

            protected void OnPropertyChanged(string propertyName)
            {
                this.OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
            }
        } // End of helper class IChListBoxStates



        // Private data items
        private IChListBoxStates m_ListBoxStates;
        ObservableCollection<string> m_COLL_FontPaths
            = new ObservableCollection<string>();
        /// <summary>
        /// Set by any collection change after loading, including moves and adds that are later
        /// deleted again. It gates both the discard prompt and saving.
        /// </summary>
        private bool m_bIsModified;



        /// <summary>
        /// Paths are loaded before the CollectionChanged handler is attached, so the initial fill
        /// neither sets the modified flag nor changes the selection. The state object is created
        /// after ItemsSource is set and becomes the DataContext for bindings.
        /// </summary>
        public AdditionalFontPathsPane()
        {
            InitializeComponent();

            // Load data
            App.X410Settings.LoadFontPaths(m_COLL_FontPaths);

            // Bind dynamic notification of this collection's content change
            m_COLL_FontPaths.CollectionChanged += this.FontPaths_CollectionChanged;

            // Link to visual control
            FontPathsListBox.ItemsSource = m_COLL_FontPaths;

            // Create additional states support object
            m_ListBoxStates = new IChListBoxStates(FontPathsListBox);
            this.DataContext = m_ListBoxStates;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Delete:
                    // Delete acts only while focus is inside the list box; otherwise the key
                    // passes on to the base handling.
                    if (FontPathsListBox.IsKeyboardFocusWithin)
                    {
                        this.DeleteSelectedPathItem();
                        e.Handled = true;
                        return;
                    }
                    break;

                case Key.Z:
                    // Ctrl+Z restores the last deleted path wherever focus is in the pane, and the
                    // key is consumed even if nothing is restored.
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                    {
                        this.RestoreLastDeletedItem();
                        e.Handled = true;
                        return;
                    }
                    break;

                case Key.Enter:
                    if (FontPathsListBox.IsKeyboardFocusWithin &&
                        FontPathsListBox.SelectedIndex >= 0)
                    {
                        // UpdateLayout makes the list box generate item containers, so
                        // ContainerFromIndex can return the selected row's ListBoxItem.
                        FontPathsListBox.UpdateLayout();
                        var selectedItem = FontPathsListBox.ItemContainerGenerator.ContainerFromIndex(FontPathsListBox.SelectedIndex) as ListBoxItem;
                        if (selectedItem != null)
                        {
                            var contextMenu = selectedItem.ContextMenu;
                            if (contextMenu != null)
                            {
                                // Placement and target are set only to open the menu under the
                                // selected row by keyboard, then put back once it closes so
                                // right-click menus still open at the mouse.
                                PlacementMode oldPlacementMode = contextMenu.Placement;
                                contextMenu.Placement = PlacementMode.Bottom;
                                contextMenu.PlacementTarget = selectedItem;
                                void RestorePlacement(object sender, RoutedEventArgs args)
                                {
                                    contextMenu.Closed -= RestorePlacement;
                                    contextMenu.Placement = oldPlacementMode;
                                    contextMenu.PlacementTarget = null;
                                }
                                contextMenu.Closed += RestorePlacement;
                                contextMenu.IsOpen = true;
                            }
                        }
                        // Enter is consumed even when the row has no container or context menu.
                        e.Handled = true;
                        return;
                    }
                    break;
            }

            base.OnPreviewKeyDown(e);
        }

        private void FontPaths_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only adds select the new item and clear the undo entry. This covers both Add from
            // the folder picker and Insert from undo, while moves and removals only mark the pane
            // modified.
            if (e.Action == NotifyCollectionChangedAction.Add &&
                e.NewStartingIndex >= 0)
            {
                if (m_ListBoxStates != null)
                    m_ListBoxStates.ClearLastDeletedItem();
                FontPathsListBox.SelectedIndex = e.NewStartingIndex;
            }
            m_bIsModified = true;
        }

        private void DoSyncFocusToSelectedPathItem()
        {
            ListBoxItem pathItemContainer = null;
            if (FontPathsListBox.SelectedIndex >= 0)
            {
                // A just-added or moved item may have no container yet, so layout is updated
                // before the lookup.
                FontPathsListBox.UpdateLayout();
                pathItemContainer = FontPathsListBox.ItemContainerGenerator.ContainerFromIndex(FontPathsListBox.SelectedIndex) as ListBoxItem;
            }
            // The selected row's container, or null when nothing is selected, is recorded as the
            // list box's focused element before the list box itself takes focus.
            System.Windows.Input.FocusManager.SetFocusedElement(FontPathsListBox, pathItemContainer);
            FontPathsListBox.Focus();
        }

        private void SyncFocusToSelectedPathItem()
        {
            // Runs on a later dispatcher pass, after the current handler and the list box's own
            // handling of the change have finished.
            this.Dispatcher.InvokeAsync(DoSyncFocusToSelectedPathItem);
        }



        private void AddPathButton_Click(object sender, RoutedEventArgs e)
        {
            var clsSelectFolder = new ChSelectFolderDialog()
            {
                Title = "Select a folder that contains X-Window compatible fonts.",
                AllNonStorageItems = true
            };
            // A null dialog result counts as cancel.
            bool blOK = clsSelectFolder.ShowDialog(Window.GetWindow(this)) ?? false;
            if (blOK)
            {
                string strSelectedFolder = clsSelectFolder.FileName;
                if (string.IsNullOrEmpty(strSelectedFolder))
                    return;
                // Paths starting with ::{ are shell parsing names of folders outside the file
                // system, which the picker can return because AllNonStorageItems is set; they are
                // ignored.
                if (strSelectedFolder.StartsWith("::{"))
                    return;

                // Check duplicates
                for (int i = m_COLL_FontPaths.Count - 1; i >= 0; i--)
                {
                    // Comparison ignores case, so C:\Fonts and c:\fonts count as the same folder;
                    // a match only selects the existing row and adds nothing.
                    if (string.Compare(m_COLL_FontPaths[i], strSelectedFolder,
                                       StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        FontPathsListBox.SelectedIndex = i;
                        return;
                    }
                }

                // Add
                m_COLL_FontPaths.Add(strSelectedFolder);
                // The change handler has already selected the new row at Count - 1; focus is then
                // synced to it on a later dispatcher pass.
                FontPathsListBox.SelectedIndex = m_COLL_FontPaths.Count - 1;
                SyncFocusToSelectedPathItem();
            }
        }

        private void MoveItemUpButton_Click(object sender, RoutedEventArgs e)
        {
            if (FontPathsListBox.SelectedIndex > 0)
            {
                m_COLL_FontPaths.Move(FontPathsListBox.SelectedIndex, FontPathsListBox.SelectedIndex - 1);
                FontPathsListBox.ScrollIntoView(FontPathsListBox.SelectedItem);
                // The flags depend on the selected index, which Move changes, so they are
                // refreshed explicitly.
                if (m_ListBoxStates != null)
                    m_ListBoxStates.Update();
            }
        }

        private void MoveItemDownButton_Click(object sender, RoutedEventArgs e)
        {
            if (FontPathsListBox.SelectedIndex >= 0 &&
                FontPathsListBox.SelectedIndex < m_COLL_FontPaths.Count - 1)
            {
                m_COLL_FontPaths.Move(FontPathsListBox.SelectedIndex, FontPathsListBox.SelectedIndex + 1);
                FontPathsListBox.ScrollIntoView(FontPathsListBox.SelectedItem);
                if (m_ListBoxStates != null)
                    m_ListBoxStates.Update();
            }
        }

        private void DeleteSelectedPathItem()
        {
            if (FontPathsListBox.SelectedIndex >= 0)
            {
                string strDelItem = (string)FontPathsListBox.SelectedItem;
                // The next selection is chosen before removal: the row below, or the row above
                // when the last row is deleted. With three rows, deleting index 2 gives i = 3,
                // then 1; deleting index 0 selects index 1, which becomes index 0 after RemoveAt.
                // Deleting the only row gives -1, so the selection is left for the removal to
                // clear.
                int iDelIndex = FontPathsListBox.SelectedIndex, i = iDelIndex;
                // See if there's any item left:
                ++i;
                if (i >= m_COLL_FontPaths.Count)
                {
                    // Go down to last
                    i = m_COLL_FontPaths.Count - 2;
                }
                if (i >= 0)
                {
                    FontPathsListBox.SelectedIndex = i;
                }

                // Removal uses the saved index, since SelectedIndex may already point at the
                // neighbour.
                m_COLL_FontPaths.RemoveAt(iDelIndex);
                this.SyncFocusToSelectedPathItem();

                if (m_ListBoxStates != null)
                {
                    // Stores the removed path with its original index so undo can insert it back
                    // at the same position.
                    m_ListBoxStates.SetLastDeletedItem(iDelIndex, strDelItem);
                    // The removal can shift the selected item's index with no selection change.
                    m_ListBoxStates.Update();
                }
            }
        }

        private void RestoreLastDeletedItem()
        {
            if (m_ListBoxStates != null && m_ListBoxStates.RestoreLastDeletedItem())
            {
                SyncFocusToSelectedPathItem();
            }
        }

        private void DeletePathButton_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelectedPathItem();
        }

        private void UndoDeleteButton_Click(object sender, RoutedEventArgs e)
        {
            RestoreLastDeletedItem();
        }

        private bool GetSelectedFolderPath(out string strFolderPath)
        {
            // When nothing is selected this yields an empty string and false, so the menu handlers
            // do nothing.
            strFolderPath = FontPathsListBox.SelectedItem as string ?? string.Empty;
            return !string.IsNullOrEmpty(strFolderPath);
        }

        private void OpenInFileExplorer_MenuClick(object sender, RoutedEventArgs e)
        {
            if (GetSelectedFolderPath(out string strFolderPath))
            {
                try
                {
                    SharedUtil.OpenFolderInFileExplorer(strFolderPath);
                }
                catch (Exception ex)
                {
                    // The exception message, when present, is shown above the path in the error
                    // box.
                    if (!string.IsNullOrEmpty(ex.Message))
                        strFolderPath = ex.Message + "\n" + strFolderPath;
                    AppMsg.ShowAlertMessageBox(this, strFolderPath, MessageBoxImage.Error);
                }
            }
        }

        private void CopyToClipboard_MenuClick(object sender, RoutedEventArgs e)
        {
            if (GetSelectedFolderPath(out string strFolderPath))
            {
                Clipboard.SetText(strFolderPath, TextDataFormat.UnicodeText);
            }
        }

        private void CreateNewFontListingFiles_MenuClick(object sender, RoutedEventArgs e)
        {
            if (GetSelectedFolderPath(out string strFolderPath))
            {
                try
                {
                    // Both listing files are deleted from the selected folder, and missing ones
                    // are skipped. Any failure shows one error covering both files.
                    string strFontListPath = Path.Combine(strFolderPath, "fonts.scale");
                    if (File.Exists(strFontListPath))
                        File.Delete(strFontListPath);
                    strFontListPath = Path.Combine(strFolderPath, "fonts.dir");
                    if (File.Exists(strFontListPath))
                        File.Delete(strFontListPath);
                    strFontListPath = string.Format("'{0}' and '{1}' files will be newly created the next time you restart X410.",
                                                    "fonts.dir", "fonts.scale");
                    AppMsg.ShowAlertMessageBox(this, strFontListPath, MessageBoxImage.Information);
                }
                catch
                {
                    strFolderPath = string.Format("Failed to delete '{0}' and/or '{1}' file. Please make sure X410 has the right permissions to access the folder.",
                                                  "fonts.dir", "fonts.scale");
                    AppMsg.ShowAlertMessageBox(this, strFolderPath, MessageBoxImage.Error);
                }
            }
        }

        private void DeleteFontPath_MenuClick(object sender, RoutedEventArgs e)
        {
            this.DeleteSelectedPathItem();
        }

        private void DialogWindow_Closing(object sender, CancelEventArgs e)
        {
            // Acts only when the pane is hosted in a dialog window, and closing through Save
            // passes with no prompt.
            var parentWindow = UIHelper.FindParent<ChDialogWindow>(this);
            if (parentWindow == null)
                return;

            // Handle closing without saving cancel
            if (parentWindow.IsResultSelected(MessageBoxResult.OK))
                return;
            // An unmodified list closes without asking. Declining the prompt cancels the close and
            // returns focus to the list; confirming clears the flag, so later checks for this pane
            // no longer prompt.
            if (m_bIsModified)
            {
                if (!AppMsg.ShowConfirmMessageBox(this,
                                                  "Are you sure you want to discard the changes?",
                                                  MessageBoxImage.Warning, "Confirm"))
                {
                    e.Cancel = true;
                    FontPathsListBox.Focus();
                    return;
                }
                m_bIsModified = false;
            }
        }

        private bool DoShowInWindow(Window OwnerWindow)
        {
            var dlg = new ChDialogWindow()
            {
                Width = 500,
                Height = 380,
                HideMinimizeButton = true,
                HideMaximizeButton = true
            };
            dlg.SetTitle("Additional Font Paths", OwnerWindow, ResizeMode.CanResize, false);
            // The closing handler is attached before ShowDialog so that it runs on every close of
            // this dialog.
            dlg.Closing += this.DialogWindow_Closing;

            var resultItems = new ChDialogWindow.ResultItem[]
                              {
                                ChDialogWindow.ResultItem.Create(MessageBoxResult.OK, "Save"),
                                ChDialogWindow.ResultItem.Create(MessageBoxResult.Cancel)
                              };
            // Save maps to OK and Cancel is the default result; a null result counts as Cancel.
            if ((dlg.ShowDialog(this, resultItems, MessageBoxResult.Cancel)
                    ?? MessageBoxResult.Cancel) == MessageBoxResult.OK)
            {
                // Settings are written only when Save follows a change, and the return value tells
                // the caller whether anything was saved.
                if (m_bIsModified)
                {
                    App.X410Settings.SaveFontPaths(m_COLL_FontPaths);
                    m_bIsModified = false;
                    return true;
                }
            }
            return false;
        }

        public static bool ShowInWindow(Window OwnerWindow)
        {
            // Each call creates a fresh pane, so paths are reloaded from settings and unsaved
            // edits from an earlier dialog are not kept.
            var objUCtrl = new AdditionalFontPathsPane();
            return objUCtrl.DoShowInWindow(OwnerWindow);
        }
    }
}
