using System;
using System.Threading;
using System.Collections.Concurrent;
using Mivoza.Runtime.Logging;

namespace Mivoza.Runtime.QueueManagement
{
    /// <summary>
    /// Processes queued items one at a time on a ThreadPool thread; derived classes override
    /// Process.
    /// </summary>
    public abstract class QueueProcessor<T>: IDisposable
    {
        protected T             QueueEntry;
        protected ConcurrentQueue<T> queue;
        
        private AutoResetEvent  _queueNotifier = new AutoResetEvent(false);
        
        public QueueProcessor(ConcurrentQueue<T> queue)
        {
            this.queue      = queue;
            // Set true at construction so the loop runs once StartProcessing is called.
            this.ProcessQueue = true;
        }

        public void Dispose()
        {
            if (_queueNotifier != null)
            {
                _queueNotifier.Dispose();
                _queueNotifier = null;
            }
        }
        
        public bool ProcessQueue
        { get; set; }

        public DateTime LastUsed
        { get; private set; }
        
        public void StartProcessing()
        {
            // Set again here so a restart after PauseProcessing or StopProcessing runs the loop.
            this.ProcessQueue = true;
        	// Queue it up
            ThreadPool.QueueUserWorkItem(this.ProcessingLoop, this.ProcessQueue);
        }
        public void StopProcessing()
        {
            this.ProcessQueue = false;
            // Clear out the queue
            this.queue = new ConcurrentQueue<T>();
          // Wakes the loop so it sees the flag and leaves instead of waiting forever.
          _queueNotifier.Set();
        }
        public void PauseProcessing()
        {
            this.ProcessQueue = false;
          _queueNotifier.Set();
        }

        // Loop to process the queued entries.
        private void ProcessingLoop(object context)
        {
            // outter loop, is invoked on a repeated basis and reinvokes the
            // wait/do until nesting below if there are items in the queue
            while (ProcessQueue == true)
            {
                // Waits until EnqueueAndSignal, Stop or Pause sets the event; AutoResetEvent lets
                // one wait through per Set.
                _queueNotifier.WaitOne();

                // TryPeek leaves the item in the queue, so the loop only moves on if Process
                // removes it, or throws and the entry is taken off below.
                while (ProcessQueue == true && queue.TryPeek(out QueueEntry))
                {
                    // A null entry throws here, outside the try, and ends the thread.
                    Log.LogInfo("Processing queue entry - " + QueueEntry.GetType());

                    try
                    {
                        LastUsed = DateTime.Now;
                        Process(QueueEntry);
                    }
                    catch(Exception ex)
                    {
                        Log.LogErrorStr("Error processing queue", ex);
                        // The failed entry leaves the queue so it is not peeked and run again at once.
                        T failed;
                        if (queue.TryPeek(out failed) && Equals(failed, QueueEntry))
                            queue.TryDequeue(out failed);
                    }
                }

                Log.LogDebug("Finished processing Queue");
            }
            
            Log.LogDebug("Exiting ProcessingLoop");
        }
        
        // Add a cache entry to the queue and signal the handler thread
        public void EnqueueAndSignal(T QueueEntry)
        {
            try
            {
                queue.Enqueue (QueueEntry);
                _queueNotifier.Set();			
            }
            catch(Exception ex)
            {
                Log.LogErrorStr("Failed to Enqueue entry " + QueueEntry.GetType(), ex);
            }
        }
        
        /// <summary>
        /// Runs the entry on its own pool thread, outside the queue, with no ordering against
        /// queued items.
        /// </summary>
        public void ProcessImmediately(T QueueEntry)
        {
            try
            {
            	ThreadPool.QueueUserWorkItem(this.ProcessCallBack, QueueEntry);
            }
            catch (Exception ex)
            {
                Log.LogErrorStr("Failed to Enqueue entry " + QueueEntry.GetType(), ex);
            }           
        }

        public int GetQueueCount()
        {
            if (queue != null)
                return queue.Count;
            else
                return 0;
        }

        private void ProcessCallBack(Object qEntry)
        {
            try
            {
                Process((T) qEntry);
            }
            catch (Exception ex)
            {
                Log.LogErrorStr("Error processing entry immediately", ex);
            }
        }
            	
        public virtual void Process(T QueueEntry)
        {
            // Should never get called - should be implemented in a derived class
            Log.LogError ("Base class Process method called!!");
        }
    }
}
