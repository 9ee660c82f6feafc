using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Renmelor.Pixort.DomainModel;
using System.Runtime.Serialization;
using ExifLib;
using App.Codes;
namespace Caching {
	public abstract class TrialStatus {
		public static readonly int TrialPeriodDays = 30;
		public TaskState CurrentState { get { return GetState(); } }
		public int DaysRemaining {
			[SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
			get {
				// Reading this property stores the current time as the install date when none is
				// set, so the first read starts the trial.
				if (InstallDate == null)
					InstallDate = DateTime.Now;
				var installDate = InstallDate.Value;
				// An install date in the future gives -1, which GetState treats as not in trial.
				if (installDate > DateTime.Now)
					return -1;
				// TimeSpan.Days truncates, so with less than one full day left this yields 0.
				return (installDate + TimeSpan.FromDays(TrialPeriodDays) -
					DateTime.Now).Days;
			}
		}
		public abstract DateTime? InstallDate { get; set; }
		public abstract String LicenseKey { get; set; }
		/// <summary>
		/// A valid key decides the state before the trial clock is consulted.
		/// </summary>
		TaskState GetState() {
			var validator = new LicenseKeyValidator(2);
			if (validator.IsValidKey(LicenseKey))
				return TaskState.Pending;
			if (DaysRemaining > 0)
				return TaskState.Running;
			return TaskState.Done;
		}
	}
	public class LicenseKeyValidator {
		int version;
		public LicenseKeyValidator(int version) {
			if (version <= 0)
				throw new ArgumentException("Version must be greater than zero", "Version");
			Version = version;
		}
		public int Version { get { return version; } private set { this.version = value; } }
		public Boolean IsValidKey(String key) {
			if (key == null) return false;
			var parts =
				key.Split(new Char[] { '-' });
			if (parts.Count() != 4) return false;
			var serial = parts[2];
			if (serial.Length != 8) return false;
			var first = parts[0];
			var second = parts[1];
			var fourth = parts[3];
			try {
				// Any non-digit or oversized group ends up in the catch blocks below, so malformed
				// keys yield false rather than an exception.
				Int64 serialNumber = Int64.Parse(serial);
				// The fourth digit of the serial must equal the validator version, so keys are
				// tied to one version.
				if (Int64.Parse(serial.Substring(3, 1)) != Version)
					return false;
				Int64 digitSum = 0;
				for (var index = 0;
					index < serial.Length; index++) {
					Int64 digit =
						Int64.Parse(serial.Substring(index, 1));
					digitSum += digit;
				}
				// The check is on the decimal text of the sum, so only its last two digits matter.
				if (!digitSum.ToString().EndsWith("13"))
					return false;
				// The first group, integer-divided by 3 and less 6366, must give the serial.
				if (Int64.Parse(first) / 3 - 6366 != serialNumber)
					return false;
				if (Int64.Parse(second) % 2 != 0)
					return false;
				Int64 half =
					Int64.Parse(second) / 2;
				var halfText = half.ToString();
				var complement =
					String.Empty;
				// Each nonzero digit of half the second group is replaced by its ten's complement,
				// and zero stays zero. For example, 370 becomes 730.
				for (var index = 0;
					index < halfText.Length; index++) {
					var complementDigit =
						int.Parse(halfText.Substring(index, 1));
					if (complementDigit > 0)
						complementDigit = 10 - complementDigit;
					complement +=
						complementDigit.ToString();
				}
				// The complemented half, less the first group, must also give the serial, which
				// ties the first two groups together.
				if (Int64.Parse(complement) - Int64.Parse(first) !=
					serialNumber)
					return false;
				if (Int64.Parse(fourth) % 3 != 0)
					return false;
				var actual =
					(Int64.Parse(fourth) / 3).ToString();
				// The fourth group divided by 3 must read as the serial followed by its own digits
				// reversed, so it has 16 digits.
				var expected = String.Format("{0}{1}",
					serial, new String(serial.Reverse().ToArray()));
				return !(actual != expected);
			}
			catch (FormatException) {
			}
			catch (OverflowException) {
			}
			return false;
		}
	}
}
namespace Caching {
	public static class ExifExtractor {
		public static MetadataTags ReadExif(Stream stream) {
			var entries = new List<ExifTag>();
			try {
				using (var reader = new ExifReader(stream)) {
					// Every tag defined in ExifTags is tried, and only the tags present in the
					// file are kept.
					foreach (ushort tag in Enum.GetValues(typeof(StatusCode)).Cast<ushort>()) {
						Object value;
						if (reader.GetTagValue(tag,
							out value)) {
							var tagName = Enum.GetName(typeof(StatusCode), tag);
							entries.Add(new ExifTag(tag,
								tagName, value));
						}
					}
				}
				return new MetadataTags(entries);
			}
			catch (ExifLibException) {
				// Library and range errors from a corrupt block both surface as
				// PhotoFileException.
				throw new PhotoFileException("Invalid EXIF block", String.Empty);
			}
			catch (ArgumentOutOfRangeException) {
				throw new PhotoFileException("Invalid EXIF block", String.Empty);
			}
		}
		public static MetadataTags
			ReadExif(PhotoFile photoFile) {
			using (var fileStream =
				new FileStream(photoFile.Path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
				return ReadExif(fileStream);
			}
		}
	}
}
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
