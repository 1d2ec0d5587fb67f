/*
 * A serializable data holder for a task type, with a local TaskTypeId, a server-side
 * MivozaTaskTypeId, a GUID, names, an active flag and its POD types. JobLocationsManager scans
 * PodTypes by Name to find the "Signature" and "Photo" types. JobItemsManager compares Name
 * against the job type constants.
 */
using System.Collections.Generic;

namespace au.com.pelreza.mobile.taskmanagement
{
	[System.Serializable]
	public class TaskType
	{
		private int taskTypeId;
		private int mivozaTaskTypeId;
		private string guid;
		private string name;
		private string displayName;
		private string description;
		
		private bool isActive;
		/// <summary>
		/// Starts as an empty list, so lookups can iterate without a null check unless the setter
		/// assigns null.
		/// </summary>
		private List < PodType > podTypes = new List < PodType > ();
		
		public int TaskTypeId
		{
			get
			{
				return this.taskTypeId;
			}
			set
			{
				this.taskTypeId = value;
			}
		}

		public int MivozaTaskTypeId
		{
			get
			{
				return this.mivozaTaskTypeId;
			}
			set
			{
				this.mivozaTaskTypeId = value;
			}
		}

		public string Guid
		{
			get
			{
				return this.guid;
			}
			set
			{
				this.guid = value;
			}
		}
		
		/// <summary>
		/// Compared by exact string equality elsewhere, so its case and spelling must match those
		/// constants.
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}

		public string DisplayName
		{
			get
			{
				return this.displayName;
			}
			set
			{
				this.displayName = value;
			}
		}

		public string Description
		{
			get
			{
				return this.description;
			}
			set
			{
				this.description = value;
			}
		}

		public bool IsActive
		{
			get
			{
				return this.isActive;
			}
			set
			{
				this.isActive = value;
			}
		}

		public List < PodType > PodTypes
		{
			get
			{
				return this.podTypes;
			}
			set
			{
				this.podTypes = value;
			}
		}
	}
}
