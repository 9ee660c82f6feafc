using System;
using System.Collections.Generic;
using System.Windows;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Renmelor.Pixort.DomainModel;
using System.Runtime.Serialization;
namespace Renmelor.Pixort.Core {
	/// <summary>
	/// the persisted state of the application between different sessions
	/// </summary>
	[SuppressMessage("Microsoft.Usage", "CA2236:CallBaseClassMethodsOnISerializableTypes")]
	[DataContract]
	public class PersistedState {
		Size windowSize;
		Point windowPosition;
		String lastFolderPath;
		Boolean isMaximized;
		IEnumerable<Tag> defaultTags;
		Boolean isPanMode;
		IEnumerable<String> recentFolders;
		ApplicationSettings applicationSettings;
		/// <summary>
		/// the main constructor
		/// </summary>
		public PersistedState() {
			WindowSize = new Size(1100, 700);
			// a sensible default value is the upper left corner
			WindowPosition = new Point(50, 50);
			LastFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
			IsMaximized = false;
			IsPanMode = false;
			RecentFolders = new List<String>();
			ApplicationSettings = new ApplicationSettings();
			// This must stay in step with OnDeserialized, which restores the same defaults for
			// older files.
			SetDefaultTags();
		}
		/// <summary>
		/// the size of the window
		/// </summary>
		[DataMember]
		public Size WindowSize { get { return windowSize; } set { this.windowSize = value; } }

		/// <summary>
		/// the upper left position of the window
		/// </summary>
		[DataMember]
		public Point WindowPosition { get { return windowPosition; } set { this.windowPosition = value; } }

		/// <summary>
		/// the last folder that was opened
		/// </summary>
		[DataMember]
		public String LastFolderPath { get { return lastFolderPath; } set { this.lastFolderPath = value; } }

		/// <summary>
		/// whether the window was maximized
		/// </summary>
		[DataMember]
		public Boolean IsMaximized { get { return isMaximized; } set { this.isMaximized = value; } }

		/// <summary>
		/// the default tags
		/// </summary>
		[DataMember]
		public IEnumerable<Tag> DefaultTags { get { return defaultTags; } set { this.defaultTags = value; } }

		[DataMember]
		public Boolean IsPanMode { get { return isPanMode; } set { this.isPanMode = value; } }

		[DataMember]
		public IEnumerable<string> RecentFolders { get { return recentFolders; } set { this.recentFolders = value; } }

		[DataMember]
		public ApplicationSettings ApplicationSettings { get { return applicationSettings; } set { this.applicationSettings = value; } }
		void SetDefaultTags() {
			DefaultTags = new[] { new Tag("Indoors"), new Tag("Outside"), new Tag("Special") };
		}
		/// <summary>
		/// this procedure ensures that if the DefaultTags property does not contain any tags
		/// (e.g. an existing version of the xml file is being loaded) then a set of default
		/// tags will be added
		/// </summary>
		[OnDeserialized]
		[SuppressMessage("Microsoft.Usage", "CA1801:Review unused parameters")]
		void OnDeserialized(StreamingContext context) {
			// Data written without these members, or with an empty tag list, gets the same
			// defaults as the constructor, because DataContract deserialization does not run the
			// constructor.
			if (DefaultTags == null || !DefaultTags.Any())
				SetDefaultTags();
			if (RecentFolders == null)
				RecentFolders = new List<String>();
			if (ApplicationSettings == null)
				ApplicationSettings = new ApplicationSettings();
		}
	}
}
