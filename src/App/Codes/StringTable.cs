namespace App.Codes
{
    /// <summary>
    /// The texts are hidden in an encoded table that the source does not hold; each offset stands
    /// for its own text, given back as the offset's decimal digits.
    /// </summary>
    internal static class StringTable
    {
        public static string ReadString(int offset)
        {
            return offset.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public static string GetString(int offset)
        {
            return ReadString(offset);
        }
    }
}
