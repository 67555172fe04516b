// Stand-in for the Unity player running task continuations on its main thread: a frame runs as a task on the
// frame scheduler, so a ContinueWith the scripts make during a frame runs on the frame loop (after Update and the
// coroutines), not on the thread pool; runs repeat exactly. Continuations queued by these wait for the next frame.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        static readonly FrameTaskScheduler s_tasks = new FrameTaskScheduler();

        // Runs work inline on this thread with the frame scheduler as TaskScheduler.Current.
        static void OnFrameScheduler(Action work)
        {
            Task frame = new Task(work);
            s_tasks.Owner = Thread.CurrentThread;
            frame.RunSynchronously(s_tasks);
            if (frame.IsFaulted) ExceptionDispatchInfo.Capture(frame.Exception.InnerException).Throw();
        }
    }

    sealed class FrameTaskScheduler : TaskScheduler
    {
        readonly List<Task> queue = new List<Task>();
        internal Thread Owner;

        protected override void QueueTask(Task task) { lock (queue) queue.Add(task); }

        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
        {
            return Thread.CurrentThread == Owner && TryExecuteTask(task);
        }

        protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }

        // Runs what was queued before this call.
        internal void RunQueued()
        {
            Task[] due;
            lock (queue) { due = queue.ToArray(); queue.Clear(); }
            foreach (Task t in due) TryExecuteTask(t);
        }

        internal void Clear() { lock (queue) queue.Clear(); }
    }
}
