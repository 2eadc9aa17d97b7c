// Stands in for the phone's main (UI) thread and its message loop, as Android's Looper runs it
// for the Xamarin.Forms platform: one thread runs posted work in order, awaits on it continue on
// it, and after each piece of work the host brings the pages' lifecycle up to date.
using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace FormsHost
{
    public sealed class MainThread : SynchronizationContext
    {
        readonly BlockingCollection<(Action Work, bool Activity)> queue = new BlockingCollection<(Action, bool)>();
        readonly Thread thread;
        volatile bool busy;
        long lastActivityTicks = DateTime.UtcNow.Ticks;

        /// <summary>Exceptions thrown by posted work; the loop goes on, as it reports them.</summary>
        public event Action<Exception> UnhandledException;

        /// <summary>Runs on the main thread after each piece of work.</summary>
        public event Action AfterWork;

        public MainThread()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsMainThread => Thread.CurrentThread == thread;

        /// <summary>
        /// Queues work. Work that is no activity (animation frames) does not count against
        /// <see cref="IsQuietFor"/>.
        /// </summary>
        public void Post(Action work, bool activity = true)
        {
            if (activity) Interlocked.Exchange(ref lastActivityTicks, DateTime.UtcNow.Ticks);
            if (!queue.IsAddingCompleted)
            {
                try { queue.Add((work, activity)); } catch (InvalidOperationException) { }
            }
        }

        /// <summary>Runs the work on the main thread and waits for it; its exception is rethrown here.</summary>
        public void Invoke(Action work)
        {
            if (IsMainThread)
            {
                work();
                return;
            }
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    try { work(); }
                    catch (Exception ex) { error = ex; }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        public T Invoke<T>(Func<T> work)
        {
            T result = default;
            Invoke(() => { result = work(); });
            return result;
        }

        /// <summary>True when nothing is queued or running and no activity came for the given time.</summary>
        public bool IsQuietFor(TimeSpan quiet) =>
            queue.Count == 0 && !busy &&
            DateTime.UtcNow.Ticks - Interlocked.Read(ref lastActivityTicks) >= quiet.Ticks;

        public void Stop() => queue.CompleteAdding();

        public override void Post(SendOrPostCallback d, object state) => Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

        public override SynchronizationContext CreateCopy() => this;

        void Loop()
        {
            SetSynchronizationContext(this);
            foreach (var (work, activity) in queue.GetConsumingEnumerable())
            {
                busy = true;
                Run(work);
                Run(() => AfterWork?.Invoke());
                if (activity) Interlocked.Exchange(ref lastActivityTicks, DateTime.UtcNow.Ticks);
                busy = false;
            }
        }

        void Run(Action work)
        {
            try { work(); }
            catch (Exception ex) { UnhandledException?.Invoke(ex); }
        }
    }
}
