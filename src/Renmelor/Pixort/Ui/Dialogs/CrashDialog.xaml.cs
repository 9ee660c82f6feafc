/*
 * Window for an unhandled exception. On construction it writes a timestamped report with OS
 * details and the exception text to crash.txt under local application data, and shows that path in
 * ReportTextBox. The report button reads the path back from the text box and, if the file exists,
 * opens a new GitHub issue whose body names the file. Hyperlinks open through the shell.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace Renmelor.Pixort.Ui.Dialogs {

	public partial class CrashDialog : Window {

		private readonly Exception ex;

		public CrashDialog(Exception ex) {
			InitializeComponent();
			this.ex = ex;
			SetupData();
		}

		private void SetupData() {
			string userPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "BrataLio\\Pix-0rt");
			string file = Path.Combine(userPath, "crash.txt");

			string details = "Exception created on ";
			details += DateTime.Now.ToLongDateString() +
					   " at " + DateTime.Now.ToLongTimeString() +
					   " on " + Environment.OSVersion +
					   " using " + (Environment.Is64BitOperatingSystem ? "64-bit" : "32-bit") + 
					   " processor\r\n";
			details += ex == null ? "Null" : ex.ToString();

			try {
				Directory.CreateDirectory(userPath);
				File.WriteAllText(file, details);
			} catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
				MessageBox.Show("Can't store crash report. File access denied.", "Alert");
			}
			ReportTextBox.Text = file;
		}

		private void CloseClicked(object sender, RoutedEventArgs e) {
			Close();
		}

		private void ReportClicked(object sender, RoutedEventArgs e) {
			string file = ReportTextBox.Text;
			if (!String.IsNullOrEmpty(file)) {
				if (File.Exists(file)) {
					string url = "https://github.com/BrataLio/pixort/issues/new?body=Error occured: file is stored in " + file;
					Process.Start("explorer", url);
				}
			}
		}

		private void LinkClicked(object sender, System.Windows.Navigation.RequestNavigateEventArgs e) {
			System.Diagnostics.Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
			e.Handled = true;
		}
	}
}
