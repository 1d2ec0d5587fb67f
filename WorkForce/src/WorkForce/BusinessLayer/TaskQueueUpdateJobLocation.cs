/*
 * Sends a changed job location to the server. The JobLocation is the only Args entry. Its
 * MivoZaJobID serves as both the queue name and the key sent to the server, so a location with
 * MivoZaJobID 15 goes on queue "15". The entry has a 7-day life and a 5000 ms delay, and Task
 * returns the wrapper's result.
 */
using System;

using Mivoza.Runtime;
using Mivoza.Runtime.QueueManagement;
using Mivoza.Runtime.Logging;

using WorkForce.BusinessLayer.Managers;
using au.com.pelreza.mobile.taskmanagement;
using WorkForce.Services;
using Mivoza.Runtime.Network;

namespace WorkForce.BusinessLayer
{
	/// <summary>
	/// Updates a job location using the serverqueue mechanism
	/// </summary>
	public class TaskQueueUpdateJobLocation : ServerUpdateQueue
    {
		/// <summary>
		/// The only argument is the job location, and the queue is named by its MivoZaJobID.
		/// </summary>
		public TaskQueueUpdateJobLocation(JobLocation jobLocation) : base(jobLocation)
        {
            // The name is the bare number with no "Job-" prefix, taken from MivoZaJobID rather
            // than a local job id.
            QueueName = jobLocation.MivoZaJobID.ToString();
            DaysToLive = 7;
            NextMessageDelayMillseconds = 5000;
        }

        protected override bool Task()
        {
			bool success = false;

			if(NetworkUtility.Instance.IsOnline())
			{
				try 
				{			
				        // Read inside the try, so a null here, from a failed as cast, throws on
				        // MivoZaJobID below, is logged, and Task returns false.
				        JobLocation jobLocation = Args[0] as JobLocation;

   	                Log.LogInfo("Executing TaskQueueUpdateJobLocation using queue " + QueueName);			

 	                NetworkUtility.Instance.AddNetworkConnection();			

						success = new HessianTaskWrapper().UpdateJobLocation(jobLocation.MivoZaJobID, jobLocation);
						if(success)
						{
							Log.LogInfo(string.Format("TaskQueueUpdateJobLocation :: Successfully updated server with MivozaJobId: {0} ", jobLocation.MivoZaJobID));
						}
				} 
				catch (Exception ex) 
				{
					Log.LogErrorStr("Error for TaskQueueUpdateJobLocation", ex);		            
				}
				finally
				{
					NetworkUtility.Instance.RemoveNetworkConnection();
				}
			}
			
			return success;
        }
    }
}
