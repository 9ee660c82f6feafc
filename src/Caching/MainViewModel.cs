/*
 * Holds the state behind a photo-organizing view: the open Project, the focused photo, default tag
 * templates and a list of recent folders, and exposes RelayCommands for the view to bind to.
 * OpenProject either loads a saved project file from a folder or scans the folder through the file
 * system service into a new Project seeded with copies of DefaultTags. The commands then tag,
 * rotate and step through photos. Move and Copy hand the project to a PhotoOrganizer, show its
 * result list and rebuild the project from the folder. Close saves the project only when some
 * photo carries a tag, and then records its folder in RecentFolders.
 */
namespace Caching
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Windows;
    using System.Windows.Input;

    using Renmelor.Pixort.Core;
    using Renmelor.Pixort.DomainModel;
    using Renmelor.Pixort.Utility;
    using TransferMode = PhotoOrganizer.TransferMode;

    public class MainViewModel : NotifyPropertyChangedObject, IWorkspace
    {
        private readonly IFileSystemService fileSystemService;

        /// <summary>
        /// Many methods read this field directly. Assign through the Project property so that the
        /// change notification is raised.
        /// </summary>
        private Project project;

        private Photo focusedPhoto;

        /// <summary>
        /// Kept newest first and trimmed to at most 10 distinct entries by AddRecentFolder.
        /// </summary>
        private List<string> recentFolders;

        private ICommand previousCommand;

        private ICommand nextCommand;

        private ICommand rotateCcwCommand;

        private ICommand rotateCwCommand;

        private IFolderScanner dialogService;

        private TrialStatus licenseService;

        private ICommand openExternalCommand;

        private ApplicationSettings applicationSettings;

        /// <summary>
        /// Tag templates that OpenProject copies into every project it builds from a folder scan.
        /// SaveDefaultTags replaces them.
        /// </summary>
        private IEnumerable<Tag> defaultTags;

        private ICommand tagCommand;

        private ICommand executeMoveCommand;

        private ICommand executeCopyCommand;

        /// <summary>
        /// DefaultTags and RecentFolders start as empty collections, so OpenProject's Select and
        /// AddRecentFolder's Insert need no null checks. The commands are built last, after every
        /// service they use has been stored.
        /// </summary>
        public MainViewModel(ApplicationSettings applicationSettings, IFileSystemService fileSystemService, IFolderScanner dialogService, TrialStatus licenseService)
        {
            this.ApplicationSettings = applicationSettings;
            this.fileSystemService = fileSystemService;
            this.DialogService = dialogService;
            this.LicenseService = licenseService;
            this.DefaultTags = new Tag[] { };
            this.RecentFolders = new List<string>();
            this.ConfigureCommands();
        }

        public string Version { get { return ApplicationProperties.ApplicationVersion; } }

        public static bool IsDevVersion
        {
            get
            {
                return false;
            }
        }

        public IFolderScanner DialogService
        {
            get
            {
                return this.dialogService;
            }

            private set
            {
                this.dialogService = value;
            }
        }

        public IEnumerable<Tag> DefaultTags
        {
            get
            {
                return this.defaultTags;
            }

            set
            {
                this.defaultTags = value;
            }
        }

        public Project Project
        {
            get
            {
                return this.project;
            }

            set
            {
                // Compares references, so assigning the same Project instance raises no
                // notification, while an equal but distinct instance does.
                if (ReferenceEquals(value, this.project))
                {
                    return;
                }

                this.project = value;
                this.RaisePropertyChanged("Project");
            }
        }

        public Photo FocusedPhoto
        {
            get
            {
                return this.focusedPhoto;
            }

            set
            {
                // Equals here follows Photo's own equality, so a photo that counts as equal to the
                // current one is not stored and raises no notification.
                if (Equals(value, this.focusedPhoto))
                {
                    return;
                }

                this.focusedPhoto = value;
                this.OnPropertyChanged("FocusedPhoto");
            }
        }

        public IFileSystemService FileSystemService
        {
            get
            {
                return this.fileSystemService;
            }
        }

        public TrialStatus LicenseService
        {
            get
            {
                return this.licenseService;
            }

            private set
            {
                this.licenseService = value;
            }
        }

        public ICommand PreviousCommand
        {
            get
            {
                return this.previousCommand;
            }

            private set
            {
                this.previousCommand = value;
            }
        }

        public ICommand NextCommand
        {
            get
            {
                return this.nextCommand;
            }

            private set
            {
                this.nextCommand = value;
            }
        }

        public ICommand RotateCcwCommand
        {
            get
            {
                return this.rotateCcwCommand;
            }

            private set
            {
                this.rotateCcwCommand = value;
            }
        }

        public ICommand RotateCwCommand
        {
            get
            {
                return this.rotateCwCommand;
            }

            private set
            {
                this.rotateCwCommand = value;
            }
        }

        public ICommand OpenExternalCommand
        {
            get
            {
                return this.openExternalCommand;
            }

            set
            {
                this.openExternalCommand = value;
            }
        }

        public ApplicationSettings ApplicationSettings
        {
            get
            {
                return this.applicationSettings;
            }

            private set
            {
                this.applicationSettings = value;
            }
        }

        public ICommand TagCommand
        {
            get
            {
                return this.tagCommand;
            }

            private set
            {
                this.tagCommand = value;
            }
        }

        public ICommand ExecuteMoveCommand
        {
            get
            {
                return this.executeMoveCommand;
            }

            private set
            {
                this.executeMoveCommand = value;
            }
        }

        public ICommand ExecuteCopyCommand
        {
            get
            {
                return this.executeCopyCommand;
            }

            private set
            {
                this.executeCopyCommand = value;
            }
        }

        [SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        public List<string> RecentFolders
        {
            get
            {
                return this.recentFolders;
            }

            set
            {
                // Equals on a List compares references. Assigning a new list therefore always
                // raises RecentFolders, even with the same contents, while in-place changes such
                // as Insert raise nothing.
                if (Equals(value, this.recentFolders))
                {
                    return;
                }

                this.recentFolders = value;
                this.OnPropertyChanged("RecentFolders");
            }
        }

        /// <summary>
        /// Shared body of the Move and Copy commands, reached only after the user has confirmed.
        /// Organizing runs inside the executer dialog's completion callback. ResetProject then
        /// rescans the root folder, so the view shows what is left there after files were moved or
        /// copied.
        /// </summary>
        private void ExecuteResult(TransferMode transferMode, string processTypeString)
        {
            IScanOperation operation = this.DialogService.CreateExecuterDialog(Strings.ProcessingViewModel_Title, processTypeString, false);
            // Starts empty, so ShowExecutionResult is called only when the organizer returned at least one
            // file.
            IEnumerable<string> results = new string[] { };
            // results is read after OnCompleted returns, so it holds the organizer's output only
            // if the callback has run by then. Otherwise the empty array stays and no result
            // dialog is shown.
            operation.OnCompleted(
                () =>
                    {
                        PhotoOrganizer photoOrganizer = new PhotoOrganizer(this.fileSystemService);
                        results = photoOrganizer.OrganizePhotos(this.project, transferMode);
                    });

            if (results.Any())
            {
                this.DialogService.ShowExecutionResult(results);
            }

            // Runs whether or not any results came back, so the project file is always deleted and
            // the project rebuilt after an organize pass.
            this.ResetProject();
        }

        /// <summary>
        /// OpenExternalCommand gets no CanExecute delegate; its handler checks for a photo itself.
        /// </summary>
        private void ConfigureCommands()
        {
            this.ExecuteMoveCommand = new RelayCommand(
                this.ExecuteMove,
                this.CanExecuteMove);

            this.ExecuteCopyCommand = new RelayCommand(
                this.ExecuteCopy,
                this.CanExecuteCopy);

            this.PreviousCommand = new RelayCommand(
                this.ExecutePrevious,
                this.CanExecutePrevious);

            this.NextCommand = new RelayCommand(
                this.ExecuteNext,
                this.CanExecuteNext);

            this.RotateCcwCommand = new RelayCommand(
                this.ExecuteRotateCcw,
                this.CanExecuteRotateCcw);

            this.RotateCwCommand = new RelayCommand(
                this.ExecuteRotateCw,
                this.CanExecuteRotateCw);

            this.TagCommand = new RelayCommand(
                this.ExecuteSetTag,
                this.CanExecuteSetTag);

            this.OpenExternalCommand = new RelayCommand(this.ExecuteOpenExternal);
        }

        /// <summary>
        /// Deletes the saved project file so that OpenProject cannot reload it, then rebuilds the
        /// project from the folder. Requires Project to be non-null.
        /// </summary>
        private void ResetProject()
        {
            string projectUri = Path.Combine(this.Project.RootFolder, Settings.ProjectFileName);

            if (this.fileSystemService.FileExists(projectUri))
            {
                this.fileSystemService.DeleteFile(projectUri);
            }

            // includeSubfolders is passed as false, so the rebuild scans only the root folder,
            // however the project was first opened.
            this.OpenProject(this.project.RootFolder, false);
        }

        /// <summary>
        /// Moves a single selection one step back through UnsortedPhotos, anchored on the first
        /// selected photo. With unsorted photos [A, B, C] and B selected, index 1 gives A. With A
        /// selected, index 0 leaves the selection unchanged.
        /// </summary>
        private void SelectPreviousPhoto()
        {
            Photo selectedPhoto = this.Project.SelectedPhotos.FirstOrDefault();

            var photos = this.Project.UnsortedPhotos.ToList();

            if (selectedPhoto == null)
            {
                return;
            }

            if (!photos.Contains(selectedPhoto))
            {
                return;
            }

            // The selected photo is guaranteed to be part of the photos list
            int photoIndex = photos.IndexOf(selectedPhoto);

            // We only want to do anything if the photo is not the first photo
            if (photoIndex <= 0)
            {
                return;
            }

            this.Project.SelectedPhotos = new Photo[] { photos[photoIndex - 1] };
        }

        /// <summary>
        /// Mirrors SelectPreviousPhoto, but anchors on the last selected photo. With [A, B, C] and
        /// B selected, index 1 gives C. With C selected, index 2 equals Count - 1, so nothing
        /// changes.
        /// </summary>
        private void SelectNextPhoto()
        {
            Photo selectedPhoto = this.Project.SelectedPhotos.LastOrDefault();
            var photos = this.Project.UnsortedPhotos.ToList();

            if (selectedPhoto == null)
            {
                return;
            }

            if (!photos.Contains(selectedPhoto))
            {
                return;
            }

            // The selected photo is guaranteed to be part of the photos list
            int photoIndex = photos.IndexOf(selectedPhoto);

            // We only want to do anything if the photo is not the last photo
            if (photoIndex >= photos.Count - 1)
            {
                return;
            }

            this.Project.SelectedPhotos = new Photo[] { photos[photoIndex + 1] };
        }

        /// <summary>
        /// tagNumber 0 clears the tag. Values from 1 to the tag count pick a tag by position: with
        /// three project tags, 2 selects the second. A value above the count leaves the tag
        /// unchanged.
        /// </summary>
        private void SetFocusedPhotoTag(int tagNumber)
        {
            if (this.FocusedPhoto == null)
            {
                return;
            }

            if (tagNumber == 0)
            {
                this.FocusedPhoto.Tag = null;
            }
            else if (tagNumber <= this.Project.Tags.Count())
            {
                this.FocusedPhoto.Tag = this.Project.Tags.ElementAt(tagNumber - 1);
            }

            // Saves even when the tag was not changed, as long as a photo is focused.
            this.Project.Save();
        }

        /// <summary>
        /// The saved project file is offered only when it exists. Declining the confirmation or a
        /// PhotoFileIOException while loading leaves project null, and the folder is rescanned
        /// instead.
        /// </summary>
        public void OpenProject(string path, bool includeSubfolders)
        {
            string projectUri = Path.Combine(path, Settings.ProjectFileName);
            Project project = null;
            if (File.Exists(projectUri))
            {
                // The empty catch below swallows only PhotoFileIOException; any other exception
                // from Confirm or LoadObject propagates to the caller.
                try
                {
                    if (this.DialogService.Confirm(
                        Strings.MainViewModel_OpenProject_SerialMessage_Title,
                        Strings.MainViewModel_OpenProject_SerialMessage_Message,
                        Strings.MainViewModel_OpenProject_SerialMessage_One,
                        Strings.MainViewModel_OpenProject_SerialMessage_Two))
                    {
                        project = XmlObjectSerializer.LoadObject<Project>(projectUri);
                    }
                }
                catch (PhotoFileIOException)
                {
                }
            }

            // A successfully loaded project is used as is, and includeSubfolders has no effect.
            if (project != null)
            {
                this.Project = project;
                return;
            }

            Project newProject = null;
            string progressMessage = includeSubfolders ? Strings.MainViewModel_OpenProject_ReExtractMessage : Strings.MainViewModel_OpenProject_ProjectExtractMessage;

            IScanOperation operation = this.DialogService.CreateExecuterDialog(Strings.ProgressDialog_Title, progressMessage, true);
            operation.OnCompleted(
                () =>
                    {
                        // Runs inside the progress dialog's completion callback; newProject stays
                        // null unless this callback has run.
                        IEnumerable<Photo> photos = PhotoBuilder.BuildPhotos(this.fileSystemService.ListFileNames(path, includeSubfolders));
                        newProject = new Project(path, photos);
                        // Each default tag is copied into a new Tag, so later edits to the
                        // project's tags do not change DefaultTags.
                        newProject.Tags = this.DefaultTags
                            .Select(tag => new Tag(tag.Name)
                                               {
                                                   DestinationType = tag.DestinationType,
                                                   DestinationAbsolutePath = tag.DestinationAbsolutePath
                                               })
                            .ToList();
                    });

            // When the dialog is cancelled the current Project is kept unchanged, even though a
            // new one may already have been built.
            if (!operation.IsCancelled)
            {
                this.Project = newProject;
            }
        }

        /// <summary>
        /// Copies each tag of the current project into new Tag objects, so later edits to the
        /// project do not alter the saved defaults. Project must be non-null when the user
        /// confirms.
        /// </summary>
        public void SaveDefaultTags()
        {
            if (this.DialogService.Confirm(Strings.MainViewModel_SaveDefaultTags_Title, Strings.MainViewModel_SaveDefaultTags_SaveMessage))
            {
                this.DefaultTags = this.Project.Tags
                    .Select(tag => new Tag(tag.Name)
                                       {
                                           DestinationType = tag.DestinationType,
                                           DestinationAbsolutePath = tag.DestinationAbsolutePath
                                       })
                    .ToList();
            }
        }

        /// <summary>
        /// A null photo falls back to FocusedPhoto, and with neither present nothing happens. On
        /// steps forward 90 degrees and Off steps back. For example, Deg270 with On wraps to Deg0,
        /// and Deg0 with Off wraps to Deg270. A Rotation value outside these four cases is left as
        /// is.
        /// </summary>
        public void RotatePhoto(ToggleState direction, Photo photo = null)
        {
            if (photo == null)
            {
                photo = this.FocusedPhoto;
            }

            if (photo == null)
            {
                return;
            }

            Rotation rotation = photo.Rotation;
            if (direction == ToggleState.On)
            {
                switch (rotation)
                {
                    case Rotation.Deg0:
                        photo.Rotation = Rotation.Deg90;
                        break;
                    case Rotation.Deg90:
                        photo.Rotation = Rotation.Deg180;
                        break;
                    case Rotation.Deg180:
                        photo.Rotation = Rotation.Deg270;
                        break;
                    case Rotation.Deg270:
                        photo.Rotation = Rotation.Deg0;
                        break;
                }
            }
            else if (direction == ToggleState.Off)
            {
                switch (rotation)
                {
                    case Rotation.Deg0:
                        photo.Rotation = Rotation.Deg270;
                        break;
                    case Rotation.Deg90:
                        photo.Rotation = Rotation.Deg0;
                        break;
                    case Rotation.Deg180:
                        photo.Rotation = Rotation.Deg90;
                        break;
                    case Rotation.Deg270:
                        photo.Rotation = Rotation.Deg180;
                        break;
                }
            }
        }

        /// <summary>
        /// Saves only when at least one photo has a tag, and only then adds the folder to
        /// RecentFolders. A SerializationException from saving is swallowed, and AddRecentFolder is
        /// then skipped.
        /// </summary>
        public void Close()
        {
            try
            {
                Project project = this.Project;
                if (project != null && project.Photos.Any(photo => photo.Tag != null))
                {
                    string projectUri = Path.Combine(project.RootFolder, Settings.ProjectFileName);
                    XmlObjectSerializer.SaveObject(project, projectUri);
                    this.AddRecentFolder();
                }
            }
            catch (SerializationException)
            {
            }
        }

        /// <summary>
        /// The root folder is inserted at the front and duplicates are dropped, keeping the first
        /// occurrence. From [B, A, C], adding A gives [A, B, A, C] and then [A, B, C]. Assigning
        /// the new list raises RecentFolders.
        /// </summary>
        public void AddRecentFolder()
        {
            if (this.Project == null)
            {
                return;
            }

            // Make the recently opened project appear first in the list
            this.RecentFolders.Insert(0, this.project.RootFolder);

            // Get rid of any duplicates and trim the list to the 10 most recent folders
            this.RecentFolders = this.RecentFolders.Distinct().Take(10).ToList();
        }

        private void ExecuteMove(object obj)
        {
            // Declining the confirmation leaves the project and files untouched.
            if (this.DialogService.Confirm(Strings.MainViewModel_Execute_Title, Strings.MainViewModel_Execute_Message))
            {
                this.ExecuteResult(TransferMode.Move, Strings.ProcessType_Move);
            }
        }

        /// <summary>
        /// Enabled only when a project is open and at least one photo is tagged, since untagged
        /// photos give the organizer nothing to do.
        /// </summary>
        private bool CanExecuteMove(object obj)
        {
            return this.Project != null && this.project.Photos.Any(x => x.Tag != null);
        }

        private void ExecuteCopy(object obj)
        {
            if (this.DialogService.Confirm(Strings.MainViewModel_Execute_Title, Strings.MainViewModel_ExecuteCopy_Message))
            {
                this.ExecuteResult(TransferMode.Copy, Strings.ProcessType_Copy);
            }
        }

        private bool CanExecuteCopy(object obj)
        {
            if (this.Project != null)
            {
                return this.project.Photos.Any(x => x.Tag != null);
            }

            return false;
        }

        private void ExecutePrevious(object obj)
        {
            this.SelectPreviousPhoto();
        }

        /// <summary>
        /// Enabled whenever any unsorted photo exists, even when the selection is already at an
        /// end; SelectPreviousPhoto then makes no change.
        /// </summary>
        private bool CanExecutePrevious(object obj)
        {
            if (this.Project != null)
            {
                return this.project.UnsortedPhotos.Any();
            }

            return false;
        }

        private void ExecuteNext(object obj)
        {
            this.SelectNextPhoto();
        }

        /// <summary>
        /// Same test as CanExecutePrevious, so both commands are enabled or disabled together.
        /// </summary>
        private bool CanExecuteNext(object obj)
        {
            if (this.Project != null)
            {
                return this.project.UnsortedPhotos.Any();
            }

            return false;
        }

        private void ExecuteRotateCcw(object obj)
        {
            // A command parameter that is not a Photo becomes null, so RotatePhoto falls back to
            // FocusedPhoto.
            this.RotatePhoto(ToggleState.Off, obj as Photo);
        }

        /// <summary>
        /// Checks only FocusedPhoto, not the command parameter, so the command is disabled whenever
        /// nothing is focused.
        /// </summary>
        private bool CanExecuteRotateCcw(object obj)
        {
            return this.FocusedPhoto != null;
        }

        private void ExecuteRotateCw(object obj)
        {
            this.RotatePhoto(ToggleState.On, obj as Photo);
        }

        private bool CanExecuteRotateCw(object obj)
        {
            return this.FocusedPhoto != null;
        }

        private void ExecuteOpenExternal(object obj)
        {
            // The command parameter may be a Photo. Otherwise, the focused photo is opened.
            Photo photo = obj as Photo ?? this.FocusedPhoto;
            if (photo != null)
            {
                // Opens only the photo's first file. Its path is wrapped in quotes so that a path
                // with spaces reaches the external application as one argument.
                System.Diagnostics.Process.Start(this.ApplicationSettings.ExternalApplicationPath, "\"" + photo.Files.First().Path + "\"");
            }
        }

        private void ExecuteSetTag(object obj)
        {
            // The command parameter's text must parse as an integer, since int.Parse throws
            // FormatException otherwise. The number is then read as a tag position, with 0
            // clearing the tag.
            this.SetFocusedPhotoTag(int.Parse(obj.ToString()));
        }

        private bool CanExecuteSetTag(object obj)
        {
            return this.FocusedPhoto != null;
        }
    }
}
