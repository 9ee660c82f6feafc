/*
 * Creates and shows the application's modal WPF dialogs, giving each one MainWindow as owner and
 * centring it on that window. Confirm, ShowTagSettings, ShowReview and ShowExecutionResult block
 * until the user closes the dialog, and so does BrowseFolder's folder picker. CreateExecuterDialog
 * only builds its dialog and returns it for the caller to run. The only shared state is the open
 * review window, which is kept so that CloseReview can close it while ShowReview is still waiting
 * on it.
 */
using Renmelor.Pixort.Ui;
using Renmelor.Pixort.Ui.Controls;
using Renmelor.Pixort.Ui.Dialogs;
using Renmelor.Pixort.Utility;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using Caching;
using FolderBrowser;

namespace Common
{
    public class DialogService : IFolderScanner
    {
        private Window _ReviewWindow;

        public MainWindow MainWindow { get; set; }

        /// <summary>
        /// Throws InvalidOperationException at once when MainWindow is null, since the dialog is
        /// built with that window and also uses it as owner. The dialog is returned without being
        /// shown, and canBeCancelled goes to its constructor.
        /// </summary>
        public IScanOperation CreateExecuterDialog(string title, string description, bool canBeCancelled)
        {
            if (MainWindow == null)
            {
                throw new InvalidOperationException("MainWindow is not set.");
            }

            return new ExecuterDialog(MainWindow,canBeCancelled)
            {
                Title = title,
                ExecuterDescription = { Content = description },
                Owner = MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
        }

        public void ShowExecutionResult(IEnumerable<string> lines)
        {
            var dialog = new ExecutionResultDialog
            {
                DataContext = lines,
                Owner = MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };
            dialog.ShowDialog();
        }

        public bool Confirm(string title, string question, string yesLabel, string noLabel)
        {
            var dialog = new ConfirmationDialog(yesLabel, noLabel)
            {
                Owner = MainWindow,
                Title = title,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                MessageText = { Text = question }
            };

            dialog.ShowDialog();
            // Only a Result equal to true gives true; every other value counts as a no.
            return dialog.Result == true;
        }

        public void ShowTagSettings(NotifyPropertyChangedObject notifyPropertyChangedObject)
        {
            // Only TagEditorViewModel is accepted; any other type ends in the ArgumentException
            // below.
            var settingsModel = notifyPropertyChangedObject as TagEditorViewModel;

            if (settingsModel != null)
            {
                var dialog = new TagSettingsDialog
                {
                    DataContext = notifyPropertyChangedObject,
                    Owner = MainWindow,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                };
                dialog.ShowDialog();
                return;
            }

            throw new ArgumentException("Don't know how to post " + notifyPropertyChangedObject.GetType()+ " on UI thread", "notifyPropertyChangedObject");
        }

        public bool Confirm(string title, string question)
        {
            // Shorthand for the four-argument Confirm with the button labels Yes and No.
            return Confirm(title, question, "Yes", "No");
        }

        public void ShowReview(NotifyPropertyChangedObject notifyPropertyChangedObject)
        {
            PhotoViewer reviewModel = notifyPropertyChangedObject as PhotoViewer;

            if (reviewModel != null)
            {
                ReviewControl panel = new ReviewControl();
                panel.DataContext = notifyPropertyChangedObject;
                // The window stays in the field for as long as ShowDialog blocks, so a call to
                // CloseReview made during that time can close it.
                _ReviewWindow = new ReviewHostWindow(MainWindow, panel);

                _ReviewWindow.ShowDialog();
                // Cleared after the dialog returns, so a later CloseReview does nothing instead of
                // acting on a window that is already closed.
                _ReviewWindow = null;
                return;
            }

            throw new ArgumentException("Don't know how to post " + notifyPropertyChangedObject.GetType() + " on UI thread", "notifyPropertyChangedObject");
        }

        public void CloseReview()
        {
            if (_ReviewWindow != null)
            {
                _ReviewWindow.Close();
            }
        }

        public string BrowseFolder(string existingSelectedFolder)
        {
            // Uses the Windows Forms folder picker, and the using block disposes it on every path,
            // including the early return.
            using (var folderDialog = new System.Windows.Forms.FolderBrowserDialog())
            {
                folderDialog.SelectedPath = existingSelectedFolder;
                if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    return folderDialog.SelectedPath;
                }
            }

            // Reached when the picker is cancelled or closed without a choice, so null means no
            // folder was picked.
            return null;
        }
    }
}
