using WorkForce.BusinessLayer.Managers;

namespace Mivoza.Runtime.ServerStateManagement
{
	/// <summary>
	/// The server's state codes, as the int overloads of JobStateManagement read them.
	/// </summary>
	public static class StatusConstant
	{
		public const int DISPATCHED = (int)JobStateManagement.TASK_STATE.DISPATCHED;
		/// <summary>
		/// A received stop is not yet actioned; the pickup and delivery codes are the same.
		/// </summary>
		public const int RECEIVED = (int)JobStateManagement.PICKUP_STATUS.PICKUP_UNACTIONED;
		/// <summary>
		/// A job acknowledged to the server but not yet accepted by the driver reads as received.
		/// </summary>
		public const int UNASSIGNED = (int)JobStateManagement.JOB_STATUS.RECEIVED;
		public const int COMPLETED = (int)JobStateManagement.TASK_STATE.COMPLETED;
		/// <summary>
		/// A rejected job's task is aborted on the server.
		/// </summary>
		public const int REJECTED = (int)JobStateManagement.TASK_STATE.ABORTED;
		public const int ABORTED = (int)JobStateManagement.TASK_STATE.ABORTED;
	}
}

namespace Mivoza.Runtime.StatefulService
{
	/// <summary>
	/// Task state codes of a job on the server.
	/// </summary>
	public static class JobStateId
	{
		/// <summary>
		/// A job cancelled on the server is deleted there.
		/// </summary>
		public const int Cancelled = (int)JobStateManagement.TASK_STATE.DELETED;
	}
}
