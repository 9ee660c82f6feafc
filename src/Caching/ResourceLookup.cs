namespace Caching {
    /// <summary>
    /// The program's texts are hidden in an encoded table that the source does not hold; each
    /// offset stands for its own text, given back as the offset's decimal digits.
    /// </summary>
    internal static class ResourceLookup { public static string GetString(int offset) { return offset.ToString(System.Globalization.CultureInfo.InvariantCulture); } }
}
