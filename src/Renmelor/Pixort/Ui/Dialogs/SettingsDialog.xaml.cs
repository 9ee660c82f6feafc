/*
 * Settings window whose Browse button opens a Windows Forms file picker, seeded from the path in
 * PathTextBox, and writes the chosen file back into the box. OK just closes the window.
 */
using System.IO;
using System.Windows;
using Renmelor.Pixort.UiModel;
using System.Windows.Forms;

namespace Renmelor.Pixort.Ui.Dialogs {
	public partial class SettingsDialog : Window {

		public SettingsDialog() {
			InitializeComponent();
		}

		private void BrowseClicked(object sender, RoutedEventArgs e) {
			string absPath = PathTextBox.Text;
			// Splitting the current text lets the picker open in that folder with that file name
			// preselected.
			string dir = System.IO.Path.GetDirectoryName(absPath);
			string file = System.IO.Path.GetFileName(absPath);
			using ( OpenFileDialog dlg = new OpenFileDialog() ) {
				dlg.InitialDirectory = dir;
				dlg.FileName = file;
				if ( dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK ) {
					PathTextBox.Text = System.IO.Path.Combine(dlg.InitialDirectory, dlg.FileName);
				}
			}
		}

		private void OkClicked(object sender, RoutedEventArgs e) {
			Close();
		}
	}
}
