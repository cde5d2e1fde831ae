// Stands in for the Windows app host (WinUI's DispatcherQueue and MAUI's Windows dispatcher): the main thread's work queue.
using Microsoft.Maui.Dispatching;

namespace MauiHost;

/// <summary>
/// The dispatcher of the host's main thread: a single-thread work queue that <see cref="Run"/> works off on the
/// thread that made it.
/// </summary>
public sealed class MainThreadDispatcher : IDispatcher
{
    readonly object gate = new();
    readonly Queue<Action> queue = new();

    public MainThreadDispatcher()
    {
        Thread = Thread.CurrentThread;
    }

    /// <summary>The main thread: the thread that made the dispatcher and runs its loop.</summary>
    public Thread Thread { get; }

    public bool IsDispatchRequired => Thread.CurrentThread != Thread;

    public bool Dispatch(Action action)
    {
        ArgumentNullException.ThrowIfNull(action);
        lock (gate)
        {
            queue.Enqueue(action);
            Monitor.PulseAll(gate);
        }
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        ArgumentNullException.ThrowIfNull(action);
        Task.Delay(delay).ContinueWith(_ => Dispatch(action), TaskScheduler.Default);
        return true;
    }

    public IDispatcherTimer CreateTimer() => new MainThreadDispatcherTimer(this);

    /// <summary>Works off the queue on the calling (main) thread until <paramref name="token"/> is cancelled.</summary>
    public void Run(CancellationToken token)
    {
        if (IsDispatchRequired)
            throw new InvalidOperationException("The dispatcher loop runs on the thread that made the dispatcher.");

        SynchronizationContext.SetSynchronizationContext(new MainThreadSynchronizationContext(this));
        using var registration = token.Register(() => { lock (gate) Monitor.PulseAll(gate); });
        while (true)
        {
            Action action;
            lock (gate)
            {
                while (queue.Count == 0 && !token.IsCancellationRequested)
                    Monitor.Wait(gate);
                if (token.IsCancellationRequested)
                    return;
                action = queue.Dequeue();
            }
            Invoke(action);
        }
    }

    static void Invoke(Action action)
    {
        try
        {
            action();
        }
        catch (Exception ex)
        {
            // WinUI reports an exception that escapes the UI thread's work as unhandled; here it is written out
            // and the loop goes on, so one failed callback doesn't end the headless host.
            Console.Error.WriteLine("Unhandled exception on the main thread: " + ex);
        }
    }
}

/// <summary>Hands out the main thread's dispatcher on the main thread, and none on other threads (as WinUI does).</summary>
public sealed class MainThreadDispatcherProvider : IDispatcherProvider
{
    public MainThreadDispatcherProvider(MainThreadDispatcher dispatcher)
    {
        Dispatcher = dispatcher;
    }

    public MainThreadDispatcher Dispatcher { get; }

    public IDispatcher GetForCurrentThread() => Dispatcher.IsDispatchRequired ? null : Dispatcher;
}

/// <summary>A timer whose Tick is raised on the main thread.</summary>
public sealed class MainThreadDispatcherTimer : IDispatcherTimer
{
    readonly MainThreadDispatcher dispatcher;
    readonly object gate = new();
    Timer timer;

    public MainThreadDispatcherTimer(MainThreadDispatcher dispatcher)
    {
        this.dispatcher = dispatcher;
    }

    public TimeSpan Interval { get; set; }

    public bool IsRepeating { get; set; } = true;

    public bool IsRunning { get; private set; }

    public event EventHandler Tick;

    public void Start()
    {
        lock (gate)
        {
            if (IsRunning)
                return;
            IsRunning = true;
            var period = !IsRepeating ? Timeout.InfiniteTimeSpan : Interval > TimeSpan.Zero ? Interval : TimeSpan.FromMilliseconds(1);
            timer = new Timer(_ => dispatcher.Dispatch(OnTick), null, Interval, period);
        }
    }

    public void Stop()
    {
        lock (gate)
        {
            if (!IsRunning)
                return;
            IsRunning = false;
            timer?.Dispose();
            timer = null;
        }
    }

    void OnTick()
    {
        if (!IsRunning)
            return;
        if (!IsRepeating)
            Stop();
        Tick?.Invoke(this, EventArgs.Empty);
    }
}

/// <summary>The main thread's synchronization context: awaits on the main thread come back to it.</summary>
public sealed class MainThreadSynchronizationContext : SynchronizationContext
{
    readonly MainThreadDispatcher dispatcher;

    public MainThreadSynchronizationContext(MainThreadDispatcher dispatcher)
    {
        this.dispatcher = dispatcher;
    }

    public override void Post(SendOrPostCallback d, object state) => dispatcher.Dispatch(() => d(state));

    public override void Send(SendOrPostCallback d, object state)
    {
        if (!dispatcher.IsDispatchRequired)
        {
            d(state);
            return;
        }
        using var done = new ManualResetEventSlim();
        Exception error = null;
        dispatcher.Dispatch(() =>
        {
            try { d(state); }
            catch (Exception ex) { error = ex; }
            finally { done.Set(); }
        });
        done.Wait();
        if (error != null)
            throw error;
    }

    public override SynchronizationContext CreateCopy() => new MainThreadSynchronizationContext(dispatcher);
}
