/*
 * Holds no state: start goes through a private method that writes one info log line, while stop
 * and StopHessianServer have empty bodies.
 */
using Mivoza.Runtime.Network;

using WorkForce.DataAccessLayer;
using au.com.pelreza.mobile.drivermanagement;
using Mivoza.Runtime.Logging;

namespace WorkForce.Core.MT
{
	/// <summary>
	/// Start only logs a message; stop does nothing.
	/// </summary>
	public class HessianServer
	{
		public HessianServer ()
		{
		}

		public void start ()
		{
			StartHessianServer ();
		}

		public void stop ()
		{

		}

		private void StartHessianServer ()
		{
			Log.LogInfo ("Started Hessian Test Server!!!!!!!!");
		}

		private void StopHessianServer ()
		{

		}
	}

}
