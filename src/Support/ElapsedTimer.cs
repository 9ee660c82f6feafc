using System;
using System.Diagnostics.CodeAnalysis;

namespace Support
{
    /// <summary>
    /// Measures wall-clock time from construction or from whatever StartTime is later set to.
    /// </summary>
    public class ElapsedTimer
    {
        /// <summary>
        /// Holds DateTime.MinValue until the constructor overwrites it with the current time.
        /// </summary>
        private DateTime m_StartTime = new DateTime();
        private static ElapsedTimer m_ConvenienceInstance = null;

        /// <summary>
        /// Creates a new timer and automatically starts it.
        /// </summary>
        /// <param name="verbose">If true, it will print out when the timer has started.</param>
        public ElapsedTimer(bool verbose = false) {
            if (verbose)
                Console.WriteLine("Timer started.");
            // Uses local time, so a clock or daylight-saving change while timing shifts the
            // elapsed value.
            StartTime = DateTime.Now;
        }

        /// <summary>The time at which the timer was started.</summary>
        public DateTime StartTime
        {
            get { return m_StartTime; }
            set { m_StartTime = value; }
        }

        /// <summary>
        /// Static reference to an instance of this timer, useful for
        /// timing code if you don't care about using a named timer.
        /// </summary>
        public static ElapsedTimer ConvenienceInstance
        {
            // Nothing here creates this instance; it stays null until a caller assigns one.
            get { return m_ConvenienceInstance; }
            set { m_ConvenienceInstance = value; }
        }

        /// <summary>
        /// Returns the number of milliseconds elapsed since the timer was
        /// started. This is a floating-point value.
        /// </summary>
        public double ElapsedMilliseconds {
            // Example: a start at 10:00:00.000 read at 10:00:01.250 gives 1250.0; the value can go
            // negative if StartTime is set in the future.
            get { return (DateTime.Now - StartTime).TotalMilliseconds; }
        }

        /// <summary>
        /// The body is empty, so calling Reset leaves StartTime unchanged.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic")]
        [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
        public void Reset() {
        }
    }
}
