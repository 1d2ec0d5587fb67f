/*
 * Device session contract: register a phone token for notifications against a device id, log in or
 * log off by passing and receiving an Authentication object along with the device id and IP
 * address, and ping with the device id and IP address.
 */
using au.com.pelreza.mobile.drivermanagement;

namespace au.com.pelreza.mobile.securitymanagement.svc
{
	public interface SecurityManagementService  
	{

		bool RegisterDeviceIDForNotifications(
												string phoneToken
												, string deviceID
												);
		
		Authentication LoginAndRegister(
										string deviceId
										, string deviceIPAddress
										, Authentication authenticationToken
										);

		Authentication LogoffAndDeRegister(
											string deviceID
											, string deviceIPAddress
											, Authentication authenticationToken
											);

		bool DevicePing(
				string deviceId
				, string deviceIPAddress
				);

	}
}
