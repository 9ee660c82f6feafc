/*
 * Builds four shared FileFilter values once, in the static constructor, from StringTable entries
 * read by fixed indexes. Each filter gets one leading string and an array of further strings: ten
 * for Raw, two for Tiff and Jpeg, one for Png. The setters are private and only this constructor
 * assigns them, so every caller sees the same four instances after first use.
 */
using Support;

namespace App.Codes
{
    public static class ImageFormats
    {
        /// <summary>
        /// Runs once, before the first access to any of the properties, so every filter is ready by
        /// then.
        /// </summary>
        static ImageFormats()
        {
            // The indexes are passed as they stand; changing one changes which table entry a
            // filter reads.
            Raw = new FileFilter(
                StringTable.ReadString(1),
                new[]
                    {
                        StringTable.ReadString(8),
                        StringTable.ReadString(15),
                        StringTable.ReadString(22),
                        StringTable.ReadString(29),
                        StringTable.ReadString(36),
                        StringTable.ReadString(43),
                        StringTable.ReadString(50),
                        StringTable.ReadString(57),
                        StringTable.ReadString(64),
                        StringTable.ReadString(71)
                    });
            Tiff = new FileFilter(
                StringTable.ReadString(78),
                new[]
                    {
                        StringTable.ReadString(87),
                        StringTable.ReadString(94)
                    });
            Png = new FileFilter(
                StringTable.ReadString(103),
                new[]
                    {
                        StringTable.ReadString(110)
                    });
            Jpeg = new FileFilter(
                StringTable.ReadString(117),
                new[]
                    {
                        StringTable.ReadString(126),
                        StringTable.ReadString(133)
                    });
        }

        public static FileFilter Jpeg { get; private set; }
        public static FileFilter Tiff { get; private set; }
        public static FileFilter Png { get; private set; }
        public static FileFilter Raw { get; private set; }
    }
}
