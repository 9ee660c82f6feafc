/*
 * Declares enumerations for rotation angles, relative or absolute destinations, and image or video
 * media.
 */
namespace Renmelor.Pixort.DomainModel
{
    using System;

    using Renmelor.Pixort.Utility;

    [Serializable]
    public enum Rotation
    {
        Deg0 = 0,
        /// <summary>
        /// Each value equals its angle in degrees, so Deg270 casts to 270.
        /// </summary>
        Deg270 = 3 * 90,
        Deg90 = 1 * 90,
        Deg180 = 2 * 90,
    }

    [Serializable]
    public enum DestinationType
    {
        Relative = 0,
        Absolute = 1,
    }

    public enum MediaKind
    {
        Image,
        Video,
    }
}
