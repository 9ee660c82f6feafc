using System.Windows;

namespace Renmelor.Pixort.Ui.Dialogs {
	public partial class AboutDialog : Window {

		public AboutDialog(string version) {
			InitializeComponent();
			VersionText.Text = "Version " + version;
		}

		private void OkClicked(object sender, RoutedEventArgs e) {
			Close();
		}
	}
}
