using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FolderBrowser;
using Renmelor.Pixort.Ui.Controls;

namespace Renmelor.Pixort.Ui
{
    /// <summary>
    /// The program's one window, holding every panel over the workspace model.
    /// </summary>
    public partial class MainWindow : Window
    {
        private readonly WorkspaceViewModel _workspace;

        public MainWindow(WorkspaceViewModel workspace)
        {
            InitializeComponent();
            _workspace = workspace;
            DataContext = workspace;
            // The thumbnail strips drag the project's selection, so they follow the open project.
            workspace.Application.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(workspace.Application.Project))
                {
                    ThumbnailCollectionControl.Project = workspace.Application.Project;
                }
            };
        }

        /// <summary>
        /// Left and Right step through the photos wherever the focus is, before the focused tree,
        /// scroll viewer or button can take the keys.
        /// </summary>
        private void StepKeyDown(object sender, KeyEventArgs e)
        {
            var command = e.Key == Key.Left ? _workspace.Application.PreviousCommand
                : e.Key == Key.Right ? _workspace.Application.NextCommand : null;
            if (command != null)
            {
                if (command.CanExecute(null))
                {
                    command.Execute(null);
                }
                e.Handled = true;
            }
        }

        private void RecentFolderClicked(object sender, RoutedEventArgs e)
        {
            var folder = (e.OriginalSource as MenuItem)?.Header as string;
            if (folder != null && e.OriginalSource != sender)
            {
                // Opened the way a click in the folder tree opens it, so the tree already shows the
                // folder when the workspace asks the tree to refresh.
                FolderPanel.FolderView.SelectNode(folder, true);
            }
        }
    }
}
