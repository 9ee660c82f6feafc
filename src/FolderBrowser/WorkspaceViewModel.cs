/*
 * Acts as the main window's view model: it holds an IWorkspace and builds the folder, unsorted,
 * desk, tags and review panel models around one ThumbnailProvider, which is fed by a quick and a
 * full photo loader queue that are both started in the constructor. Workspace notifications flow
 * inward: when Project changes, the new project is pushed into the folder browser and the four
 * project-bound panels, and the project's UnsortedPhotos changes refresh the two count texts.
 * Choosing a folder in the browser flows the other way: it closes the workspace and opens that
 * folder as a project. The remaining commands set bound layout values, or open and close a
 * fullscreen review through the dialog service.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using System.Windows.Input;
using System.ComponentModel;
using Renmelor.Pixort.Utility;
using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.Core;
using Caching;

namespace FolderBrowser
{
    public class WorkspaceViewModel : NotifyPropertyChangedObject
    {
        /// <summary>
        /// Pixel width of the folder panel at start and after Expand; Collapse sets it to 0, and
        /// Expand is enabled only at exactly 0.
        /// </summary>
        public static readonly double DefaultFolderPanelWidth = 270.0;

        /// <summary>
        /// Star weights for the desk row against the unsorted row's fixed 1 star. When both rows
        /// share one grid, 0.2 gives the desk 0.2/1.2 of the height (about 17%) and 5.0 gives it
        /// 5/6 (about 83%).
        /// </summary>
        public static readonly double SmallDeskStarRatio = 0.2;
        public static readonly double BigDeskStarRatio = 5.0;

        IWorkspace applicationField;

        public IWorkspace Application
        {
            get
            {
                return applicationField;
            }

            private set
            {
                applicationField = value;
            }
        }
        /// <summary>
        /// Window caption is "Pixort" alone with no project, otherwise it adds an en dash and the
        /// project's root folder; it is raised again after each folder selection change.
        /// </summary>
        public string Title
        {
            get
            {
                var title = "Pixort";

                if (Application.Project != null)
                {
                    title += " – " + Application.Project.RootFolder;
                }

                return title;
            }
        }

        FolderBrowserModel folderPanelModelField;

        public FolderBrowserModel FolderPanelModel
        {
            get
            {
                return folderPanelModelField;
            }

            private set
            {
                folderPanelModelField = value;
            }
        }

        UnsortedThumbnailViewModel unsortedPanelModelField;

        public UnsortedThumbnailViewModel UnsortedPanelModel
        {
            get
            {
                return unsortedPanelModelField;
            }

            private set
            {
                unsortedPanelModelField = value;
            }
        }

        DeskViewModel deskPanelModelField;

        public DeskViewModel DeskPanelModel
        {
            get
            {
                return deskPanelModelField;
            }

            private set
            {
                deskPanelModelField = value;
            }
        }

        TagsPanelViewModel sortedPanelModelField;

        public TagsPanelViewModel SortedPanelModel
        {
            get
            {
                return sortedPanelModelField;
            }

            private set
            {
                sortedPanelModelField = value;
            }
        }

        ReviewViewModel selectedPanelModelField;

        public ReviewViewModel SelectedPanelModel
        {
            get
            {
                return selectedPanelModelField;
            }

            private set
            {
                selectedPanelModelField = value;
            }
        }

        ICommand collapseFolderPanelCommandField;

        public ICommand CollapseFolderPanelCommand
        {
            get
            {
                return collapseFolderPanelCommandField;
            }

            private set
            {
                collapseFolderPanelCommandField = value;
            }
        }
        ICommand expandFolderPanelCommandField;

        public ICommand ExpandFolderPanelCommand
        {
            get
            {
                return expandFolderPanelCommandField;
            }

            private set
            {
                expandFolderPanelCommandField = value;
            }
        }

        ICommand smallDeskPanelCommandField;

        public ICommand SmallDeskPanelCommand
        {
            get
            {
                return smallDeskPanelCommandField;
            }

            private set
            {
                smallDeskPanelCommandField = value;
            }
        }
        ICommand bigDeskPanelCommandField;

        public ICommand BigDeskPanelCommand
        {
            get
            {
                return bigDeskPanelCommandField;
            }

            private set
            {
                bigDeskPanelCommandField = value;
            }
        }

        ICommand fullscreenCommandField;

        public ICommand FullscreenCommand
        {
            get
            {
                return fullscreenCommandField;
            }

            private set
            {
                fullscreenCommandField = value;
            }
        }

        ICommand closeFullscreenCommandField;

        public ICommand CloseFullscreenCommand
        {
            get
            {
                return closeFullscreenCommandField;
            }
            set
            {
                closeFullscreenCommandField = value;
            }
        }

        GridLength folderPanelWidthField = new GridLength(DefaultFolderPanelWidth);

        public GridLength FolderPanelWidth
        {
            get
            {
                return folderPanelWidthField;
            }
            set
            {
                // Raising only on a real change keeps two-way bindings from echoing the same value
                // back; GridLength equality compares both the value and the unit type.
                if (value != folderPanelWidthField)
                {
                    folderPanelWidthField = value;
                    OnPropertyChanged("FolderPanelWidth");
                }
            }
        }

        GridLength unsortedPanelHeightField = new GridLength(1.0, GridUnitType.Star);

        public GridLength UnsortedPanelHeight
        {
            get
            {
                return unsortedPanelHeightField;
            }
            set
            {
                if (value != unsortedPanelHeightField)
                {
                    unsortedPanelHeightField = value;
                    OnPropertyChanged("UnsortedPanelHeight");
                }
            }
        }

        /// <summary>
        /// Starts at the Small desk ratio, the same pair of sizes that the Small command sets.
        /// </summary>
        GridLength deskPanelHeightField = new GridLength(SmallDeskStarRatio, GridUnitType.Star);

        public GridLength DeskPanelHeight
        {
            get
            {
                return deskPanelHeightField;
            }
            set
            {
                if (value != deskPanelHeightField)
                {
                    deskPanelHeightField = value;
                    OnPropertyChanged("DeskPanelHeight");
                }
            }
        }

        PhotoLoader thumbnailPhotoLoadQueueField;

        public PhotoLoader ThumbnailPhotoLoadQueue
        {
            get
            {
                return thumbnailPhotoLoadQueueField;
            }

            private set
            {
                thumbnailPhotoLoadQueueField = value;
            }
        }
        PhotoLoader fullResPhotoLoadQueueField;

        public PhotoLoader FullResPhotoLoadQueue
        {
            get
            {
                return fullResPhotoLoadQueueField;
            }

            private set
            {
                fullResPhotoLoadQueueField = value;
            }
        }

        /// <summary>
        /// A new array is built on each read, in the order unsorted, desk, sorted; the review panel
        /// is not included.
        /// </summary>
        public IEnumerable<ThumbnailSelectionModel> ActivablePanels
        {
            get
            {
                return new ThumbnailSelectionModel[] { UnsortedPanelModel, DeskPanelModel, SortedPanelModel };
            }
        }

        public string UnsortedPhotosCountText
        {
            get
            {
                // Without a project, both count texts show empty text rather than zero.
                if (Application.Project == null)
                {
                    return string.Empty;
                }

                return $"Photos: { Application.Project.UnsortedPhotos.Count() }";
            }
        }
        public string SortedPhotosCountText
        {
            get
            {
                if (Application.Project == null)
                {
                    return string.Empty;
                }

                // The sorted count is derived as total minus unsorted, e.g. 120 photos with 45
                // unsorted gives "Photos: 75"; both sequences are enumerated on each read.
                return $"Photos: { Application.Project.Photos.Count() - Application.Project.UnsortedPhotos.Count() }";
            }
        }

        /// <summary>
        /// One thumbnail provider is shared by every panel and by each fullscreen viewer, so all of
        /// them draw on the same two load queues.
        /// </summary>
        readonly ThumbnailProvider imageLoader;

        public WorkspaceViewModel(IWorkspace application)
        {
            Application = application;
            // Subscribed before the panels are built; the handler dereferences the panels, so it
            // relies on Project not changing while this constructor runs.
            Application.PropertyChanged += HandleApplicationPropertyChanged;

            FolderPanelModel = new FolderBrowserModel();
            FolderPanelModel.PropertyChanged += HandleFolderPanelModelPropertyChanged;
            // The scan command lives on the folder panel model but runs this class's handlers,
            // which open the selected folder with subfolders.
            FolderPanelModel.ScanSubfoldersCommand = new RelayCommand(
                    HandleFolderPanelScanSubfoldersButtonClick,
                    HandleFolderPanelScanSubfoldersButtonCanExecute);

            // Both queues are started before the ThumbnailProvider that wraps them is handed to
            // the panels.
            ThumbnailPhotoLoadQueue = new PhotoLoader(ScanMode.Quick);
            ThumbnailPhotoLoadQueue.Start();

            FullResPhotoLoadQueue = new PhotoLoader(ScanMode.Full);
            FullResPhotoLoadQueue.Start();

            imageLoader = new ThumbnailProvider(ThumbnailPhotoLoadQueue, FullResPhotoLoadQueue);
            SelectedPanelModel = new ReviewViewModel(Application, imageLoader);
            UnsortedPanelModel = new UnsortedThumbnailViewModel(imageLoader);

            SortedPanelModel = new TagsPanelViewModel(
                imageLoader,
                new RelayCommand(HandleSortedPanelSaveDefaultTagsButtonClick),
                Application.DialogService);

            DeskPanelModel = new DeskViewModel(imageLoader);

            // Must run before the next line, because FullscreenCommand is null until
            // InitializeCommands creates it and the review panel would otherwise receive null.
            InitializeCommands();

            SelectedPanelModel.FullscreenCommand = FullscreenCommand;
        }

        void InitializeCommands()
        {
            CollapseFolderPanelCommand = new RelayCommand(
                HandleCollapseFolderPanelButtonClick,
                HandleCollapseFolderPanelButtonCanExecute);

            ExpandFolderPanelCommand = new RelayCommand(
                HandleExpandFolderPanelButtonClick,
                HandleExpandFolderPanelButtonCanExecute);

            SmallDeskPanelCommand = new RelayCommand(
                HandleSmallDeskPanelButtonClick);

            BigDeskPanelCommand = new RelayCommand(
                HandleBigDeskPanelButtonClick);

            FullscreenCommand = new RelayCommand(
                HandleFullscreenButtonClick);

            CloseFullscreenCommand = new RelayCommand(
                HandleCloseFullscreenButtonClick);
        }

        /// <summary>
        /// A null or non-Photo command parameter falls back to the focused photo; if that is also
        /// null, nothing opens.
        /// </summary>
        void ShowFullscreen(Photo photo)
        {
            if (photo == null)
            {
                photo = Application.FocusedPhoto;
            }

            if (photo != null)
            {
                // Each call builds a new viewer. Its own fullscreen toggle is the close command,
                // and it copies the review panel's interaction mode only at open time.
                var panel = new PhotoViewer(imageLoader, Application.Project);
                panel.Photo = photo;
                panel.FullscreenCommand = CloseFullscreenCommand;
                panel.IsFullScreen = true;
                panel.InteractionMode = SelectedPanelModel.InteractionMode;

                Application.DialogService.ShowReview(panel);
            }
        }

        void CloseFullscreen()
        {
            Application.DialogService.CloseReview();
        }

        /// <summary>
        /// Reacts only to Project changes: it points the folder browser at the new root and
        /// refreshes it, hands the project to the four bound panels, listens for its UnsortedPhotos
        /// changes, and refreshes both count texts.
        /// </summary>
        void HandleApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Project")
            {
                // Because SelectedPath is set to the new root, any SelectedPath notification this
                // causes compares equal to Project.RootFolder in the folder handler, so the
                // project is not reopened.
                FolderPanelModel.SelectedPath = Application.Project.RootFolder;
                FolderPanelModel.RequestRefresh(true);

                SelectedPanelModel.Project = Application.Project;
                UnsortedPanelModel.Project = Application.Project;
                SortedPanelModel.Project = Application.Project;
                DeskPanelModel.Project = Application.Project;

                // Each new project gets its own subscription. The count texts read
                // Application.Project, not the event sender.
                Application.Project.PropertyChanged += HandleProjectPropertyChanged;

                OnPropertyChanged("UnsortedPhotosCountText");
                OnPropertyChanged("SortedPhotosCountText");
            }
        }
        /// <summary>
        /// Only UnsortedPhotos changes refresh the counts; both texts depend on it, the sorted one
        /// as total minus unsorted.
        /// </summary>
        void HandleProjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "UnsortedPhotos")
            {
                OnPropertyChanged("UnsortedPhotosCountText");
                OnPropertyChanged("SortedPhotosCountText");
            }
        }

        /// <summary>
        /// Turns a folder selection into a project. It acts when no project is open or the root
        /// differs, and only if the directory exists; the workspace is then closed and the folder
        /// opened with the second argument false. Title is raised in every case, even when nothing
        /// was opened.
        /// </summary>
        void HandleFolderPanelModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedPath")
            {
                var rootFolder = FolderPanelModel.SelectedPath;

                if ((Application.Project == null) || (rootFolder != Application.Project.RootFolder))
                {
                    if (Application.FileSystemService.DirectoryExists(rootFolder))
                    {
                        Application.Close();
                        Application.OpenProject(rootFolder, false);
                    }
                }

                OnPropertyChanged("Title");
            }
        }

        /// <summary>
        /// Stops both load queues; nothing in this class starts them again, so loads stay stopped
        /// afterwards.
        /// </summary>
        public void CancelPhotoLoads()
        {
            ThumbnailPhotoLoadQueue.Stop();
            FullResPhotoLoadQueue.Stop();
        }

        /// <summary>
        /// Opens the selected folder with the second argument true, where folder selection passes
        /// false; the command is enabled only while a path is selected.
        /// </summary>
        void HandleFolderPanelScanSubfoldersButtonClick(object parameter)
        {
            Application.OpenProject(FolderPanelModel.SelectedPath, true);
        }
        bool HandleFolderPanelScanSubfoldersButtonCanExecute(object parameter)
        {
            return FolderPanelModel.SelectedPath != null;
        }

        void HandleSortedPanelSaveDefaultTagsButtonClick(object parameter)
        {
            Application.SaveDefaultTags();
        }

        void HandleCollapseFolderPanelButtonClick(object parameter)
        {
            FolderPanelWidth = new GridLength(0.0);
        }
        /// <summary>
        /// Collapse is enabled for any positive width and Expand only at exactly 0, so a width of
        /// 150 can be collapsed but not reset straight to 270.
        /// </summary>
        bool HandleCollapseFolderPanelButtonCanExecute(object parameter)
        {
            return FolderPanelWidth.Value > 0.0;
        }

        void HandleExpandFolderPanelButtonClick(object parameter)
        {
            FolderPanelWidth = new GridLength(DefaultFolderPanelWidth);
        }
        bool HandleExpandFolderPanelButtonCanExecute(object parameter)
        {
            return FolderPanelWidth.Value == 0.0;
        }

        /// <summary>
        /// Both sizes reset the unsorted row to 1 star, so the desk weight is always measured
        /// against 1.
        /// </summary>
        void HandleSmallDeskPanelButtonClick(object parameter)
        {
            UnsortedPanelHeight = new GridLength(1.0, GridUnitType.Star);
            DeskPanelHeight = new GridLength(SmallDeskStarRatio, GridUnitType.Star);
        }
        void HandleBigDeskPanelButtonClick(object parameter)
        {
            UnsortedPanelHeight = new GridLength(1.0, GridUnitType.Star);
            DeskPanelHeight = new GridLength(BigDeskStarRatio, GridUnitType.Star);
        }

        /// <summary>
        /// The binding may pass a Photo; anything else becomes null, which makes ShowFullscreen use
        /// the focused photo.
        /// </summary>
        void HandleFullscreenButtonClick(object parameter)
        {
            ShowFullscreen(parameter as Photo);
        }
        void HandleCloseFullscreenButtonClick(object parameter)
        {
            CloseFullscreen();
        }
    }
}
