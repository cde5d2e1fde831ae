using System;
using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace RalteRia
{
    /// <summary>
    /// Ensures TWAIN calls run on exactly one thread while preserving .NET's
    /// generic Execute&lt;T&gt; signature.
    /// </summary>
    public class ScannerThreadDispatcher : IDisposable
    {
        private readonly Thread _scannerThread;
        private readonly BlockingCollection<Func<object>> _workQueue = new BlockingCollection<Func<object>>();
        private readonly BlockingCollection<object> _resultQueue = new BlockingCollection<object>();
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();
        private int _scannerThreadId;

        public ScannerThreadDispatcher()
        {
            try
            {
                _scannerThread = new Thread(Run)
                {
                    IsBackground = true
                };
                _scannerThread.Start();
            }
            catch (Exception)
            {
                // Thread creation should not prevent the app from loading.
            }
        }

        public T Execute<T>(Func<T> func)
        {
            // Runs inline when already on the worker thread, since queuing here would wait on a
            // result that only this same thread could produce.
            if (Thread.CurrentThread.ManagedThreadId == _scannerThreadId)
                return func();

            _workQueue.Add(() => func());
            // Results come back through one shared queue, so each caller takes whichever result
            // the worker adds next, in the order work finishes. A work item's exception comes
            // back the same way and is thrown here, on the caller's thread.
            var result = _resultQueue.Take();
            if (result is ExceptionDispatchInfo error)
                error.Throw();
            return (T)result;
        }

        public void Dispose()
        {
            _cts.Cancel();
            _workQueue.CompleteAdding();
            _scannerThread.Join();
        }

        private void Run()
        {
            // Recorded on the worker itself so Execute can tell calls made from this thread.
            _scannerThreadId = Thread.CurrentThread.ManagedThreadId;
            try
            {
                // The token ends the loop at Dispose even if work is still queued; CompleteAdding
                // alone would let the queue drain first.
                foreach (var work in _workQueue.GetConsumingEnumerable(_cts.Token))
                {
                    object result;
                    try
                    {
                        result = work();
                    }
                    catch (Exception ex)
                    {
                        result = ExceptionDispatchInfo.Capture(ex);
                    }
                    _resultQueue.Add(result);
                }
            }
            catch (OperationCanceledException)
            {
                // Cancellation during Dispose ends the worker loop.
            }
        }
    }
}
