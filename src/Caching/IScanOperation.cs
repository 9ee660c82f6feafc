namespace Caching {
    using System;
    /// <summary>
    /// OnCompleted registers a callback to run when the scan finishes.
    /// </summary>
    public interface IScanOperation { bool IsCancelled { get; }
        void OnCompleted(Action callback); }
}
