/*
 * Lets the user edit a list of extra font folder paths in a settings dialog, and keeps track of
 * changes. The paths are loaded into an observable collection that backs the list box. Each change
 * to the collection marks the dialog as modified. Add, move, delete and single-step undo actions
 * come from buttons, keys and a per-item context menu, and a nested helper raises change
 * notifications for the enabled states the view binds to. Saving writes the collection back and
 * sets NeedToRestart. Closing with unsaved edits asks first whether to discard them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ValvoVia;
using ValvoVia.SystemDialogs;
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace X410Settings
{
    public partial class AdditionalFontPathsWindow : RadWindow
    {
        /// <summary>
        /// Shared by the list box, the dialog's handlers and the undo helper, which inserts through
        /// the list box's ItemsSource.
        /// </summary>
        ObservableCollection<string> m_COLL_FontPaths = new ObservableCollection<string>();
        IChListBoxStates m_ListBoxStates;
        /// <summary>
        /// Set by every collection change, cleared only by a save or a confirmed discard, and
        /// checked by OnClosing.
        /// </summary>
        bool m_bIsModified;

        /// <summary>
        /// Becomes true only when a save actually wrote modified paths.
        /// </summary>
        public bool NeedToRestart { get; private set; }

        public AdditionalFontPathsWindow()
        {
            InitializeComponent();

            // The paths are loaded before the change handler is attached, so filling the list
            // neither marks the dialog modified nor moves the selection.
            App.X410Settings.LoadFontPaths(m_COLL_FontPaths);

            m_COLL_FontPaths.CollectionChanged += FontPaths_CollectionChanged;
            FontPathsListBox.ItemsSource = m_COLL_FontPaths;

            m_ListBoxStates = new IChListBoxStates(FontPathsListBox);

            DataContext = m_ListBoxStates;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Delete:
                    // Delete acts only while the list has keyboard focus, so editing keys
                    // elsewhere in the window are left alone; Ctrl+Z below works from anywhere in
                    // the window.
                    if (FontPathsListBox.IsKeyboardFocusWithin)
                    {
                        DeleteSelectedPathItem();
                        e.Handled = true;
                        return;
                    }
                    break;
                case Key.Z:
                    if (Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                    {
                        RestoreLastDeletedItem();
                        e.Handled = true;
                        return;
                    }
                    break;
                case Key.Enter:
                    if (FontPathsListBox.IsKeyboardFocusWithin &&
                            FontPathsListBox.SelectedIndex >= 0)
                    {
                        // The layout is forced so that the selected item's container exists before
                        // it is looked up by index.
                        FontPathsListBox.UpdateLayout();
                        RadListBoxItem listBoxItem = FontPathsListBox.ItemContainerGenerator.ContainerFromIndex(FontPathsListBox.SelectedIndex) as RadListBoxItem;
                        if (listBoxItem != null)
                        {
                            var contextMenu = RadContextMenu.GetContextMenu(listBoxItem);
                            if (contextMenu != null)
                            {
                                // The menu is shown below the selected item for the keyboard, then
                                // placement and target are restored once it closes so a later
                                // right-click opens at the usual place. The resource is
                                // x:Shared="False", so each item has its own menu instance.
                                var oldPlacement = contextMenu.Placement;
                                contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                                contextMenu.PlacementTarget = listBoxItem;
                                void RestorePlacement(object sender, RoutedEventArgs args)
                                {
                                    contextMenu.Closed -= RestorePlacement;
                                    contextMenu.Placement = oldPlacement;
                                    contextMenu.PlacementTarget = null;
                                }
                                contextMenu.Closed += RestorePlacement;
                                contextMenu.IsOpen = true;
                            }
                        }
                        // Enter is consumed whenever the list has focus and a selection, even if
                        // no container or menu was found.
                        e.Handled = true;
                        return;
                    }
                    break;
            }
            // Keys not handled above reach the base class unchanged.
            base.OnPreviewKeyDown(e);
        }


        #region IChListBoxStates
        /// <summary>
        /// Change notifications are raised by hand from Update and SetLastDeletedItem, so the
        /// string names there must match these property names exactly.
        /// </summary>
        private class IChListBoxStates : INotifyPropertyChanged
        {
            RadListBox m_CTRL_SourceListBox;
            /// <summary>
            /// Undo record for one deletion only; -1 and null mean there is nothing to restore.
            /// </summary>
            int m_iLastDeletedItem_INDEX = -1;
            string m_StrLastDeletedItem_PATH = null;


            public bool CanMoveItemUp
            {
                get { return m_CTRL_SourceListBox.SelectedIndex > 0; }
            }

            public bool CanMoveItemDown
            {
                get
                {
                    // For example, with 3 items this is true for index 0 or 1 and false for 2 or
                    // for no selection (-1).
                    return ((m_CTRL_SourceListBox.SelectedIndex >= 0) && (m_CTRL_SourceListBox.SelectedIndex < (m_CTRL_SourceListBox.Items.Count - 1)));
                }
            }

            public bool CanUndoDelete
            {
                get
                {
                    // Both parts must hold, so a record with an empty path never enables undo.
                    return ((m_iLastDeletedItem_INDEX >= 0) && !string.IsNullOrEmpty(m_StrLastDeletedItem_PATH));
                }
            }

            public bool IsItemSelected
            {
                get { return m_CTRL_SourceListBox.SelectedIndex >= 0; }
            }

            public event PropertyChangedEventHandler PropertyChanged;

            public IChListBoxStates(RadListBox SourceListBox)
            {
                m_CTRL_SourceListBox = SourceListBox;
                // Any selection change refreshes all four states.
                m_CTRL_SourceListBox.SelectionChanged += SourceListBox_SelectionChanged;
            }

            public void Update()
            {
                OnPropertyChanged("CanMoveItemUp");
                OnPropertyChanged("CanMoveItemDown");
                OnPropertyChanged("IsItemSelected");
                OnPropertyChanged("CanUndoDelete");
            }

            public void SetLastDeletedItem(int iIndex, string StrPath)
            {
                m_iLastDeletedItem_INDEX = iIndex;
                m_StrLastDeletedItem_PATH = StrPath;
                OnPropertyChanged("CanUndoDelete");
            }

            public void ClearLastDeletedItem()
            {
                SetLastDeletedItem(-1, null);
            }

            public bool RestoreLastDeletedItem()
            {
                if (CanUndoDelete)
                {
                    // Inserting raises an Add change, and the window's handler then clears this
                    // record and selects the index, which is why the index is copied to a local
                    // first.
                    IList<string> IList_DestView = m_CTRL_SourceListBox.ItemsSource as IList<string>;
                    int iLastDeletedItem = m_iLastDeletedItem_INDEX;
                    IList_DestView.Insert(m_iLastDeletedItem_INDEX, m_StrLastDeletedItem_PATH);
                    // The selection is set again here after the handler has already set it for the
                    // Add.
                    m_CTRL_SourceListBox.SelectedIndex = iLastDeletedItem;
                    return true;
                }
                else
                {
                    return false;
                }
            }

            private void SourceListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                Update();
            }

            protected void OnPropertyChanged(PropertyChangedEventArgs e)
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, e);
                }
            }

            protected void OnPropertyChanged(string propertyName)
            {
                OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        /// <summary>
        /// Gives keyboard focus to the selected item's container, or to the list itself with no
        /// focused item when nothing is selected.
        /// </summary>
        private void DoSyncFocusToSelectedPathItem()
        {
            IInputElement CTRL_IInputElement = null;
            if (FontPathsListBox.SelectedIndex >= 0)
            {
                FontPathsListBox.UpdateLayout();
                CTRL_IInputElement = FontPathsListBox.ItemContainerGenerator.ContainerFromIndex(FontPathsListBox.SelectedIndex) as IInputElement;
            }

            FocusManager.SetFocusedElement(FontPathsListBox, CTRL_IInputElement);
            FontPathsListBox.Focus();
        }

        private void SyncFocusToSelectedPathItem()
        {
            // Queued on the dispatcher so it runs after the pending selection and collection
            // updates, when the item container can be generated.
            FontPathsListBox.Dispatcher.InvokeAsync(DoSyncFocusToSelectedPathItem);
        }

        private void AddPathButton_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new ChSelectFolderDialog();
            dialog.Title = "Select a folder that contains X-Window compatible fonts.";
            dialog.AllNonStorageItems = true;
            var bSucceed = dialog.ShowDialog(Window.GetWindow(this));
            if (bSucceed == true)
            {
                var StrPath = dialog.FileName;
                if (string.IsNullOrEmpty(StrPath))
                {
                    return;
                }

                // Check for dup.
                for (var i = m_COLL_FontPaths.Count - 1; i >= 0; i--)
                {
                    if (string.Compare(m_COLL_FontPaths[i], StrPath, System.StringComparison.OrdinalIgnoreCase) == 0)
                    {
                        FontPathsListBox.SelectedIndex = i;
                        return;
                    }
                }

                // Append the new path.
                m_COLL_FontPaths.Add(StrPath);
                // Select the new item.
                FontPathsListBox.SelectedIndex = m_COLL_FontPaths.Count - 1;

                SyncFocusToSelectedPathItem();
            }
        }

        /// <summary>
        /// Any Add through the collection, including an undo, discards the undo record and selects
        /// the inserted item.
        /// </summary>
        private void FontPaths_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if ((e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add) &&
                    (e.NewStartingIndex >= 0))
            {
                m_ListBoxStates.ClearLastDeletedItem();
                FontPathsListBox.SelectedIndex = e.NewStartingIndex;
            }
            m_bIsModified = true;
        }

        private void MoveItemUpButton_Click(object sender, RoutedEventArgs e)
        {
            if (FontPathsListBox.SelectedIndex > 0)
            {
                // Move raises a Move change, which marks the dialog modified but keeps the undo
                // record.
                m_COLL_FontPaths.Move(
                        FontPathsListBox.SelectedIndex,
                        FontPathsListBox.SelectedIndex - 1);
                FontPathsListBox.ScrollIntoView(FontPathsListBox.SelectedIndex);
                // A move may leave SelectedIndex unchanged as far as SelectionChanged is
                // concerned, so the button states are refreshed here.
                m_ListBoxStates.Update();
            }
        }

        private void MoveItemDownButton_Click(object sender, RoutedEventArgs e)
        {
            if (FontPathsListBox.SelectedIndex >= 0 &&
                    FontPathsListBox.SelectedIndex < (m_COLL_FontPaths.Count - 1))
            {
                m_COLL_FontPaths.Move(
                        FontPathsListBox.SelectedIndex,
                        FontPathsListBox.SelectedIndex + 1);
                FontPathsListBox.ScrollIntoView(FontPathsListBox.SelectedIndex);
                m_ListBoxStates.Update();
            }
        }

        private void DeleteSelectedPathItem()
        {
            if (FontPathsListBox.SelectedIndex >= 0)
            {
                var StrSelectedPath = FontPathsListBox.SelectedItem as string;
                var iSelectedIndex = FontPathsListBox.SelectedIndex;

                // The neighbour is chosen before removal: normally the next item, or the previous
                // one when the last item is deleted. With 3 items, deleting index 2 gives 3, which
                // is too large, so index 1; deleting index 0 gives 1. With one item the result is
                // -1 and the selection is left alone.
                var iNewIndex = iSelectedIndex + 1;
                if (iNewIndex >= m_COLL_FontPaths.Count)
                {
                    iNewIndex = m_COLL_FontPaths.Count - 2;
                }
                if (iNewIndex >= 0)
                {
                    FontPathsListBox.SelectedIndex = iNewIndex;
                }

                m_COLL_FontPaths.RemoveAt(iSelectedIndex);

                SyncFocusToSelectedPathItem();

                // The record is set after RemoveAt because a Remove change does not clear it, and
                // an Add change would. The removal can also shift the selected item's index with
                // no selection change, so the button states are refreshed.
                m_ListBoxStates.SetLastDeletedItem(iSelectedIndex, StrSelectedPath);
                m_ListBoxStates.Update();
            }
        }

        /// <summary>
        /// Focus is moved only when an item was actually restored.
        /// </summary>
        private void RestoreLastDeletedItem()
        {
            if (m_ListBoxStates.RestoreLastDeletedItem())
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

        private bool GetSelectedFolderPath(out string StrFolderPath)
        {
            // The selected item is read directly, so the context menu commands act on the current
            // selection.
            StrFolderPath = FontPathsListBox.SelectedItem as string;
            return !string.IsNullOrEmpty(StrFolderPath);
        }

        private void OpenInFileExplorer_MenuClick(object sender, RadRoutedEventArgs e)
        {
            if (GetSelectedFolderPath(out string StrFolderPath))
            {
                try
                {
                    SharedUtil.OpenFolderInFileExplorer(StrFolderPath);
                }
                catch (Exception ex)
                {
                    // The alert shows the exception text, if any, on the first line and the folder
                    // path below it.
                    var StrMessage = StrFolderPath;
                    if (!string.IsNullOrEmpty(ex.Message))
                    {
                        StrMessage = ex.Message + "\n" + StrFolderPath;
                    }
                    AppMsg.ShowAlertMessageBox(this, StrMessage, MessageBoxImage.Error);
                }
            }
        }

        private void CopyToClipboard_MenuClick(object sender, RadRoutedEventArgs e)
        {
            if (GetSelectedFolderPath(out string StrFolderPath))
            {
                System.Windows.Clipboard.SetText(StrFolderPath, TextDataFormat.UnicodeText);
            }
        }

        private void CreateNewFontListingFiles_MenuClick(object sender, RadRoutedEventArgs e)
        {
            if (GetSelectedFolderPath(out string StrFolderPath))
            {
                try
                {
                    // Both index files are deleted, if present, from the chosen folder; the
                    // message tells the user that they will be created again when X410 restarts.
                    var StrFontIndex_ScalableFonts_FILE_PATH = System.IO.Path.Combine(StrFolderPath, "fonts.scale");
                    if (System.IO.File.Exists(StrFontIndex_ScalableFonts_FILE_PATH))
                    {
                        System.IO.File.Delete(StrFontIndex_ScalableFonts_FILE_PATH);
                    }

                    var StrFontIndex_BitmapAndOtherFonts_FILE_PATH = System.IO.Path.Combine(StrFolderPath, "fonts.dir");
                    if (System.IO.File.Exists(StrFontIndex_BitmapAndOtherFonts_FILE_PATH))
                    {
                        System.IO.File.Delete(StrFontIndex_BitmapAndOtherFonts_FILE_PATH);
                    }

                    var StrMessage = string.Format(
                            "'{0}' and '{1}' files will be newly created the next time you restart X410.",
                            "fonts.dir", "fonts.scale");
                    AppMsg.ShowAlertMessageBox(this, StrMessage, MessageBoxImage.Information);
                }
                catch
                {
                    var StrMessage = string.Format(
                            "Failed to delete '{0}' and/or '{1}' file. Please make sure X410 has the right permissions to access the folder.",
                            "fonts.dir", "fonts.scale");
                    AppMsg.ShowAlertMessageBox(this, StrMessage, MessageBoxImage.Error);
                }
            }
        }

        private void DeleteFontPath_MenuClick(object sender, RadRoutedEventArgs e)
        {
            DeleteSelectedPathItem();
        }

        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            if (m_bIsModified)
            {
                // When nothing changed, Save simply closes without writing and leaves
                // NeedToRestart false.
                App.X410Settings.SaveFontPaths(m_COLL_FontPaths);
                NeedToRestart = true;
                // Clearing the flag before Close keeps OnClosing from asking about discarding
                // changes.
                m_bIsModified = false;
            }
            Close();
        }

        protected override bool OnClosing()
        {
            if (m_bIsModified)
            {
                // The discard answer only clears the modified flag from inside the callback.
                AppMsg.ShowConfirmMessageBox(
                        this,
                        "Are you sure you want to discard the changes?",
                        MessageBoxImage.Warning,
                        delegate (object s, WindowClosedEventArgs args)
                        {
                            if (args.DialogResult == true)
                            {
                                m_bIsModified = false;
                            }
                        },
                        "Confirm");
                // The close goes ahead only if the flag is already false when the confirm call
                // returns; otherwise focus goes back to the list and this close is cancelled.
                if (m_bIsModified)
                {
                    FontPathsListBox.Focus();
                    return false;
                }
            }
            return base.OnClosing();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel goes through OnClosing, so unsaved edits still prompt for confirmation.
            Close();
        }
    }
}
