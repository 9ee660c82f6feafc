namespace Caching {
    /// <summary>
    /// The titles and messages the main view model shows.
    /// </summary>
    public static class Strings
    {
        public const string ProgressDialog_Title = "Please wait";
        public const string ProcessingViewModel_Title = "Sorting photos";
        public const string ProcessType_Move = "Moving the tagged photos into their tag folders...";
        public const string ProcessType_Copy = "Copying the tagged photos into their tag folders...";
        public const string MainViewModel_OpenProject_SerialMessage_Title = "Saved project";
        public const string MainViewModel_OpenProject_SerialMessage_Message = "This folder holds a saved project. Do you want to open it?";
        public const string MainViewModel_OpenProject_SerialMessage_One = "Open it";
        public const string MainViewModel_OpenProject_SerialMessage_Two = "Scan again";
        public const string MainViewModel_OpenProject_ProjectExtractMessage = "Looking for photos in the folder...";
        public const string MainViewModel_OpenProject_ReExtractMessage = "Looking for photos in the folder and its subfolders...";
        public const string MainViewModel_SaveDefaultTags_Title = "Default tags";
        public const string MainViewModel_SaveDefaultTags_SaveMessage = "Use this project's tags as the default tags of new projects?";
        public const string MainViewModel_Execute_Title = "Sort photos";
        public const string MainViewModel_Execute_Message = "Move every tagged photo into its tag's folder?";
        public const string MainViewModel_ExecuteCopy_Message = "Copy every tagged photo into its tag's folder?";
    }
}
