/*
 * Two scan modes, Quick and Full, stored as 0 and 1.
 */
namespace Caching {
    public enum ScanMode
    {
        Quick = 0, Full = 1
    }
}
