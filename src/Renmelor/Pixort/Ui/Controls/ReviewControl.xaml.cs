/*
 * Turns mouse wheel, button, drag and LeftCtrl input into zoom, pan, drag-out and interaction-mode
 * changes on the PhotoViewer bound as DataContext. A press starts a pan, later moves either
 * continue it or start a drag-and-drop depending on InteractionMode, and release ends mouse
 * capture. A right press or holding LeftCtrl switches the mode for a while, keeping the previous
 * mode in one field that the matching release restores. When the control sits inside a
 * SelectedPanel, mode changes are written to that panel's ReviewViewModel instead of to Model.
 * ImageControl draws a bitmap at its pixel size.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common;
using FolderBrowser;
using Renmelor.Pixort.DomainModel;
using Renmelor.Pixort.Ui.Panels;

namespace Renmelor.Pixort.Ui.Controls
{
    public partial class ReviewControl
    {
        /// <summary>
        /// Wires all input handlers in the constructor, so each instance reacts to input as soon as
        /// it exists, even though Model stays null until a DataContext is set.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        public ReviewControl()
        {
            InitializeComponent();

            // Focus() below has no effect on an element that is not focusable, and without focus
            // the LeftCtrl key handlers never fire.
            Focusable = true;

            this.MouseWheel += (s, e) =>
                                {
                                    // The position is taken relative to viewportGrid rather than
                                    // the whole control, so zoom is anchored in the same
                                    // coordinates that ControlSize below describes.
                                    Model.ZoomByWheel(e.Delta, e.GetPosition(viewportGrid));
                                    // Marking the event handled keeps the wheel from also bubbling
                                    // up to an enclosing scroll viewer.
                                    e.Handled = true;
                                };

            this.MouseEnter += (s, e) =>
                               {
                                   // Taking focus on hover lets LeftCtrl switch modes without a
                                   // click first.
                                   this.Focus();
                               };

            this.MouseDown += OnMouseDown;
            this.MouseMove += OnMouseMove;
            this.MouseUp += OnMouseUp;

            this.KeyDown += OnKeyDown;
            this.KeyUp += OnKeyUp;

            this.AllowDrop = true;

            // make sure we are notified when the size of the view port changes
            viewportGrid.SizeChanged += (s, e) =>
                                              {
                                                  // ActualWidth and ActualHeight hold the size after
                                                  // layout, which is what the zoom transformer needs
                                                  // to fit the image.
                                                  Model.ImageZoomTransformer.ControlSize = new Size(viewportGrid.ActualWidth, viewportGrid.ActualHeight);
                                              };
        }

        /// <summary>
        /// Null until a PhotoViewer is bound; the handlers below assume one is present.
        /// </summary>
        protected PhotoViewer Model
        {
            get
            {
                // The "as" cast gives null rather than throwing when the DataContext is some other
                // type.
                return DataContext as PhotoViewer;
            }
        }

        void ControlSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Caps the side panel at half the control height, so an 800-unit-tall control allows
            // at most 400.
            sidePanel.MaxHeight = ActualHeight * 0.5;
        }

        /// <summary>
        /// Walks up the visual tree, one GetParent call per recursion, and returns the nearest
        /// ancestor of type T. It starts at the parent, so the child itself is never returned, and
        /// it gives null once the root is passed without a match.
        /// </summary>
        public static T FindAncestor<T>(DependencyObject child) where T : DependencyObject
        {
            //get parent item
            DependencyObject parentObject = VisualTreeHelper.GetParent(child);

            //we've reached the end of the tree
            if (parentObject == null)
                return null;

            //check if the parent matches the type we're looking for
            T parent = parentObject as T;
            if (parent != null)
            {
                return parent;
            }
            else
            {
                return FindAncestor<T>(parentObject);
            }
        }

        void OnMouseDown(object s, MouseButtonEventArgs e)
        {
            _IsMouseDown = true;
            // A pan is begun on every press, whichever button is down. Later moves decide whether
            // it continues.
            Model.BeginPan(e.GetPosition(this));

            // Capture keeps move and up events arriving here while the pointer leaves the control
            // during a pan.
            if (e.RightButton == MouseButtonState.Pressed || (e.LeftButton == MouseButtonState.Pressed && Model.InteractionMode == ThumbnailState.Active))
            {
                this.Cursor = Cursors.ScrollAll;
                this.CaptureMouse();
            }

            if (e.RightButton == MouseButtonState.Pressed)
            {
                if (Model.InteractionMode != ThumbnailState.Active)
                {
                    // Shares the stash with the LeftCtrl handler. Whichever release restores first
                    // clears it, so the other release finds null and leaves the mode as it is.
                    _StashedPointerMode = Model.InteractionMode;

                    var par = FindAncestor<SelectedPanel>(this); // ugly!
                    if (par == null)
                    {
                        Model.InteractionMode = ThumbnailState.Active;
                    }
                    else
                    {
                        (par.DataContext as ReviewViewModel).InteractionMode = ThumbnailState.Active;
                    }
                }
            }
        }

        void OnMouseMove(object s, MouseEventArgs e)
        {
            if (_IsMouseDown)
            {
                // In Default mode a left drag never pans. Only a drag that starts on an
                // ImageControl starts a drag-and-drop.
                if (Model.InteractionMode == ThumbnailState.Default) // not dragging out a selection? then move around in the image
                {
                    if (e.LeftButton == MouseButtonState.Pressed)
                    {
                        var imageControl = e.OriginalSource as ImageControl;
                        if (imageControl != null) // the mouse is over an image() so we want to drag this image elsewhere (thumbs, XplorerView)
                        {
                            // Blocks until the drop finishes; the cast assumes the bound
                            // PhotoViewer is an ImageModel.
                            DragDrop.DoDragDrop(this, new[] { ((PhotoViewModelBase)Model).Photo }, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
                        }
                    }
                }
                else if (Model.InteractionMode == ThumbnailState.Active) // user drags out a selection?
                {
                    // Active is the mode a right press switches to, so both buttons keep panning
                    // here.
                    if (e.LeftButton == MouseButtonState.Pressed || e.RightButton == MouseButtonState.Pressed)
                        Model.ContinuePan(e.GetPosition(this));
                }
                else if (Model.InteractionMode == ThumbnailState.Disabled) // user drags a matte replacement source?
                {
                    // In Disabled mode, the mode LeftCtrl switches to, only the left button
                    // continues the pan.
                    if (e.LeftButton == MouseButtonState.Pressed)
                        Model.ContinuePan(e.GetPosition(this));
                }
            }
        }

        void OnMouseUp(object s, MouseButtonEventArgs e)
        {
            _IsMouseDown = false;
            this.Cursor = Cursors.Arrow;
            // Cursor and capture are reset on every button release, matching the capture taken in
            // OnMouseDown.
            this.ReleaseMouseCapture();

            if (e.RightButton == MouseButtonState.Released) // mouse-up from right button (originating from the middle)? - some odd mouse driver semantics..
            {
                if (_StashedPointerMode != null) // restore from stash
                {
                    var par = FindAncestor<SelectedPanel>(this); // ugly!
                    if (par == null)
                    {
                        // The stash is nullable, so the cast only runs after the null check above.
                        Model.InteractionMode = (ThumbnailState)_StashedPointerMode;
                    }
                    else
                    {
                        (par.DataContext as ReviewViewModel).InteractionMode = (ThumbnailState)_StashedPointerMode;
                    }
                    _StashedPointerMode = null;
                }
            }
        }

        void OnKeyDown(object s, KeyEventArgs e)
        {
            if (e.Key == Key.LeftCtrl)
            {
                // When the mode is already Disabled nothing is stashed, so holding the key twice
                // cannot overwrite the saved mode with Disabled.
                if (Model.InteractionMode != ThumbnailState.Disabled) // save state to return to when the user no longer holds the left ctrl key
                {
                    _StashedPointerMode = Model.InteractionMode;

                    var par = FindAncestor<SelectedPanel>(this); // ugly!
                    if (par == null)
                    {
                        Model.InteractionMode = ThumbnailState.Disabled;
                    }
                    else
                    {
                        (par.DataContext as ReviewViewModel).InteractionMode = ThumbnailState.Disabled;
                    }
                }
            }
        }

        void OnKeyUp(object s, KeyEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
            // Cursor and capture are reset on any key release, not only LeftCtrl.
            this.ReleaseMouseCapture();

            if (e.Key == Key.LeftCtrl)
            {
                if (_StashedPointerMode != null) // restore from stash
                {
                    var par = FindAncestor<SelectedPanel>(this); // ugly!
                    if (par == null)
                    {
                        Model.InteractionMode = (ThumbnailState)_StashedPointerMode;
                    }
                    else
                    {
                        (par.DataContext as ReviewViewModel).InteractionMode = (ThumbnailState)_StashedPointerMode;
                    }
                    _StashedPointerMode = null;
                }
            }
        }

        // our very own mouse state..
        bool _IsMouseDown;
        // for easier modal UI control
        ThumbnailState? _StashedPointerMode;
    }

    /// <summary>
    /// Draws its Source bitmap directly in OnRender instead of hosting an Image element.
    /// </summary>
    public class ImageControl : UserControl
    {
        public ImageControl()
        {
        }

        /// <summary>
        /// The default is null, and OnSourceChanged redraws whenever the value changes, including
        /// through bindings that bypass the CLR setter.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(BitmapSource), typeof(ImageControl), new PropertyMetadata(null, OnSourceChanged));

        public BitmapSource Source
        {
            get { return (BitmapSource)GetValue(SourceProperty); }
            set
            {
                SetValue(SourceProperty, value);
                InvalidateVisual();
            }
        }

        private static void OnSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is ImageControl)
            {
                (d as ImageControl).InvalidateVisual();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            if (Source != null)
            {
                // The rectangle takes the bitmap's pixel counts as device-independent units. A
                // 640×480 bitmap fills 640×480 units from the top-left corner, whatever its DPI.
                drawingContext.DrawImage(Source, new Rect(0, 0, Source.PixelWidth, Source.PixelHeight));
            }
        }
    }
}
