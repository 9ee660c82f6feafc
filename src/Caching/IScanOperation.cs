namespace Caching {
    using System;
    /// <summary>
    /// OnCompleted runs the work while the progress dialog shows and returns once it is done.
    /// </summary>
    public interface IScanOperation { bool IsCancelled { get; }
        void OnCompleted(Action callback); }
}
