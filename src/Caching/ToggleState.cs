/*
 * A two-valued switch state, where Off is the default zero value.
 */
namespace Caching
{
    public enum ToggleState {
        Off,
        On
    }
}
