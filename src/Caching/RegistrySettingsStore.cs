/*
 * Stores an install timestamp and a license key for the current user in the registry, and also
 * mirrors the timestamp to a file in the data folder. Reading the timestamp tries the registry
 * first and falls back to the file; both hold the DateTime tick count as text.
 */
namespace Caching {
    using System;
    using System.IO;
    using System.Linq;
    using Microsoft.Win32;
    public class RegistrySettingsStore : TrialStatus { private readonly string licenseKeyPath, installDatePath, dataFolder;public RegistrySettingsStore(string licenseKeyPath, string installDatePath, string dataFolder) { this.licenseKeyPath = licenseKeyPath; this.installDatePath = installDatePath; this.dataFolder = dataFolder; }public static readonly string FolderValueName = ResourceLookup.GetString(1769), TimestampValueName = ResourceLookup.GetString(1784), TimestampFileName = ResourceLookup.GetString(1793);
        public override DateTime? InstallDate
        {
            get
            {
                // CreateSubKey opens the key or creates it, so even a read can leave an empty key
                // behind.
                var key = Registry.CurrentUser.CreateSubKey(installDatePath);
                if (key != null)
                {
                    var value = key.GetValue(TimestampValueName) as string;
                    if (value != null)
                    {
                        // Text that is not a number returns default(DateTime) at once, without
                        // consulting the file.
                        try { return new DateTime(long.Parse(value)); }
                        catch (FormatException) { return default(DateTime); }
                    }
                }

                // Only the file's first line is read; an empty file counts as no value.
                var timestampFile = Path.Combine(dataFolder, TimestampFileName);
                if (File.Exists(timestampFile))
                {
                    var clearLine = File.ReadAllLines(timestampFile).FirstOrDefault();
                    if (clearLine != null)
                    {
                        try { return new DateTime(long.Parse(clearLine)); }
                        catch (FormatException) { return default(DateTime); }
                    }
                }

                // Null means neither store held a value.
                return null;
            }
            set
            {
                // Setting writes the same tick string to both stores, creating the data folder
                // first if it is missing.
                var valueString = value.Value.Ticks.ToString();

                var registry = Registry.CurrentUser.CreateSubKey(installDatePath);
                registry.SetValue(TimestampValueName, valueString);

                if (!Directory.Exists(dataFolder)) Directory.CreateDirectory(dataFolder);
                File.WriteAllLines(Path.Combine(dataFolder, TimestampFileName), new[] { valueString });
            }
        }
        public override string LicenseKey
        {
            get
            {
                // OpenSubKey does not create the key; a missing key or a non-string value gives
                // null.
                var registry = Registry.CurrentUser.OpenSubKey(licenseKeyPath);
                if (registry == null) return null;
                return registry.GetValue(FolderValueName) as string;
            }
            set { Registry.CurrentUser.CreateSubKey(licenseKeyPath).SetValue(FolderValueName, value); }
        }
    }
}
