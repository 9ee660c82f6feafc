/*
 * Plain informational window whose only behavior is closing on OK.
 */
using System.Windows;

namespace Renmelor.Pixort.Ui.Dialogs {
	public partial class ExecutionResultDialog : Window {

		public ExecutionResultDialog() {
			InitializeComponent();
		}

		private void OkClicked(object sender, RoutedEventArgs e) {
			Close();
		}
	}
}
