/*
 * A task scheduler that runs at most a given number of its tasks at once on the thread pool; the
 * batch run queues one task per entry on it, so no more simulations run together than the
 * manifest's NumCores.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace SimManager
{
  public class LimitedConcurrencyLevelTaskScheduler : TaskScheduler
  {
    protected readonly LinkedList<Task> m_listTasks = new LinkedList<Task>();
    protected readonly int m_nMaxConcurrency;
    protected int m_nRunning = 0;

    public LimitedConcurrencyLevelTaskScheduler(int nMaxConcurrency)
    {
      if (nMaxConcurrency < 1)
        throw new ArgumentOutOfRangeException("nMaxConcurrency");
      m_nMaxConcurrency = nMaxConcurrency;
    }

    public override int MaximumConcurrencyLevel
    {
      get { return m_nMaxConcurrency; }
    }

    protected override void QueueTask(Task task)
    {
      lock (m_listTasks)
      {
        m_listTasks.AddLast(task);
        if (m_nRunning < m_nMaxConcurrency)
        {
          m_nRunning++;
          ThreadPool.UnsafeQueueUserWorkItem(_ => RunQueuedTasks(), null);
        }
      }
    }

    /// <summary>
    /// One of at most m_nMaxConcurrency workers: runs queued tasks until the queue is empty.
    /// </summary>
    protected void RunQueuedTasks()
    {
      while (true)
      {
        Task task;
        lock (m_listTasks)
        {
          if (m_listTasks.Count == 0)
          {
            m_nRunning--;
            return;
          }
          task = m_listTasks.First.Value;
          m_listTasks.RemoveFirst();
        }
        TryExecuteTask(task);
      }
    }

    /// <summary>
    /// Tasks are not run inline, so the limit also holds for waits on them.
    /// </summary>
    protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued)
    {
      return false;
    }

    protected override bool TryDequeue(Task task)
    {
      lock (m_listTasks)
        return m_listTasks.Remove(task);
    }

    protected override IEnumerable<Task> GetScheduledTasks()
    {
      lock (m_listTasks)
        return new List<Task>(m_listTasks);
    }
  }
}
