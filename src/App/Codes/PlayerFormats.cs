/*
 * Builds once, in the static constructor, the shared filter named MediaPlayer over seven image
 * extensions, which VideoFile hands out as its formats.
 */
using Support;

namespace App.Codes
{
    public static class PlayerFormats
    {
        public static FileFilter MediaPlayerCompatible { get; private set; }

        static PlayerFormats()
        {
            MediaPlayerCompatible = new FileFilter("MediaPlayer",
                new[] { "jpeg", "jpg", "png", "gif", "bmp", "tif", "tiff" });
        }
    }
}
