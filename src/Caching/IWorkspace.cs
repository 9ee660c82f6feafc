/*
 * Declares the contract for a workspace that holds the open Project and the focused Photo, and
 * raises property-change notifications so that bound views can follow them. It also exposes
 * commands for moving between photos, rotating and opening externally, along with calls to open a
 * project, save default tags and close.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Renmelor.Pixort.Core;
using Renmelor.Pixort.DomainModel;

namespace Caching {
  public interface IWorkspace : INotifyPropertyChanged {
    string Version {
      get;
    }
    Project Project {
      get;
      set;
    }
    Photo FocusedPhoto {
      get;
      set;
    }
    IFileSystemService FileSystemService {
      get;
    }
    /// <summary>
    /// Shows the program's dialogs.
    /// </summary>
    IFolderScanner DialogService {
      get;
    }
    ICommand PreviousCommand {
      get;
    }
    ICommand NextCommand {
      get;
    }
    ICommand RotateCcwCommand {
      get;
    }
    ICommand RotateCwCommand {
      get;
    }
    ICommand OpenExternalCommand {
      get;
    }
    ApplicationSettings ApplicationSettings { get; }

    void OpenProject(string path, bool includeSubfolders);
    void SaveDefaultTags();
    void Close();
  }
}
