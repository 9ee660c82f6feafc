// Stand-in for the outside LogicNP FolderView control, which no registry serves: a plain WPF tree
// of the machine's drives and folders, each folder's subfolders loaded when it is opened.
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace LogicNP.FolderViewControl
{
    /// <summary>
    /// A folder tree: SelectNode opens the tree down to a path, AfterSelect tells of the node the
    /// user selects, and Reload follows each time the tree is filled.
    /// </summary>
    public class FolderViewWPF : TreeView
    {
        public FolderViewWPF()
        {
            LoadDrives();
            Loaded += (s, e) => Reload?.Invoke(this, EventArgs.Empty);
            SelectedItemChanged += (s, e) =>
            {
                var node = e.NewValue as FolderViewNode;
                if (node != null)
                {
                    AfterSelect?.Invoke(this, new FolderViewEventArgs(node));
                }
            };
        }

        public event EventHandler Reload;

        public event EventHandler<FolderViewEventArgs> AfterSelect;

        public FolderViewNode SelectedNode
        {
            get { return SelectedItem as FolderViewNode; }
            // The panel only clears the selection, by setting null.
            set
            {
                var selected = SelectedItem as FolderViewNode;
                if (selected != null && value == null)
                {
                    selected.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Reads the drives anew, selects the node that was selected and raises Reload.
        /// </summary>
        public void RefreshTree()
        {
            var path = SelectedNode == null ? null : SelectedNode.Path;
            LoadDrives();
            if (path != null)
            {
                SelectNode(path, true);
            }
            Reload?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Opens the tree down to the folder of the path and selects it; false when the tree has
        /// no such folder.
        /// </summary>
        public bool SelectNode(string path, bool expand)
        {
            if (string.IsNullOrEmpty(path))
            {
                return false;
            }
            var target = System.IO.Path.GetFullPath(path).TrimEnd(System.IO.Path.DirectorySeparatorChar);
            var nodes = Items.OfType<FolderViewNode>();
            while (true)
            {
                var node = nodes.FirstOrDefault(n => IsSameOrParent(n.Path, target));
                if (node == null)
                {
                    return false;
                }
                if (node.Path.TrimEnd(System.IO.Path.DirectorySeparatorChar) == target)
                {
                    node.IsSelected = true;
                    node.Expanded = expand || node.Expanded;
                    node.BringIntoView();
                    return true;
                }
                node.Expanded = true;
                nodes = node.Items.OfType<FolderViewNode>();
            }
        }

        public FolderViewNode SelectNode(string path, bool expand, bool ensureVisible)
        {
            return SelectNode(path, expand) ? SelectedNode : null;
        }

        private void LoadDrives()
        {
            Items.Clear();
            foreach (var drive in DriveInfo.GetDrives().Where(d => d.IsReady))
            {
                Items.Add(new FolderViewNode(drive.RootDirectory.FullName));
            }
        }

        private static bool IsSameOrParent(string nodePath, string target)
        {
            var folder = nodePath.TrimEnd(System.IO.Path.DirectorySeparatorChar);
            return target == folder || target.StartsWith(folder + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// One folder of the tree; its subfolders are read the first time it is opened.
    /// </summary>
    public class FolderViewNode : TreeViewItem
    {
        private bool _loaded;

        public FolderViewNode(string path)
        {
            Path = path;
            Header = System.IO.Path.GetFileName(path.TrimEnd(System.IO.Path.DirectorySeparatorChar));
            if (string.IsNullOrEmpty((string)Header))
            {
                Header = path;
            }
            // A placeholder lets the node show that it can be opened before its folders are read.
            Items.Add(string.Empty);
        }

        public string Path { get; private set; }

        public new bool Expanded
        {
            get { return IsExpanded; }
            set
            {
                if (value)
                {
                    LoadChildren();
                }
                IsExpanded = value;
            }
        }

        protected override void OnExpanded(RoutedEventArgs e)
        {
            LoadChildren();
            base.OnExpanded(e);
        }

        private void LoadChildren()
        {
            if (_loaded)
            {
                return;
            }
            _loaded = true;
            Items.Clear();
            try
            {
                foreach (var folder in Directory.GetDirectories(Path).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                {
                    Items.Add(new FolderViewNode(folder));
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }

    public class FolderViewEventArgs : EventArgs
    {
        public FolderViewEventArgs(FolderViewNode node)
        {
            Node = node;
        }

        public FolderViewNode Node { get; private set; }
    }
}
