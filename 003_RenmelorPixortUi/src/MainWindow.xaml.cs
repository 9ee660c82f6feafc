using System.Windows;
using System.Windows.Controls;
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

        private void RecentFolderClicked(object sender, RoutedEventArgs e)
        {
            var folder = (e.OriginalSource as MenuItem)?.Header as string;
            if (folder != null && e.OriginalSource != sender)
            {
                _workspace.FolderPanelModel.SelectedPath = folder;
            }
        }
    }
}
