using System.Windows;
using Renmelor.Pixort.Ui.Controls;

namespace Renmelor.Pixort.Ui.Dialogs {
	/// <summary>
	/// Shows one photo's review control over the whole screen.
	/// </summary>
	public class ReviewHostWindow : Window {

		public ReviewHostWindow(Window owner, ReviewControl reviewControl) {
			Owner = owner;
			Content = reviewControl;
			WindowStyle = WindowStyle.None;
			WindowState = WindowState.Maximized;
			ShowInTaskbar = false;
		}
	}
}
