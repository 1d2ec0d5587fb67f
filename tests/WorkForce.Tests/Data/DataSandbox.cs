using WorkForce.DataLayer;
using WorkForce.Tests.Runtime;

namespace WorkForce.Tests.Data
{
	/// <summary>A fresh WorkForce database in the test's temp folder.</summary>
	public abstract class DataSandbox : Sandbox
	{
		protected readonly string DatabasePath;

		protected DataSandbox()
		{
			DatabasePath = PathOf("WorkForceAndroid");
			new DatabaseHelper(DatabasePath, true);
		}
	}
}
