/*
 * Task contract for the mobile workflow: fetching a driver's assigned jobs and item types, loading
 * a job by id, reporting job and location status, and creating, updating and removing a job's
 * locations, items and POD records. Results are mostly bools; AddJob and AddItem return an int,
 * and AddItems and AddPODs return arrays of the same element type they receive.
 */
using System.Collections.Generic;
using au.com.pelreza.mobile.drivermanagement;

namespace au.com.pelreza.mobile.taskmanagement.svc
{
	public interface MobileTaskManagementService
	{		
		List<Job> GetAssigneeJobs(
									string driverGUID
									);
		
		List<ItemType> GetItemTypes(
									string driverGUID
									);

		Job GetJob(
							int id
							);
		
		bool UpdateJobStatus(
							int jobId
							,string state
							,string statusStr
							,string description
							);

		/// <summary>
		/// Location status carries the parent state name alongside the location's own state name.
		/// </summary>
		bool UpdateLocationStatus(
									int jobLocationId
									,string parentStateName
									,string locationStateName
									,string statusStr
									,string description
									);

		bool isUnassigned(
							int jobId
							);

		bool UpdateJob(
						Job job
						);

		int AddJob(
					Job job
					);
		
		bool RejectJob(
						int jobId
						, string reasonCodeGUID
						);

		bool UnableToCompleteLocation(
										int jobId
										,int jobLocationId
										,string reasonCodeGUID
										);

		/// <summary>
		/// Same inputs as UnableToCompleteLocation, plus a free-text reason.
		/// </summary>
		bool UnableToCompleteLocationWithReason(
												int jobId
												,int jobLocationId
												,string reasonCodeGUID
												, string reason
												);

		/// <summary>
		/// AcknowledgeJobDispatch and AcknowledgeJobUnallocation both pair a job id with the
		/// acknowledging Assignee.
		/// </summary>
		bool AcknowledgeJobDispatch(
									int id,
									Assignee assignee
									);

		bool AcknowledgeJobUnallocation(
										int id,
										Assignee assignee
										);

		//jobLocation RELATED
		bool UpdateJobLocation(
												int jobId
												,JobLocation jobLocation
												);

		bool AddJobLocation(
												int jobId
												,JobLocation jobLocation
												);

		bool RemoveJobLocation(
				int jobId
				,JobLocation jobLocation
				);

		bool UpdateItem(
				int jobId
				,JobItem item
				);

		bool UpdateItems(
										int jobId
										,JobItem[] items
										);

		int AddItem(
						int jobId
						,JobItem item
						);

		JobItem[] AddItems(
										int jobId
										,JobItem[] items
										);

		bool RemoveItem(
						int jobId
						,JobItem item
						);

		int AddPOD(
						int jobId
						,POD pod
						);
		
		POD[] AddPODs(
										int jobId
										,POD[] pods
										);

		bool UpdatePOD(
				int jobId
				,POD pod
				);

		bool RemovePOD(
				int jobId
				,POD pod
				);

	}
}
