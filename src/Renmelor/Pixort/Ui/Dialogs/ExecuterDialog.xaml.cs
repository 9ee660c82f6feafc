using System;
using System.Threading.Tasks;
using System.Windows;
using Caching;

namespace Renmelor.Pixort.Ui.Dialogs {
	public partial class ExecuterDialog : Window, IScanOperation {

		public ExecuterDialog(Window owner, bool canBeCancelled) {
			InitializeComponent();
			Owner = owner;
			CancelButton.Visibility = canBeCancelled ? Visibility.Visible : Visibility.Collapsed;
		}

		public bool IsCancelled { get; private set; }

		/// <summary>
		/// Runs the work off the UI thread while the dialog shows, and returns once it is done or
		/// the user cancels; an exception of the work is thrown here.
		/// </summary>
		public void OnCompleted(Action callback) {
			var work = Task.Run(callback);
			Loaded += (s, e) => work.ContinueWith(_ => { if (IsVisible) Close(); }, TaskScheduler.FromCurrentSynchronizationContext());
			ShowDialog();
			if (!IsCancelled) {
				work.GetAwaiter().GetResult();
			}
		}

		private void CancelClicked(object sender, RoutedEventArgs e) {
			IsCancelled = true;
			Close();
		}
	}
}
