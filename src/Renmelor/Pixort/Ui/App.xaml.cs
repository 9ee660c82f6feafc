using System;
using System.IO;
using System.Linq;
using System.Windows;
using Caching;
using Common;
using FolderBrowser;
using Renmelor.Pixort.Core;
using Renmelor.Pixort.Ui.Dialogs;
using Support;

namespace Renmelor.Pixort.Ui
{
    /// <summary>
    /// Starts the program: the trial check first, then the saved state, the models and the main
    /// window; on close the project and the state are saved.
    /// </summary>
    public partial class App : Application
    {
        private static readonly string DataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Renmelor\Pixort");
        private static readonly string StateFile = Path.Combine(DataFolder, "State.xml");

        private PersistedState _state;
        private MainViewModel _application;
        private WorkspaceViewModel _workspace;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            DispatcherUnhandledException += (s, args) =>
            {
                new CrashDialog(args.Exception).ShowDialog();
                args.Handled = true;
                Shutdown();
            };

            var trial = new RegistrySettingsStore(@"Software\Renmelor\Pixort\License", @"Software\Renmelor\Pixort\Install", DataFolder);
            if (trial.CurrentState == TaskState.Done)
            {
                new LicenseDialog(trial).ShowDialog();
                if (trial.CurrentState == TaskState.Done)
                {
                    Shutdown();
                    return;
                }
            }

            _state = LoadState(StateFile);
            var dialogService = new DialogService();
            _application = new MainViewModel(_state.ApplicationSettings, new FileSystem(), dialogService, trial)
            {
                DefaultTags = _state.DefaultTags,
                RecentFolders = _state.RecentFolders.ToList()
            };
            _workspace = new WorkspaceViewModel(_application);
            _workspace.SelectedPanelModel.IsPanMode = _state.IsPanMode;

            var window = new MainWindow(_workspace)
            {
                Width = _state.WindowSize.Width,
                Height = _state.WindowSize.Height,
                Left = _state.WindowPosition.X,
                Top = _state.WindowPosition.Y,
                WindowState = _state.IsMaximized ? WindowState.Maximized : WindowState.Normal
            };
            window.Closing += (s, args) => SaveOnClose(window);
            dialogService.MainWindow = window;
            MainWindow = window;
            ShutdownMode = ShutdownMode.OnMainWindowClose;
            window.Show();

            _workspace.FolderPanelModel.SelectedPath = _state.LastFolderPath;
        }

        /// <summary>
        /// The saved state, or a fresh one when there is none or it cannot be read.
        /// </summary>
        private static PersistedState LoadState(string path)
        {
            try
            {
                return File.Exists(path) ? XmlObjectSerializer.LoadObject<PersistedState>(path) : new PersistedState();
            }
            catch (PhotoFileIOException)
            {
                return new PersistedState();
            }
        }

        private void SaveOnClose(Window window)
        {
            _application.Close();
            _workspace.CancelPhotoLoads();

            _state.WindowSize = window.RestoreBounds.Size;
            _state.WindowPosition = window.RestoreBounds.TopLeft;
            _state.IsMaximized = window.WindowState == WindowState.Maximized;
            _state.LastFolderPath = _application.Project == null ? _state.LastFolderPath : _application.Project.RootFolder;
            _state.DefaultTags = _application.DefaultTags;
            _state.IsPanMode = _workspace.SelectedPanelModel.IsPanMode;
            _state.RecentFolders = _application.RecentFolders;
            _state.ApplicationSettings = _application.ApplicationSettings;

            Directory.CreateDirectory(DataFolder);
            XmlObjectSerializer.SaveObject(_state, StateFile);
        }
    }
}
