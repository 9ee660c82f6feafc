/*
 * Three task states, Pending, Running and Done, numbered from zero.
 */
namespace Caching {
    public enum TaskState
    {
        Pending, Running, Done
    }
}
