using System.Windows;

namespace Renmelor.Pixort.Ui.Dialogs {
	public partial class ConfirmationDialog : Window {

		public ConfirmationDialog(string yesLabel, string noLabel) {
			InitializeComponent();
			YesButton.Content = yesLabel;
			NoButton.Content = noLabel;
		}

		/// <summary>
		/// True for the yes button, false for the no button, null when the window is closed
		/// otherwise.
		/// </summary>
		public bool? Result { get; private set; }

		private void YesClicked(object sender, RoutedEventArgs e) {
			Result = true;
			Close();
		}

		private void NoClicked(object sender, RoutedEventArgs e) {
			Result = false;
			Close();
		}
	}
}
