/*
 * Handles the top panel's About, Help and Settings actions. About and Settings climb the visual
 * tree to the enclosing MainWindow, which owns their modal dialogs. Both read from the
 * WorkspaceViewModel that must be this panel's DataContext. Help opens a local help file.
 */
using Renmelor.Pixort.Ui.Dialogs;
using Renmelor.Pixort.Utility;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Navigation;
using Common;
using FolderBrowser;

namespace Renmelor.Pixort.Ui.Panels
{
    /// <summary>
    /// Interaction logic for TopPanel.xaml
    /// </summary>
    public partial class TopPanel 
    {
        public TopPanel()
        {
            InitializeComponent();
        }

        void AboutClicked(object sender, RoutedEventArgs routedEventArgs)
        {
            var parent = VisualTreeHelper.GetParent(this);
            // Walks up the parents until a MainWindow is reached; the panel must sit inside one,
            // because the walk has no other exit.
            while (!(parent is MainWindow))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            // DataContext must be a WorkspaceViewModel; the about dialog receives the same context.
            var versionString = (DataContext as WorkspaceViewModel).Application.Version;
            var dialog = new AboutDialog(versionString)
            {
                Owner = parent as MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                DataContext = DataContext
            };

            dialog.ShowDialog();
        }

        void HelpClicked(object sender, RequestNavigateEventArgs e)
        {
            // Help.chm is tried before Help.pdf; both are relative paths, so File.Exists resolves
            // them against the process's current directory.
            var filePath = new[] { "Help.chm", "Help.pdf" }.FirstOrDefault(f=>File.Exists(f));
            if (filePath != null)
            {
                Process.Start(filePath);
            }
            else
            {
                MessageBox.Show("The Help file is missing from the installation", "Help File Missing", MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            }
        }

        void SettingsClicked(object sender, RequestNavigateEventArgs e)
        {
            var parent = VisualTreeHelper.GetParent(this);
            while (!(parent is MainWindow))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            var dialog = new SettingsDialog
            {
                Owner = parent as MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                DataContext = (DataContext as WorkspaceViewModel).Application.ApplicationSettings
            };

            dialog.ShowDialog();
        }
    }
}
