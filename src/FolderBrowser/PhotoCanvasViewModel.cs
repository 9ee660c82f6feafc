/*
 * Virtualizes a photo grid for scrolling. It keeps a viewport offset and height and exposes only
 * the photos in a band of rows around the viewport, together with the offset at which that band
 * sits inside the viewport. The offset is clamped to the scrollable range whenever it is set or
 * TotalHeight changes. A handler on its own PropertyChanged event remembers the first photo in the
 * band after each scroll. When the viewport height changes, it scrolls back to that photo if the
 * photo is still present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.Utility;
namespace FolderBrowser
{
    public class PhotoCanvasViewModel : PhotoGridViewModel
    {
        private double _viewportHeight;
        public double ViewportHeight
        {
            get => _viewportHeight;
            set
            {
                _viewportHeight = value;
                RaisePropertyChanged(nameof(ViewportHeight));
                RaisePropertyChanged(nameof(ViewportOffset));
                RaisePropertyChanged(nameof(PhysicalCanvasInViewportOffset));
            }
        }
        public double PhysicalCanvasHeight => PhotoGridViewModel.GetHeightForRows(PhysicalCanvasRowCount);
        private double _viewportOffset;
        public double ViewportOffset
        {
            get => _viewportOffset;
            set
            {
                // Clamping happens before storing. With TotalHeight 1000 and ViewportHeight 300, a
                // request for 900 becomes 700 and one for -50 becomes 0.
                double adjustedValue = AdjustViewportOffset(value);

                _viewportOffset = adjustedValue;
                RaisePropertyChanged(nameof(ViewportOffset));
                RaisePropertyChanged(nameof(PhysicalCanvasInViewportOffset));

                var startingRow = PhysicalCanvasStartingRow;
                // PhotosInPhysicalCanvas is announced only when the starting row changes, so
                // scrolling within a row does not rebuild the displayed photos.
                if (startingRow != _physicalCanvasStartingRow)
                {
                    RaisePropertyChanged(nameof(PhotosInPhysicalCanvas));
                    _physicalCanvasStartingRow = startingRow;
                }
            }
        }
        private double AdjustViewportOffset(double offset)
        {
            // Min is applied before Max, so when the viewport is taller than the content,
            // TotalHeight - ViewportHeight is negative and the result is 0.
            double value = Math.Min(TotalHeight - ViewportHeight, offset);
            value = Math.Max(0, value);
            return value;
        }
        public double PhysicalCanvasInViewportOffset
        {
            get
            {
                var floor = PhotoGridViewModel.GetWidthForColumns(PhotoGridViewModel.GetRowsForHeight(_viewportOffset));
                return -(_viewportOffset - floor);
            }
        }
        public IEnumerable<Photo> PhotosInPhysicalCanvas
        {
            get
            {
                var startingRow = PhysicalCanvasStartingRow;
                var fullStarting = startingRow * ColumnCount;
                var rowCount = PhotoGridViewModel.GetColumnsForWidth(PhysicalCanvasHeight);
                var fullEnding = (startingRow + rowCount) * ColumnCount - 1;
                return Photos.Skip(fullStarting).Take(fullEnding - fullStarting + 1);
            }
        }
        /// <summary>
        /// The band spans two rows more than the viewport height yields, which leaves room for
        /// partly visible rows at both edges.
        /// </summary>
        public int PhysicalCanvasRowCount => PhotoGridViewModel.GetColumnsForWidth(_viewportHeight) + 2;
        private int _physicalCanvasStartingRow;
        private int PhysicalCanvasStartingRow => PhotoGridViewModel.GetRowsForHeight(ViewportOffset + PhysicalCanvasInViewportOffset);

        private Photo _mostVisiblePhotoBeforeVerticalOffsetChange;
        public PhotoCanvasViewModel()
        {
            this.PropertyChanged += PropertyChanged_;
        }

        private void PropertyChanged_(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ViewportOffset))
            {
                // This runs after every offset change, including changes made by this handler
                // itself, so the remembered photo follows the first photo of the current band.
                _mostVisiblePhotoBeforeVerticalOffsetChange = PhotosInPhysicalCanvas.FirstOrDefault();
            }
            else if(e.PropertyName == nameof(ViewportHeight))
            {
                if (_mostVisiblePhotoBeforeVerticalOffsetChange != null)
                {
                    if (Photos.Contains(_mostVisiblePhotoBeforeVerticalOffsetChange))
                    {
                        ScrollToPhoto(_mostVisiblePhotoBeforeVerticalOffsetChange);
                        return;
                    }
                }
                // Used when no remembered photo is still in Photos. It keeps the offset but pulls
                // it back into the range allowed by the new height.
                ViewportOffset = Math.Max(0, Math.Min(ViewportOffset, TotalHeight-ViewportHeight));
            }
            else if (e.PropertyName == nameof(TotalHeight))
            {
                ViewportOffset = AdjustViewportOffset(ViewportOffset);
            }
        }
        public void ScrollToPhoto(Photo photo)
        {
            var rowVerticalOffset = PhotoGridViewModel.GetWidthForColumns((int)Math.Floor((double)Photos.ToList().IndexOf(photo) / ColumnCount));

            // Scrolls only when the row's offset lies outside the viewport, and then puts that row
            // at the top. The setter still clamps the new offset.
            if (rowVerticalOffset < ViewportOffset || rowVerticalOffset > ViewportOffset + ViewportHeight)
            {
                ViewportOffset = rowVerticalOffset;
            }
        }
    }
}
