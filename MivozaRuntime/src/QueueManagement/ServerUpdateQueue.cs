using System;
using System.Collections.Concurrent;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Linq;
using Mivoza.Runtime.DataAccessLayer;
using Mivoza.Runtime.Network;
using Mivoza.Runtime.Logging;

namespace Mivoza.Runtime.QueueManagement
{

    /// <summary>
    /// Server update queue.
    /// </summary>
    public abstract class ServerUpdateQueue
    {
        /// <summary>
        /// The name of the default queue.
        /// </summary>
        protected static string SYSTEM = "System_Queue";
        /// <summary>
        /// Name of the current job queue.
        /// </summary>
        public static string CURRENT_JOB_QUEUE_NAME = String.Empty;

        /// <summary>
        /// One processor per queue name, shared by every subclass. Tasks with the same QueueName
        /// run one after another on the same processor.
        /// </summary>
        private static ConcurrentDictionary<string, TaskQueueProcessor> _queueProcessors = new ConcurrentDictionary<string, TaskQueueProcessor>();

        private int recordId;

        /// <summary>
        /// Guards database saves and deletes, recovery, the adding of tasks to processors and the
        /// removal of idle processors, so they never run at the same time.
        /// </summary>
        private static object lockObject = new object();

        /// <summary>
        /// Initializes a new instance of the <see cref="Mivoza.Runtime.QueueManagement.ServerUpdateQueue"/> class.
        /// </summary>
        /// <param name="args">Arguments.</param>
        public ServerUpdateQueue(params object[] args)
        {
            Args = args;
            Created = DateTime.Now;
            NoOfRetrys = 0;
            // A value of -1 means no limit. The retry checks only act on values above zero.
            MaxSendAttempts = -1;
            DaysToLive = -1;
            RemoveAfterRetries = false;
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
        /// Gets a value indicating whether this <see cref="Mivoza.Runtime.QueueManagement.ServerUpdateQueue"/> task completed.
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
        /// Gets or sets the max send attempts.
        /// </summary>
        /// <value>The max send attempts.</value>
        protected int MaxSendAttempts { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Mivoza.Runtime.QueueManagement.ServerUpdateQueue"/> remove after retries.
        /// </summary>
        /// <value><c>true</c> if remove after retries; otherwise, <c>false</c>.</value>
        protected bool RemoveAfterRetries { get; set; }

        /// <summary>
        /// Gets or sets the days to live.
        /// </summary>
        /// <value>The days to live.</value>
        protected int DaysToLive { get; set; }

        /// <summary>
        /// Gets or sets the name of the queue.
        /// </summary>
        /// <value>The name of the queue.</value>
        public string QueueName { get; protected set; }

        /// <summary>
        /// When above zero, this is the delay the processor goes back to after this task succeeds.
        /// Otherwise the default of 1000 ms is used.
        /// </summary>
        protected int NextMessageDelayMillseconds { get; set; }

        /// <summary>
        /// Enqueue this instance.
        /// </summary>
        public void Enqueue()
        {
            // The save must come first: it sets recordId, which DeepCopyArguments needs to read
            // the stored record back.
            recordId = Save(this);
            // Args are swapped for a copy read back from the database, so the queued task works on
            // the same values that recovery would use.
            DeepCopyArguments();
            AddTaskToQueue();
        }

        /// <summary>
        /// Invoke this instance.
        /// </summary>
        public bool Invoke()
        {
            // Runs Task on the calling thread and outside any queue. There is no retry and no
            // database removal.
            TaskDlgt = new TaskDelegate(Task);
            return TaskDlgt.Invoke();
        }

        /// <summary>
        /// Update existing saved record in SQLite DB
        /// with latest set of Args.
        /// </summary>
        private void DeepCopyArguments()
        {
            // No id from the save means there is nothing to read back, so the original Args are
            // kept.
            if (recordId <= 0)
                return;
            var record = ServerUpdateQueueRepository.Get(recordId);
            if (record != null)
            {
                try
                {
                    ServerUpdateQueue clonedQueueItem = Convert(record);
                    if (clonedQueueItem != null)
                    {
                        // A null or empty result leaves the current Args in place.
                        if (clonedQueueItem.Args != null && clonedQueueItem.Args.Length > 0)
                            Args = clonedQueueItem.Args;
                    }
                }
                catch (Exception ex)
                {
                    Log.LogErrorStr("Error converting in DeepCopyArguments", ex);
                }
            }
        }

        /// <summary>
        /// Adds to internal queue.
        /// </summary>
        private void AddTaskToQueue()
        {
			TaskQueueProcessor proc = null;
            // Only null falls back to System_Queue. An empty string is a name of its own and gets
            // its own processor.
            if(QueueName == null)
            {
               Log.LogWarn("ServerUpdateQueue::AddTaskToQueue - Queue Name is not set. Using default " + SYSTEM);
                QueueName = SYSTEM;
            }

            // Held from the lookup to the enqueue, so no other thread creates a second processor
            // for this name or removes this one as idle before the task is in it.
            lock (lockObject)
            {
                //? Ensure a processor exists for this queue and that it's running!!
                if (!_queueProcessors.TryGetValue(QueueName, out proc))
                {
                    Log.LogInfo("Creating Queue " + QueueName + " and starting processing for type " + this.GetType());
                    var queue = new ConcurrentQueue<TaskDelegate>();
                    proc = new TaskQueueProcessor(queue);
                    proc.StartProcessing();
                    _queueProcessors.TryAdd(QueueName, proc);
                }
                else
                    Log.LogInfo(string.Format("Using existing Queue {0} for type {1}", QueueName, this.GetType()));

                //? Add this task to processors queue
                TaskDlgt = new TaskDelegate(Task);
                try
                {
                    // The delegate's Target is this instance. Process casts Target back to
                    // ServerUpdateQueue to reach its settings.
                    proc.EnqueueAndSignal(TaskDlgt);
                }
                catch(Exception ex)
                {
                    Log.LogErrorStr("Failed to Enqueue and signal queue " + QueueName, ex); 
                }
            }

			//? Finally, now all items are queued up, cleanup any processors 
            //? operating on empty queues
            RemoveEmptyQueues();
        }


        /// <summary>
        /// Removes the empty queues.
        /// </summary>
        static private void RemoveEmptyQueues()
        {
            Log.LogDebug("ServerUpdateQueue::RemoveEmptyQueues");
            lock (lockObject)
            {
                try
                {
                    // A processor is removed only if its queue is empty and LastUsed is more than
                    // 10 minutes ago. For example, a queue empty for 11 minutes is removed, one
                    // empty for 5 is kept.
                    var emptyQueues = from q in _queueProcessors.Keys
                                      where
                                          _queueProcessors[q].GetQueueCount() == 0 &&
                                          DateTime.Now.Subtract(_queueProcessors[q].LastUsed).TotalMinutes > 10
                                      select q;
                    foreach (var eq in emptyQueues)
                        RemoveProcessor(eq);
                }
                catch (Exception ex)
                {
                    Log.LogErrorStr("Error clearing empty queue processors", ex);
                }
            }
        }

        /// <summary>
        /// Removes the processor for the specified queue key.
        /// </summary>
        /// <param name="key">Key.</param>
        static public void RemoveProcessor(string key)
        {
            // Stops and disposes the processor. An unknown key is only logged.
            TaskQueueProcessor proc = null;
            if (_queueProcessors.TryRemove(key, out proc))
            {
                if (proc != null)
                {
                    proc.StopProcessing();
                    proc.Dispose();
                    proc = null;
                }
                Log.LogInfo("ServerUpdatequeue:: Removed Processor for Queue Name " + key + ".");
            }
            else
            {
                Log.LogInfo("ServerUpdatequeue:: No Processor found for Queue Name " + key + ".");
            }
        }

        /// <summary>
        /// Recovers the tasks which are stored in database
        /// </summary>
        static public void RecoverTasks()
        {
            // Throws away all in-memory processors and rebuilds the queues from the database.
            // Replay calls AddTaskToQueue, not Enqueue, so no new rows are written.
            Log.LogDebug("ServerUpdateQueue::RecoverTasks");
            lock (lockObject)
            {
                try
                {
					// Clear down existing queued items in memory
				    foreach (var q in _queueProcessors.Values)
					{
						q.StopProcessing();
                        q.Dispose();
					}
                    _queueProcessors.Clear();

					// Now read all SQLite records into memory
                    var records = ServerUpdateQueueRepository.Find();
                    Log.LogInfo(records.Count + " Tasks to be replayed");
                    foreach (ServerUpdateQueueRecord record in records)
                    {
                        // Each record has its own try, so one bad record does not stop the others
                        // from being replayed.
                        try
                        {
							ServerUpdateQueue tuq = Convert(record);
                            if (tuq == null)
                            {
                                // Null here means the TypeName is missing or cannot be resolved.
                                // The row is deleted for good.
                                Log.LogInfo(string.Format("RecoverTasks - Convert of task record id {0} returned NULL. Removing this record from the database.", record.ServerUpdateQueueRecordId));
                                ServerUpdateQueueRepository.Delete(record.ServerUpdateQueueRecordId);
                            }
                            else
                            {
                                Log.LogInfo("Replaying task " + tuq.GetType().FullName + " using queue " + tuq.QueueName);
                                tuq.AddTaskToQueue();
                            }
                        }
                        catch (Exception ex)
                        {
                            Log.LogErrorStr("Error processing replayed task " + record.TypeName, ex);
                        }
                    }
                }
                catch (Exception e)
                {
                    Log.LogErrorStr("FATAL::Error during recovering server update tasks", e);
                }
            }
        }

        /// <summary>
        /// Gets the Queue entry count for the specified queue name
		/// <returns>-1 if queueName is null or empty. Otherwise returns 0 or queue entry count</returns>
        /// </summary>
        /// <param name="queueName">Queue name.</param>
        public static int GetQueueCount(string queueName)
        {
            // Returns -1 for a null or empty name and 0 when no processor exists for that name.
            if (string.IsNullOrEmpty(queueName))
                return -1;

            TaskQueueProcessor tuq;
            if (_queueProcessors.TryGetValue(queueName, out tuq))
            {
                return tuq.GetQueueCount();
            }

            return 0;
        }


		/// <summary>
		/// Sums the queued items across all processors that currently exist.
		/// </summary>
		public static int GetTotalQueueCount()
		{
			var count = 0;
            foreach(TaskQueueProcessor processor in _queueProcessors.Values)
			{
				count += processor.GetQueueCount();
			} 
			return count;
		}

        /// <summary>
        /// Saves a queue item to SQLite.
        /// </summary>
        /// <param name="qItem">Q item.</param>
        static int Save(ServerUpdateQueue qItem)
        {
            Log.LogDebug("ServerUpdateQueue::Save");
            int id = 0;
            lock (lockObject)
            {
                // The record carries the item's current recordId. The id is read back from the
                // record after the repository save.
                ServerUpdateQueueRecord record = Convert(qItem);
                ServerUpdateQueueRepository.Save(record);
                id = record.ServerUpdateQueueRecordId;
            }
            return id;
        }

        /// <summary>
        /// Remove the specified task.
        /// </summary>
        static void Remove(ServerUpdateQueue qItem)
        {
            Log.LogDebug("ServerUpdateQueue::Remove");
            lock (lockObject)
            {
                ServerUpdateQueueRepository.Delete(qItem.recordId);
            }
        }

        /// <summary>
        /// Convert the specified queue item.
        /// </summary>
        /// <param name="qItem">Q item.</param>
        private static ServerUpdateQueueRecord Convert(ServerUpdateQueue qItem)
        {
            // The assembly-qualified type name lets Type.GetType find the subclass again on
            // recovery. Null Args leave record.Args unset.
            ServerUpdateQueueRecord record = null;
            if (qItem != null)
            {
                record = new ServerUpdateQueueRecord()
                {
                    Created = qItem.Created,
                    TypeName = qItem.GetType().AssemblyQualifiedName,
                    QueueName = qItem.QueueName,
                    ServerUpdateQueueRecordId = qItem.recordId
                };

                //? Serialise the args
                if (qItem.Args != null)
                {
                    BinaryFormatter b = new BinaryFormatter();
                    using (MemoryStream from = new MemoryStream())
                    {
                        // Every argument must be serialisable by BinaryFormatter. Otherwise
                        // Serialize throws, and from Enqueue the exception escapes before anything
                        // is queued.
                        b.Serialize(from, qItem.Args);
                        record.Args = from.ToArray();
                    }
                }
            }
            return record;
        }


        /// <summary>
        /// Convert the specified SqLite queue record.
        /// Returns null if TypeName is missing or cannot be resolved.
        /// </summary>
        /// <param name="record">Record.</param>
        private static ServerUpdateQueue Convert(ServerUpdateQueueRecord record)
        {
            ServerUpdateQueue q = null;
            if (record != null)
            {
                if (string.IsNullOrEmpty(record.TypeName))
                {
                    Log.LogWarn("ServerUpdateQueue::Convert, No TypeName for record with Id: " + record.ServerUpdateQueueRecordId);
                    return null;
                }
                if (System.Type.GetType(record.TypeName) == null)
                {
                    Log.LogWarn(string.Format("ServerUpdateQueue::Convert, Cannot find matching Type for TypeName {0} (Record with Id: {1}", record.TypeName, record.ServerUpdateQueueRecordId));
                    return null;
                }

                //? Deserialise the args
                if (record.Args != null)
                {
                    object[] args = null;
                    BinaryFormatter b = new BinaryFormatter();
                    using (MemoryStream ms = new MemoryStream())
                    {
                        ms.Write(record.Args, 0, record.Args.Length);
                        ms.Seek(0, SeekOrigin.Begin);
                        args = (object[])b.Deserialize(ms);
                    }
                    if (args != null)
                    {
                        // The subclass needs a constructor that matches the stored arguments.
                        // Without stored arguments it needs a parameterless constructor.
                        q = (ServerUpdateQueue)Activator.CreateInstance(System.Type.GetType(record.TypeName), args);
                    }
                    else
                    {
                        Log.LogWarn(string.Format("ServerUpdateQueue::Convert, Args deserialisation returned NULL. (TypeName: {0}, Id: {1}", record.TypeName, record.ServerUpdateQueueRecordId));
                        q = (ServerUpdateQueue)Activator.CreateInstance(System.Type.GetType(record.TypeName));
                    }
                }
                else
                {
                    q = (ServerUpdateQueue)Activator.CreateInstance(System.Type.GetType(record.TypeName));
                }

                // The constructor set Created to now, so the stored time is restored. DaysToLive
                // then counts from the first enqueue, not from recovery.
                q.Created = record.Created;
                q.recordId = record.ServerUpdateQueueRecordId;
                q.QueueName = record.QueueName;
            }
            return q;
        }

		#region ABSTRACTS
		/// <summary>
		/// Return true when the server update succeeded. False counts as a failed attempt.
		/// </summary>
		protected abstract bool Task();
        #endregion

		

		/// <summary>
		/// Handles one named queue. Process dequeues an item only on success or when it gives up,
		/// so a failed item is tried again.
		/// </summary>
		public class TaskQueueProcessor : QueueProcessor<TaskDelegate>
		{
			/// <summary>
			/// The delay doubles on each pass that does not succeed: 1000, 2000, 4000 … up to
			/// 1,024,000 ms (about 17 minutes), reached after 10 doublings.
			/// </summary>
			const int MAX_DELAY_MILLISECONDS = 1024000;
			const int INIT_DEFAULT_DELAY_MILLISECONDS = 1000;
			/// <summary>
			/// The delay belongs to the processor, so it is shared by every item in this queue.
			/// </summary>
			private int currentDelay = INIT_DEFAULT_DELAY_MILLISECONDS;
			const int DELAY_MULTIPLIER = 2;
            Reachability reachability;

			public TaskQueueProcessor(ConcurrentQueue<TaskDelegate> queue) : base(queue) 
            {
            }

            void HandleReachabilityUpdated(object sender, ReachabilityEventArgs e)
            {
                Console.WriteLine("TaskQueueProcessor received ReachabilityUpdated event");
            }

			#region implemented abstract members of QueueProcessor

			public override void Process(TaskDelegate TskDlgt)
			{
                var succeeded = false;
                var isOffline = false;
                var initialDelay = INIT_DEFAULT_DELAY_MILLISECONDS;

				try
				{
                    ServerUpdateQueue queueTask = (ServerUpdateQueue)TskDlgt.Target;

                    // A task can set the delay the processor resets to after it succeeds.
                    if(queueTask.NextMessageDelayMillseconds > 0)
                    {
                        initialDelay = queueTask.NextMessageDelayMillseconds;
                    }
    
					Log.LogInfo("Processing Queue " + queueTask.QueueName + " - calling task for saved server queue record " + queueTask.recordId);

                    // Server reachability is checked on every pass, before the task is called.
                    if (NetworkUtility.Instance.IsOnline())
                    {
                        succeeded = TskDlgt.Invoke();
                        if (succeeded)
                        {
                            queueTask.TaskCompleted = true;
                            ServerUpdateQueue.TaskDelegate q;
                            // Takes the item at the head of the queue, which is expected to be
                            // this task.
                            queue.TryDequeue(out q);
                            ServerUpdateQueue.Remove(queueTask);
                        }
                        else
                        {
                            // Attempts are counted only in memory. The record stores no count, so
                            // a recovered task starts again from zero.
                            queueTask.NoOfRetrys++;

                            bool doRemove = false;
                            // MaxSendAttempts takes precedence. DaysToLive is checked only when
                            // MaxSendAttempts is zero or below. With MaxSendAttempts 3, the third
                            // failure gives up.
                            if (queueTask.MaxSendAttempts > 0)
                            {
                                Log.LogInfo("TaskDelegate Target RetryNumber = " + queueTask.MaxSendAttempts + "  NoOfRetrys = " + queueTask.NoOfRetrys);
                                if (queueTask.NoOfRetrys >= queueTask.MaxSendAttempts)
                                {
                                    Log.LogInfo("Removing task from queue after " + queueTask.MaxSendAttempts + " retries");
                                    doRemove = true;
                                }
                            }
                            else if (queueTask.DaysToLive > 0)
                            {
                                var now = DateTime.Now;
                                // For example, a task created at 10:00 with DaysToLive 2 is given
                                // up on the first failure after 10:00 two days later.
                                var dateCreatedPlusX = queueTask.Created.AddDays(queueTask.DaysToLive);
                                if (now > dateCreatedPlusX)
                                {
                                    Log.LogInfo("Removing task from queue after " + queueTask.DaysToLive + " days.");
                                    doRemove = true;
                                }
                            }
                            
                            if (doRemove)
                            {
                                queueTask.TaskCompleted = true;
                                ServerUpdateQueue.TaskDelegate r;
                                queue.TryDequeue(out r);
                                // When giving up because of an attempt limit without
                                // RemoveAfterRetries, the row stays and the task comes back on the
                                // next RecoverTasks.
                                if (queueTask.DaysToLive > 0 || queueTask.RemoveAfterRetries)
                                {
                                    //? Remove record from database if the task was configured to fail after X days
                                    Log.LogInfo("Removing task " + queueTask.GetType() + " from Database");
                                    ServerUpdateQueue.Remove(queueTask);
                                }
                                else
                                {
                                    Log.LogInfo("Task " + queueTask.GetType() + " removed from Queue but remains in database");
                                }
                            }
                            else
                            {
                                Log.LogInfo("Kept task " + queueTask.GetType() + "  in Queue");
                                // re-enqueue task, it encountered a problem
                                queueTask.recordId = ServerUpdateQueue.Save(queueTask);
                            }
                        }
                    }
                    else
                    {
                        // Going offline does not count as an attempt, but the delay still grows.
                        isOffline = true;
						Log.LogInfo("Processing Queue " + queueTask.QueueName + " - Network offline so not calling task for saved server queue record " + queueTask.recordId + ". Sleeping for " + currentDelay + " milliseconds.");   
					}
				}
				catch(Exception ex)
				{
                    //? Don't save until network is online again
                    Log.LogError(ex);					
				}
			
                // Only a success resets the delay, to the task's own value or 1000 ms.
                if(succeeded)
                {
                    //? Reset delay back to default value for next iteration
                    currentDelay = initialDelay;
                }

				try
				{
					// Every pass sleeps, successful or not, so even successful items are spaced by
					// the current delay.
					System.Threading.Thread.Sleep(currentDelay);
				}
				catch(System.Threading.ThreadInterruptedException)
				{
					// An interrupt ends this pass without growing the delay.
					return;
				}

				// Example: after failures at 1000 and 2000 ms, the next sleep is 4000 ms.
				if (!succeeded && currentDelay < MAX_DELAY_MILLISECONDS)
				{
					// delay next iteration
					currentDelay *= DELAY_MULTIPLIER;
				}
			}                
                            			
			#endregion
		}

		/// <summary>
		/// Task delegate.
		/// </summary>
		public delegate bool TaskDelegate();
    }



}
