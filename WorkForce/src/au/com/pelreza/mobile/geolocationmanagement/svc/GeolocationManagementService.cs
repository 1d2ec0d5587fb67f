/*
 * Reports a batch of positions for a driver GUID and device IP address.
 */
namespace au.com.pelreza.mobile.geolocationmanagement.svc
{
	public interface GeolocationManagementService  
	{
		bool ReportGeoPositions(
			string driverGUID
			,string deviceIPAddress
			,MobileWebPositionCollection webPositions
		);
	}
}
