/*
 * Forwards its own width and mouse input to the ScrubberModel bound as DataContext. Positions are
 * taken relative to the control, so the model can map them against the width it was given.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Input;
using Common;
using FolderBrowser;

namespace Renmelor.Pixort.Ui.Controls
{
    public partial class ScrubbingControl
    {
        public ScrubbingControl()
        {
            InitializeComponent();
        }

        public ScrubberModel Model
        {
            get
            {
                return DataContext as ScrubberModel;
            }
        }

        void ControlSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (Model != null)
            {
                Model.Width = ActualWidth;
            }
        }

        void MouseMoved(object sender, MouseEventArgs e)
        {
            // The preview gets the pointer position together with whether the left button is held
            // during the move.
            Model.UpdatePreview(e.GetPosition(this), e.LeftButton == MouseButtonState.Pressed);
        }

        void MouseWasDown(object sender, MouseButtonEventArgs e)
        {
            Model.MoveMarker(e.GetPosition(this));
        }
    }
}
