using System;

namespace Mivoza.Runtime.QueueManagement
{
    /// <summary>
    /// Server invoke queue.
    /// </summary>
    public abstract class ServerInvokeQueue
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Runtime.QueueManagement.ServerInvokeQueue"/> class.
        /// </summary>
        /// <param name="args">Arguments.</param>
        public ServerInvokeQueue(params object[] args)
        {
            Args = args;
            Created = DateTime.Now;
            NoOfRetrys = 0;
            RetryNumber = -1;
        }


        /// <summary>
        /// Gets the arguments.
        /// </summary>
        /// <value>The arguments.</value>
        public object[] Args{ get; private set; }   

        /// <summary>
        /// Gets the task dlgt.
        /// </summary>
        /// <value>The task dlgt.</value>
        public TaskDelegate TaskDlgt { get; private set; }  

        /// <summary>
        /// Gets a value indicating whether this <see cref="Mivoza.Runtime.QueueManagement.ServerInvokeQueue"/> task completed.
        /// </summary>
        /// <value><c>true</c> if task completed; otherwise, <c>false</c>.</value>
        public bool TaskCompleted { get; private set; }

        /// <summary>
        /// Gets the created.
        /// </summary>
        /// <value>The created.</value>
        public DateTime Created { get; private set; }

        /// <summary>
        /// Gets or sets the no of retrys.
        /// </summary>
        /// <value>The no of retrys.</value>
        protected int NoOfRetrys { get; set; }

        /// <summary>
        /// Gets or sets the retry number.
        /// </summary>
        /// <value>The retry number.</value>
        protected int RetryNumber { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Mivoza.Runtime.QueueManagement.ServerInvokeQueue"/> remove after retrys.
        /// </summary>
        /// <value><c>true</c> if remove after retrys; otherwise, <c>false</c>.</value>
        protected bool RemoveAfterRetrys { get; set; }

        /// <summary>
        /// One static queue shared by all subclasses. Only one task runs at a time. Nothing here is
        /// written to the database.
        /// </summary>
        static System.Collections.Generic.Queue<TaskDelegate> _q = new System.Collections.Generic.Queue<TaskDelegate>();

        /// <summary>
        /// True while a chain of BeginInvoke callbacks is running. It is read and written only
        /// under lockObject.
        /// </summary>
        static bool Busy = false;

        static object lockObject = new object();

        /// <summary>
        /// Enqueue this instance.
        /// </summary>
        public void Enqueue ()
        {
            TaskDlgt = new TaskDelegate(Task);
            lock(lockObject)
            {
                _q.Enqueue(TaskDlgt);
                // A new run starts only when none is active. Otherwise the running chain reaches
                // this item through NextTask.
                if(!Busy) {
                    Busy = true;
                     TaskDlgt.BeginInvoke(TaskCallback, TaskDlgt);
                }
            }
        }

        static void TaskCallback(IAsyncResult ar) {
            TaskDelegate d =  ar.AsyncState as TaskDelegate;
            try {
                bool retVal = d.EndInvoke(ar);
                if (retVal)
                {
                    ServerInvokeQueue queueTask = (ServerInvokeQueue)d.Target;
                    queueTask.TaskCompleted = true;
                    lock(lockObject)
                    {
                        // Removes the head of the queue, which is the task that just ran.
                        _q.Dequeue();
                    }
                }
                else
                {
                    ServerInvokeQueue queueTask = (ServerInvokeQueue)d.Target;                    
                    queueTask.NoOfRetrys++;
                    Mivoza.Runtime.Logging.Log.LogInfo("TaskDelegate Target RetryNumber = " + queueTask.RetryNumber + "  NoOfRetrys = " + queueTask.NoOfRetrys);
                    // A RetryNumber of zero or below means the task is never given up and is
                    // retried without end.
                    if (queueTask.RetryNumber > 0 && queueTask.NoOfRetrys >= queueTask.RetryNumber)
                    {
                        Mivoza.Runtime.Logging.Log.LogInfo("Removing task from queue after " + queueTask.RetryNumber + " retries");
                        queueTask.TaskCompleted = true;
                        lock(lockObject)
                        {
                            _q.Dequeue();
                        }
                    }
                    else
                    {
                        Mivoza.Runtime.Logging.Log.LogInfo("Queued task " + queueTask.GetType() + "  sleeping for " + (queueTask.NoOfRetrys + 2) + " seconds");
                        // The wait grows by one second per failure: 3 s after the first failure, 4
                        // s after the second.
                        System.Threading.Thread.Sleep(2000 + (1000  * queueTask.NoOfRetrys));
                    }
                }
            }
            catch (Exception ex)
            {
                Mivoza.Runtime.Logging.Log.LogError(ex);
            }
            // Called even after an exception, so the chain keeps going and a failed head item runs
            // again.
            NextTask();
        }

        static void NextTask() {
            lock(lockObject)
            {
                if (_q.Count > 0) {
                    TaskDelegate d =  _q.Peek();
                    // Peek, not Dequeue: the item stays at the head until TaskCallback removes it.
                    d.BeginInvoke (TaskCallback, d);
                }
                else
                {
                    Busy = false;
                }
            }
        }

        #region ABSTRACTS
        protected abstract bool Task();
        #endregion

        /// <summary>
        /// Task delegate.
        /// </summary>
        public delegate bool TaskDelegate();
    }
}
