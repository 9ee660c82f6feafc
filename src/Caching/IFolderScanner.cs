namespace Caching {
    using System.Collections.Generic;
    using System.Windows;
    using Renmelor.Pixort.Utility;
    /// <summary>
    /// Shows the program's dialogs: progress, results, questions, tag settings, review and folder choice.
    /// </summary>
    public interface IFolderScanner { IScanOperation CreateExecuterDialog(string title, string description, bool canBeCancelled);
        void ShowExecutionResult(IEnumerable<string> lines);
        bool Confirm(string title, string question);
        bool Confirm(string title, string question, string yesLabel, string noLabel);
        void ShowTagSettings(NotifyPropertyChangedObject settingsModel);
        void ShowReview(NotifyPropertyChangedObject reviewModel);
        void CloseReview();
        string BrowseFolder(string existingSelectedFolder); }
}
