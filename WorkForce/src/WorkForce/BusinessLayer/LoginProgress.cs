/*
 * Mutable holder of login state flags, a failure reason and two byte-sized progress counters.
 */
namespace WorkForce.BusinessLayer {
	public class LoginProgress {
		
		public LoginProgress() {}
		
		public bool InProgress { get; set; }
		
		public bool IsComplete { get; set; }
		
		public bool Authenticated { get; set; }

		public bool Failed { get; set; }

		public string FailureReason { get; set; }

		public byte CodeTableProgress { get; set; }

		public byte JobsDownloadProgress { get; set; }
	}
}
