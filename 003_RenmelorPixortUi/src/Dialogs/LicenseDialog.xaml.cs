using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;

namespace Renmelor.Pixort.Ui.Dialogs {

	public partial class LicenseDialog : Window {

		private readonly LicenseInfo manager;

		/// <summary>
		/// The label colour tracks the license status. Any status other than Free or Registered is
		/// shown as Trial.
		/// </summary>
		public LicenseDialog(LicenseInfo manager) {
			this.manager = manager;
			InitializeComponent();
			if (manager.Status == LicenseStatus.Free) {
				StatusLabel.Content = String.Format(Renmelor.Pixort.Ui.Properties.Resources.Free);
				StatusLabel.Foreground = new SolidColorBrush(Colors.LightGreen);
			} else if (manager.Status == LicenseStatus.Registered) {
				StatusLabel.Content = String.Format(Renmelor.Pixort.Ui.Properties.Resources.Registered, manager.UserName);
				StatusLabel.Foreground = new SolidColorBrush(Colors.Khaki);
			} else {
				StatusLabel.Content = Renmelor.Pixort.Ui.Properties.Resources.Trial;
				StatusLabel.Foreground = new SolidColorBrush(Colors.LightCoral);
			}

			if (this.manager.Key != null) {
				KeyTextBox.Text = this.manager.Key;
			}
			// Setting Text before subscribing raises no handler, so the validation label is filled
			// by the explicit call below.
			KeyTextBox.TextChanged += (s, e) => OnTextChanged();
			OnTextChanged();
		}

		private void PixortLinkClicked(object sender, System.Windows.Navigation.RequestNavigateEventArgs e) {
			System.Diagnostics.Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
			e.Handled = true;
		}

		private void OkClicked(object sender, RoutedEventArgs e) {
			string newKey = KeyTextBox.Text.Trim();
			// The key is trimmed only when it is stored. While the user types, the raw text is
			// validated.
			manager.Key = newKey;
			Close();
		}

		private void OnTextChanged() {
			// A new validator is built on every keystroke.
			LicenseValidator validator = new LicenseValidator(2);
			bool valid = validator.Validate(KeyTextBox.Text);
			if (valid) {
				KeyValidationLabel.Foreground = new SolidColorBrush(Colors.LightGreen);
				KeyValidationLabel.Content = Renmelor.Pixort.Ui.Properties.Resources.ValidLicenseKey;
			} else {
				KeyValidationLabel.Foreground = new SolidColorBrush(Colors.OrangeRed);
				KeyValidationLabel.Content = Renmelor.Pixort.Ui.Properties.Resources.InvalidLicenseKey;
			}
		}
	}
}
