/*
 * Keeps a folder tree control and a FolderBrowserModel in step in both directions. When the
 * model's SelectedPath changes, the tree selection moves to it, and when a node is selected, its
 * path is written back to SelectedPath. On every DataContext change the previous model's events
 * are unhooked before the new model's are hooked. Writes from the tree to the model stay off until
 * the tree's first Reload after a model is attached, so node selections made before then are
 * ignored.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using LogicNP.FolderViewControl;
using Renmelor.Pixort.Utility;
using System;
using System.CodeDom.Compiler;
using Common;
using FolderBrowser;

namespace Renmelor.Pixort.Ui.Panels
{
    /// <summary>
    /// Interaction logic for FolderPanel.xaml
    /// </summary>
    public partial class FolderPanel
    {
        private const string _SelectedPath = "SelectedPath";

        private FolderBrowserModel _Model;
        private bool _IsUserEnabled;
        private bool _FirstTime = true;

        public FolderPanel()
        {
            InitializeComponent();

            FolderView.SelectNode("My Computer", false, false);
            FolderView.SelectedNode = null;

            DataContextChanged += (s, e)=> DataContextWasChanged();

            FolderView.Focusable = false;

            FolderView.Reload += ReloadHandler;
        }

        private void DataContextWasChanged()
        {
            if (_Model != null)
            {
                _Model.PropertyChanged -= ModelPropertyChanged;
                _Model.RefreshRequested -= ExpandSelectedNode;
            }
            _Model = DataContext as FolderBrowserModel;
            if (_Model != null)
            {
                _Model.PropertyChanged += ModelPropertyChanged;
                _Model.RefreshRequested += ExpandSelectedNode;
                ModelSetsFolderView();
            }
        }

        private void ExpandSelectedNode(object sender, TreeRefreshEventArgs e)
        {
            // The first refresh request never rebuilds the tree and only expands the selected
            // node. Later requests rebuild the tree when RefreshTree is set. SelectedNode must not
            // be null here.
            if (e.RefreshTree && !_FirstTime)
            {
                FolderView.RefreshTree();
            }

            _FirstTime = false;
            FolderView.SelectedNode.Expanded = true;
        }

        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == _SelectedPath)
            {
                ModelSetsFolderView();
            }
        }

        private void ModelSetsFolderView()
        {
            string selectedPath = FolderView.SelectedNode == null ? null : FolderView.SelectedNode.Path;
            // Selects only when the paths differ, so the tree does not re-select the node it
            // already shows, for example when the model's new path came from NodeSelected.
            if (_Model.SelectedPath != selectedPath)
            {
                FolderView.SelectNode(_Model.SelectedPath, true);
            }
        }

        private void NodeSelected(object sender, FolderViewEventArgs e)
        {
            if (_IsUserEnabled && e.Node != null && _Model != null)
            {
                _Model.SelectedPath = e.Node.Path;
            }
        }

        private void ReloadHandler(object s, EventArgs e)
        {
            if (_Model != null)
            {
                ModelSetsFolderView();
                // Turned on only after the model's path has been pushed into the tree; from this
                // point NodeSelected copies node paths into the model.
                _IsUserEnabled = true;
            }
        }
    }
}
