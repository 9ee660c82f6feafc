/*
 * Lays out a ReviewViewModel's items as a grid of controls and reports the panel's size back to
 * the model. Each time the model announces ReviewPhotoControlModels, the grid's rows, columns and
 * children are rebuilt. The UserControl for each item is kept in a cache keyed by the item and
 * reused across redraws. Clicking a control, or the play button of a video control, passes its
 * item to the model's SelectPhoto.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.ComponentModel;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Input;
using Renmelor.Pixort.Ui.Controls;
using Renmelor.Pixort.Utility;
using System;
using System.CodeDom.Compiler;
using Common;
using FolderBrowser;

namespace Renmelor.Pixort.Ui.Panels
{
    /// <summary>
    /// Interaction logic for SelectedPanel.xaml
    /// </summary>
    public partial class SelectedPanel
    {
        /// <summary>
        /// Holds the property name ReviewPhotoControlModels, the only model change that triggers a
        /// redraw.
        /// </summary>
        private const string _SelectedPhotoControlModels = "ReviewPhotoControlModels";
        private ReviewViewModel _Model;

        /// <summary>
        /// Holds the controls for items still on show, matched to their item by reference through
        /// DataContext. Entries whose item has left the model are dropped at the end of each
        /// redraw.
        /// </summary>
        private readonly List<UserControl> _Controls = new List<UserControl>();

        public SelectedPanel()
        {
            InitializeComponent();

            DataContextChanged += DataContextWasChanged;
        }

        private void DataContextWasChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The old model is unhooked first, so it no longer redraws this panel.
            if (_Model != null)
            {
                _Model.PropertyChanged -= ModelPropertyChanged;
                SizeChanged -= PanelSizeChanged;
            }

            _Model = DataContext as ReviewViewModel;
            if (_Model != null)
            {
                _Model.PropertyChanged += ModelPropertyChanged;
                SizeChanged += PanelSizeChanged;
            }
        }

        /// <summary>
        /// Only subscribed while a ReviewViewModel is the DataContext, so _Model is set here. The
        /// model receives the panel's rendered size as its canvas size.
        /// </summary>
        private void PanelSizeChanged(object sender, SizeChangedEventArgs e)
        {
            _Model.CanvasWidth = ActualWidth;
            _Model.CanvasHeight = ActualHeight;
        }


        private void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == _SelectedPhotoControlModels)
            {
                RedrawControls();
            }
        }

        private void RedrawControls()
        {
            // Children are cleared before cached controls are added again, because a WPF element
            // can belong to only one panel at a time.
            PhotoGrid.ColumnDefinitions.Clear();
            PhotoGrid.RowDefinitions.Clear();

            // Create new children
            PhotoGrid.Children.Clear();
            for (var i = 0; i < _Model.RowCount; i++)
            {
                PhotoGrid.RowDefinitions.Add(new RowDefinition());
            }
            for (var i = 0; i < _Model.ColumnCount; i++)
            {
                PhotoGrid.ColumnDefinitions.Add(new ColumnDefinition());
            }

            var models = _Model.ReviewPhotoControlModels.ToList();
            for (var i = 0; i < models.Count; i++)
            {
                var model = models[i];
                // Items fill rows from left to right: with ColumnCount 3, item 4 goes to row 1,
                // column 1. ColumnCount must be positive whenever there are items.
                var rowNumber = i / _Model.ColumnCount;
                var columnNumber = i % _Model.ColumnCount;

                // A cached control is reused, keeping its state and event handlers, instead of a
                // new one being built on every redraw.
                var control = _Controls.FirstOrDefault(c => c.DataContext == model);
                if (control == null)
                {
                    // PhotoViewer models get a ReviewControl; every other model is shown as a
                    // VideoControl.
                    if (model is PhotoViewer)
                    {
                        control = new ReviewControl();
                    }
                    else
                    {
                        control = new VideoControl();
                        ((control as VideoControl).playButton).Click += (s, args)=>
                        {
                            _Model.SelectPhoto((PhotoViewModelBase)model);
                        };
                    }

                    // Handlers are attached only when a control is created, so a reused control is
                    // never subscribed twice.
                    control.MouseDown += CloseupControlClicked;

                    control.DataContext = model;
                    _Controls.Add(control);
                }

                Grid.SetColumn(control, columnNumber);
                Grid.SetRow(control, rowNumber);

                PhotoGrid.Children.Add(control);
            }

            // Runs after layout so that cached controls for items no longer in the list are
            // released.
            _Controls.RemoveAll(c => !models.Contains<object>(c.DataContext));
        }

        private void CloseupControlClicked(object sender, MouseButtonEventArgs e)
        {
            // Pressing any mouse button on a cached control selects that control's item.
            var closeupControlModel = (sender as UserControl).DataContext as HighlightableItem;
            
            _Model.SelectPhoto((PhotoViewModelBase)closeupControlModel);
        }
    }
}
