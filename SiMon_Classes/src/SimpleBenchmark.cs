/*
 * Times a block of code inside a using statement. The constructor reports the start and starts a
 * stopwatch, and Dispose stops it and passes the name and the elapsed milliseconds to the finish
 * callback.
 */
using System;
using System.Diagnostics;

namespace SiMon_Classes
{
    public class SimpleBenchmark : IDisposable
    {
        private readonly Stopwatch myStopWatch;
        private readonly string benchmarkName;
        private readonly Action<string> actionWhenStarted;
        private readonly Action<string, long> actionWhenFinished;

        public SimpleBenchmark(string name, Action<string> inputActionWhenStarted = null, Action<string, long> inputActionWhenFinished = null, bool generateBaseOutputsWhenNothing = false)
        {
            myStopWatch = new Stopwatch();
            benchmarkName = name;
            actionWhenStarted = inputActionWhenStarted;
            actionWhenFinished = inputActionWhenFinished;

            // Console output is filled in only for callbacks left null, and only when the flag
            // asks for it.
            if (generateBaseOutputsWhenNothing)
            {
                if (actionWhenStarted == null)
                {
                    actionWhenStarted = (input) => Console.WriteLine($"Starting {input}");
                }
                if (actionWhenFinished == null)
                {
                    actionWhenFinished = (input, elapsed) => Console.WriteLine($"{input} elapsed after {elapsed}ms");
                }
            }

            // The start callback runs before the stopwatch starts, so its own duration is not
            // measured.
            actionWhenStarted?.Invoke(benchmarkName);
            myStopWatch.Start();
        }

        // Protected implementation of Dispose pattern.
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Each Dispose call stops and reports again, so a second call reports the same
                // elapsed time.
                myStopWatch.Stop();
                actionWhenFinished?.Invoke(benchmarkName, myStopWatch.ElapsedMilliseconds);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
