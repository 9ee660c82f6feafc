using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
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
