namespace Caching {
    using System.Reflection;
    /// <summary>
    /// Facts about the running program.
    /// </summary>
    public static class ApplicationProperties
    {
        public static string ApplicationVersion { get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); } }
    }
}
