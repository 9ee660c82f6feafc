/*
 * Loads its markup through InitializeComponent and adds no behaviour here.
 */
using System.Windows.Controls;

namespace Renmelor.Pixort.Ui.Controls
{
    public partial class ZoomIndicator : UserControl
    {
        public ZoomIndicator()
        {
            InitializeComponent();
        }
    }
}
