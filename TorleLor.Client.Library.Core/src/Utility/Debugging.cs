/*
 * Decides at startup whether the process runs in debug mode, from an attached debugger or a
 * "debug" command-line argument, and stores the results in two static properties. SetDebugMode
 * must run before the properties are read, since InDebugMode stays false until then.
 */
using System;
using System.Diagnostics;
using System.Linq;

namespace TorleLor.Client.Library.Utility
{
    public static class Debugging
    {
        public static bool InDebugMode { get; set; }
        public static bool NoVersionCheck { get; set; } = false;
        public static void SetDebugMode()
        {
            bool debugMode = false;
            bool noVersionCheck = false;

            if (IsDebuggerAttached())
                debugMode = true;
            if (CommandLineArgsContainsDebugFlag())
                debugMode = true;
            InDebugMode = debugMode;

            Trace.TraceInformation($"Debug mode is active: {debugMode}");

            if (CommandLineArgsContainsNoVersionCheckFlag())
                noVersionCheck = true;

            // The "noversioncheck" argument has no effect unless debug mode is also on, so both
            // conditions must hold for the flag to be true.
            NoVersionCheck = debugMode && noVersionCheck;
        }

        private static bool IsDebuggerAttached() => Debugger.IsAttached;
        private static bool CommandLineArgsContainsDebugFlag()
        {
            var args = Environment.GetCommandLineArgs();
            if (args is null || args.Length == 0) return false;

            // Whole arguments are compared, ignoring case, so "DEBUG" matches but "--debug" does
            // not.
            return args.Any(x => x.Equals("debug", StringComparison.InvariantCultureIgnoreCase));
        }
        private static bool CommandLineArgsContainsNoVersionCheckFlag()
        {
            var args = Environment.GetCommandLineArgs();
            if (args is null || args.Length == 0) return false;

            return args.Any(x => x.Equals("noversioncheck", StringComparison.InvariantCultureIgnoreCase));
        }
    }
}
