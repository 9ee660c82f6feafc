/*
 * Shows a grid of thumbnail controls for a ThumbnailCollectionControlModel and acts as both drag
 * source and drop target for Photo arrays. When the data context changes, the control subscribes
 * to the new model and pushes the canvas size into it, and each change of ThumbnailControlModels
 * rebuilds the grid. A press on a thumbnail snapshots the project's selected photos, and the next
 * move or leave with the left button still down starts a drag carrying that array. Drops of a
 * non-empty Photo[] are handed back to the model.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.UiModel.Controls;
using Renmelor.Pixort.Utility;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace Renmelor.Pixort.Ui.Controls
{
    public partial class ThumbnailCollectionControl : UserControl
    {
        private ThumbnailCollectionControlModel _Model;
        /// <summary>
        /// Selection captured on a left press; it is non-null only between that press and the next
        /// move, leave or release on a thumbnail, so at most one drag starts per press.
        /// </summary>
        private Photo[] _PhotoDragSourceMouseDownData;
        /// <summary>
        /// Shared by every instance; it must be set before a thumbnail is pressed, since the press
        /// handler reads its selected photos.
        /// </summary>
        private static Project _Project;

        public ThumbnailCollectionControl()
        {
            InitializeComponent();
            AllowDrop = true;
            DataContextChanged += DataContextWasChanged;
            // Effect offered to drags hovering over this control; it starts as Move here and can
            // be changed through the property.
            DragDropEffects = DragDropEffects.Move;
            MouseWheel += (s, e) =>
                {
                    (DataContext as ThumbnailCollectionControlModel).ScrollBy(e.Delta);
                    // Marking the wheel event handled keeps ancestors from also reacting to it.
                    e.Handled = true;
                };
        }

        public DragDropEffects DragDropEffects { get; set; }
        public static Project Project
        {
            get { return _Project; }
            set { _Project = value; }
        }

        #region Wire up viewport for first time

        private void DataContextWasChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_Model != null)
            {
                // Detaching from the old model stops its later changes from rebuilding this grid.
                _Model.PropertyChanged -= ModelPropertyChanged;
            }
            _Model = DataContext as ThumbnailCollectionControlModel;
            if (_Model != null)
            {
                _Model.PropertyChanged += ModelPropertyChanged;
                // Pushes the current canvas size at once, since no size change may follow the new
                // model.
                RecalculateViewportSize();
            }
        }

        private void ModelPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Util.NameOf((ThumbnailCollectionControlModel m) => m.ThumbnailControlModels))
            {
                UpdateContent();
            }
        }

        private void UpdateContent()
        {
            ThumbnailGrid.ColumnDefinitions.Clear();
            ThumbnailGrid.RowDefinitions.Clear();
            ThumbnailGrid.Children.Clear();
            
            #region Create ColumnDefinitions and rows
            
            var ColumnCount = _Model.ColumnCount;
            // The row count comes from the FolderBrowser helper applied to the model's physical
            // canvas height.
            var RowCount = FolderBrowser.PhotoGridViewModel.GetColumnsForWidth(_Model.PhysicalCanvasHeight);
            for (var TempColumn = 0; TempColumn < ColumnCount; TempColumn++)
            {
                ThumbnailGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            }
            for (var TempRow = 0; TempRow < RowCount; TempRow++)
            {
                ThumbnailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            #endregion

            // Relies on ThumbnailControlModels holding at least as many entries as
            // PhotosInPhysicalCanvas, because item i is bound to entry i.
            var ThumbnailControlModels = _Model.ThumbnailControlModels.ToList();
            var ItemCount = _Model.PhotosInPhysicalCanvas.Count();

            #region Place photos on rectangular grid

            for (var ItemIndex = 0; ItemIndex < ItemCount; ItemIndex++)
            {
                // Row-major placement: with 4 columns, item 6 lands at row 1, column 2.
                var Row = ItemIndex / ColumnCount;
                var Column = ItemIndex % ColumnCount;

                // Gaps of 5 go only between cells, not on outer edges; item 6 above gets left,
                // right and top 5, and bottom 5 unless row 1 is the last row.
                var TopMargin = Row == 0 ? 0 : 5;
                var BottomMargin = Row == RowCount-1 ? 0 : 5;
                var LeftMargin = Column == 0 ? 0 : 5;
                var RightMargin = Column == ColumnCount - 1 ? 0 : 5;

                var ThumbnailControl = new ThumbnailControl
                    {
                        Margin = new Thickness(LeftMargin, TopMargin, RightMargin, BottomMargin),
                        DataContext = ThumbnailControlModels[ItemIndex]
                    };
                ThumbnailControl.MouseDown += PhotoControlMouseDown;
                ThumbnailControl.MouseUp += PhotoControlMouseUp;
                // Both leave and move can start a drag, so leaving the thumbnail quickly after a
                // press still drags.
                ThumbnailControl.MouseLeave += PhotoPotentiallyDragged;
                ThumbnailControl.MouseMove += PhotoPotentiallyDragged;

                ThumbnailGrid.Children.Add(ThumbnailControl);

                Grid.SetColumn(ThumbnailControl, Column);
                Grid.SetRow(ThumbnailControl, Row);
            }
            
            #endregion
        }

        private void PhotoControlMouseDown(object sender, MouseEventArgs e)
        {
            // The selection is snapshotted as an array; an empty selection or a press without the
            // left button leaves no pending drag.
            var ItemManagerModelSelectedPhotos = Project.SelectedPhotos.ToArray();
            if (ItemManagerModelSelectedPhotos.Any())
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    _PhotoDragSourceMouseDownData = ItemManagerModelSelectedPhotos;
                }
            }
        }

        private void PhotoControlMouseUp(object sender, MouseButtonEventArgs e)
        {
            _PhotoDragSourceMouseDownData = null;
        }

        private void PhotoPotentiallyDragged(object sender, MouseEventArgs e)
        {
            var TempPhotoDragSourceMouseDownData = _PhotoDragSourceMouseDownData;
            // Clearing before the blocking DoDragDrop means further move or leave events during or
            // after the drag cannot start a second one.
            _PhotoDragSourceMouseDownData = null;

            if (TempPhotoDragSourceMouseDownData != null)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // The Photo[] payload is what OnDragOver and OnDrop look up by type.
                    DragDrop.DoDragDrop(this, TempPhotoDragSourceMouseDownData, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
                }
            }
        }

        #endregion

        #region Drop Target

        protected override void OnDragOver(DragEventArgs e)
        {
            // Starting from None refuses anything other than a non-empty Photo[].
            e.Effects = DragDropEffects.None;
            var Data = e.Data.GetData(typeof(Photo[])) as Photo[];
            if (Data != null && Data.Length > 0)
            {
                e.Effects = DragDropEffects;
            }
            e.Handled = true;
        }

        protected override void OnDrop(DragEventArgs e)
        {
            var Data = e.Data.GetData(typeof(Photo[])) as Photo[];
            // Null or empty arrays are ignored; only non-empty ones reach RaisePhotosDropped.
            if (Data != null)
            {
                if (Data.Length > 0)
                {
                    (DataContext as ThumbnailCollectionControlModel).RaisePhotosDropped(Data);
                }
            }
        }

        #endregion

        void RecalculateViewportSize()
        {
            // Each value is assigned only when it differs, so the model's setters are not called
            // with unchanged values.
            if (ViewportCanvas.ActualWidth != _Model.Width)
            {
                _Model.Width = ViewportCanvas.ActualWidth;
            }

            if (ViewportCanvas.ActualHeight != _Model.ViewportHeight)
            {
                _Model.ViewportHeight = ViewportCanvas.ActualHeight;
            }
        }

        private void SizeWasChanged(object sender, SizeChangedEventArgs e)
        {
            // Size can change before any model is attached; in that case the size is pushed later,
            // when the data context is set.
            if (_Model != null)
            {
                RecalculateViewportSize();
            }
        }
    }
}
