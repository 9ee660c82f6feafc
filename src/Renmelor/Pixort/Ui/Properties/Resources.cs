namespace Renmelor.Pixort.Ui.Properties
{
    /// <summary>
    /// The texts the licence dialog shows.
    /// </summary>
    public static class Resources
    {
        public const string Free = "Trial version: the trial period is running.";
        public const string Registered = "Registered with the key {0}.";
        public const string Trial = "The trial period is over. Please enter a licence key.";
        public const string ValidLicenseKey = "The licence key is valid.";
        public const string InvalidLicenseKey = "The licence key is not valid.";
    }
}
