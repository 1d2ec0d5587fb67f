/*
 * Checks reachability against a local listener made by Listen: NetworkUtility reports online while
 * the listener runs and offline once it stops. A Reachability instance first raises
 * ReachabilityUpdated with ViaWiFi, then NotReachable once ConnectivityManager.ForcedConnected is
 * set to false.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using Android.App;
using Android.Content;
using Android.Net;
using Mivoza.Runtime.Network;
using Xunit;

namespace WorkForce.Tests.Runtime
{
	[Collection(SharedStatics.Name)]
	public class ReachabilityTests : Sandbox
	{
		[Fact]
		public void NetworkUtilityReportsWhetherTheServerHostAnswers()
		{
			var server = Listen();
			NetworkUtility.Instance.Initialise(new Application(), UriOf(server));
			Assert.True(NetworkUtility.Instance.IsOnline());

			server.Stop();
			Assert.False(NetworkUtility.Instance.IsOnline());
		}

		[Fact]
		public void ReachabilityUpdatedReportsTheReachableHostThenTheLostNetwork()
		{
			var server = Listen();
			// Updates can arrive on other threads, so statuses pass through a BlockingCollection
			// that the test waits on.
			var statuses = new BlockingCollection<ReachabilityStatus>();
			NetworkUtility.Instance.Initialise(new Application(), UriOf(server));
			ConnectivityManager.ForcedConnected = true;
			try {
				using (var reachability = new Reachability(new Application(), UriOf(server), true)) {
					reachability.ReachabilityUpdated += (sender, e) => statuses.Add(e.Status);
					ReachabilityStatus status;
					Assert.True(statuses.TryTake(out status, 10000));
					Assert.Equal(ReachabilityStatus.ViaWiFi, status);

					ConnectivityManager.ForcedConnected = false;
					var connectivity = (ConnectivityManager)new Application().GetSystemService(Context.ConnectivityService);
					var clock = Stopwatch.StartNew();
					// Raises the network change every 200 ms, for up to 10 s, until a status
					// arrives.
					do
						connectivity.NotifyDefaultNetworkActive();
					while (!statuses.TryTake(out status, 200) && clock.ElapsedMilliseconds < 10000);
					Assert.Equal(ReachabilityStatus.NotReachable, status);
				}
			} finally {
				// Reset to null in finally, so an assertion that fails cannot leave the connection
				// forced for other tests.
				ConnectivityManager.ForcedConnected = null;
				server.Stop();
			}
		}
	}
}
