using System;
using System.Collections.Generic;
using System.IO;
using Caching;
using Renmelor.Pixort.Utility;

namespace Pixort.Tests
{
    /// <summary>
    /// A fresh folder on disk with the given files, removed when the test ends.
    /// </summary>
    public sealed class TestFolder : IDisposable
    {
        public TestFolder(params string[] files)
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "pixort-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
            foreach (var file in files)
            {
                Write(file, file);
            }
        }

        public string Path { get; }

        public string Combine(params string[] parts)
        {
            var all = new List<string> { Path };
            all.AddRange(parts);
            return System.IO.Path.Combine(all.ToArray());
        }

        public void Write(string file, string text)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Combine(file)));
            File.WriteAllText(Combine(file), text);
        }

        public void Dispose()
        {
            Directory.Delete(Path, true);
        }
    }

    /// <summary>
    /// The dialog service as a test sees it: every question gets the same answer, the work of a
    /// progress dialog runs at once, and the result lines are kept.
    /// </summary>
    public class AnsweringScanner : IFolderScanner, IScanOperation
    {
        public bool Answer { get; set; } = true;
        public int Questions { get; private set; }
        public List<string> Results { get; } = new List<string>();
        public bool IsCancelled { get; set; }

        public IScanOperation CreateExecuterDialog(string title, string description, bool canBeCancelled) { return this; }
        public void OnCompleted(Action callback) { callback(); }
        public void ShowExecutionResult(IEnumerable<string> lines) { Results.AddRange(lines); }
        public bool Confirm(string title, string question) { Questions++; return Answer; }
        public bool Confirm(string title, string question, string yesLabel, string noLabel) { Questions++; return Answer; }
        public void ShowTagSettings(NotifyPropertyChangedObject settingsModel) { }
        public void ShowReview(NotifyPropertyChangedObject reviewModel) { }
        public void CloseReview() { }
        public string Folder { get; set; }
        public string BrowseFolder(string existingSelectedFolder) { return Folder; }
    }
}
