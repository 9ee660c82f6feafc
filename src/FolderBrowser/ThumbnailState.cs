/*
 * Names three thumbnail states with fixed numeric values from 0 to 2.
 */
namespace FolderBrowser
{
    public enum ThumbnailState
    {
        Default = 0,
        Active = 1,
        Disabled = 2,
    }
}
