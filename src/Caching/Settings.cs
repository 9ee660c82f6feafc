namespace Caching {
    /// <summary>
    /// Fixed settings of the program.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// The project file kept in each photo folder.
        /// </summary>
        public const string ProjectFileName = "Pixort.project.xml";
    }
}
