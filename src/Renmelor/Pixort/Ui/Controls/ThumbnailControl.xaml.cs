/*
 * Forwards mouse events on one thumbnail to its ThumbnailItemModel data context: enter and leave
 * start and end hover, and press and release pass the current keyboard modifiers. The static
 * constructor sets the shared placeholder image before any instance is made.
 */
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Common;
using FolderBrowser;

namespace Renmelor.Pixort.Ui.Controls
{
    public partial class ThumbnailControl : UserControl
    {
        static ThumbnailControl()
        {
            // Loads the shared placeholder image once for all thumbnails, from the
            // Images/Temporary.bmp resource of this assembly.
            ThumbnailItemModel.DummyImage = BitmapFrame.Create(new System.Uri(@"pack://application:,,,/" + System.Reflection.Assembly.GetExecutingAssembly().GetName().Name + ";component/Images/Temporary.bmp", System.UriKind.Absolute));
        }

        public ThumbnailControl()
        {
            InitializeComponent();
            MouseEnter += (s, e) =>
                {
                    (DataContext as ThumbnailItemModel).BeginMouseOver();
                    e.Handled = true;
                };
            MouseLeave += (s, e) =>
                {
                    (DataContext as ThumbnailItemModel).EndMouseOver();
                };
            MouseDown += (s, e) =>
                {
                    (DataContext as ThumbnailItemModel).HandlePress(Keyboard.Modifiers);
                };
            MouseUp += (s, e) =>
                {
                    (DataContext as ThumbnailItemModel).HandleRelease(Keyboard.Modifiers);
                    // The release is marked handled so that ancestor handlers registered normally
                    // ignore it, while the press is left unhandled and keeps bubbling.
                    e.Handled = true;
                };
        }
    }
}
