  
/*
 * Two workflow modes, organised by location or by job.
 */
namespace WorkForce {
	public enum WorkflowStyle
	{
		LocationBased, JobBased
 	}
	
}
