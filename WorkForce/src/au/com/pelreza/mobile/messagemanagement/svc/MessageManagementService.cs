/*
 * Driver message access: all messages for a driver, several by GUID array, or one by GUID, plus
 * acknowledging a message for a device id.
 */
using System.Collections.Generic;

namespace au.com.pelreza.mobile.messagemanagement.svc
{
	public interface MessageManagementService
	{
		List<Message> GetDriverMessages(
										string driverGUID 
										);

		List<Message> GetMessages(
								string[] guids
								, string driverGUID
								);

		Message GetMessage(
						string guid
						, string driverGUID
						);

		bool AcknowledgeDriverMessage(
										string deviceId
										, string messageGUID
										);

	}
}
