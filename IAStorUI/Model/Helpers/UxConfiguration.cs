/*
 * Holds process-wide settable defaults: a test-mode flag, a one-second retry timeout and a
 * 300-millisecond throttle interval.
 */
using System;

namespace IAStorUI.Model.Helpers
{
    public static class UxConfiguration
    {
        public static bool IsTestConfiguration { get; set; } = false;

        public static TimeSpan RetryTimeout { get; set; } = TimeSpan.FromMilliseconds(1000);

        public static TimeSpan ThrottleValue { get; set; } = TimeSpan.FromMilliseconds(300);
    }
}
