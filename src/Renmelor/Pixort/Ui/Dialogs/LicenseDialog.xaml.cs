/*
 * Lets the user view and enter the license key held by a TrialStatus. The constructor maps
 * CurrentState to colored status text: Running shows the free text, Pending shows the registered
 * text with the key, and any other state shows the trial text. It then pre-fills the key box and
 * validates the key on every edit. OK trims the text and writes it to TrialStatus.LicenseKey
 * before closing.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Caching;
using Common;

namespace Renmelor.Pixort.Ui.Dialogs {

	public partial class LicenseDialog : Window {

		private readonly TrialStatus manager;

		public LicenseDialog(TrialStatus manager) {
			this.manager = manager;
			InitializeComponent();
			if (manager.CurrentState == TaskState.Running) {
				StatusLabel.Content = String.Format(Renmelor.Pixort.Ui.Properties.Resources.Free);
				StatusLabel.Foreground = new SolidColorBrush(Colors.LightGreen);
			} else if (manager.CurrentState == TaskState.Pending) {
				StatusLabel.Content = String.Format(Renmelor.Pixort.Ui.Properties.Resources.Registered, manager.LicenseKey);
				StatusLabel.Foreground = new SolidColorBrush(Colors.Khaki);
			} else {
				StatusLabel.Content = Renmelor.Pixort.Ui.Properties.Resources.Trial;
				StatusLabel.Foreground = new SolidColorBrush(Colors.LightCoral);
			}

			if (this.manager.LicenseKey != null) {
				KeyTextBox.Text = this.manager.LicenseKey;
			}
			// Validation also runs once here, so the label reflects a pre-filled key before any
			// edit.
			KeyTextBox.TextChanged += (s, e) => OnTextChanged();
			OnTextChanged();
		}

		private void PixortLinkClicked(object sender, System.Windows.Navigation.RequestNavigateEventArgs e) {
			System.Diagnostics.Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
			e.Handled = true;
		}

		private void OkClicked(object sender, RoutedEventArgs e) {
			string newKey = KeyTextBox.Text.Trim();
			// The key is stored whatever the validator reported; the validation label only informs
			// the user.
			manager.LicenseKey = newKey;
			Close();
		}

		private void OnTextChanged() {
			LicenseKeyValidator validator = new LicenseKeyValidator(2);
			// Validates the untrimmed text, while OK saves the trimmed text.
			bool valid = validator.IsValidKey(KeyTextBox.Text);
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
