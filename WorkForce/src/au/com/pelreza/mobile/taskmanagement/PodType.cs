/*
 * Describes a kind of POD by integer ids, guid, name, display name, description and an active
 * flag, and is referenced from POD.PodType; every property stores its value without checks.
 */
using System;


namespace au.com.pelreza.mobile.taskmanagement
{    
    [Serializable]    
    public class PodType
    {

        #region Private Members
            private int podTypeId;
			/// <summary>
			/// A second int id alongside podTypeId; the class keeps the two independent.
			/// </summary>
			private int mivoZaPodTypeID;
			private string guid;
			private string name;
			private string displayName;
			private string description;			
			/// <summary>
			/// Defaults to false, so a new PodType is inactive until set.
			/// </summary>
			private bool isActive;
		#endregion
		#region Constructors
			public PodType()
			{
			}
		#endregion
		#region Public Properties
			public int PodTypeId
			{
				get { return this.podTypeId; }
				set { this.podTypeId = value; }
			}

			public int MivoZaPodTypeID
			{
				get { return this.mivoZaPodTypeID; }
				set { this.mivoZaPodTypeID = value; }
			}
			
				
			public string Guid
			{
				get { return this.guid; }
				set { this.guid = value; }
			}
			public string Name
			{
				get { return this.name; }
				set { this.name = value; }
			}		
			
			public string DisplayName
			{
				get { return this.displayName; }
				set { this.displayName = value; }
			}
		
			public string Description
			{
				get { return this.description; }
				set { this.description = value; }
			}
			
			public bool IsActive
			{
				get { return this.isActive; }
				set { this.isActive = value; }
			}
		#endregion
    }
}
