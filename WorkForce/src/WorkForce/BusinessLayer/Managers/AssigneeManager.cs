/*
 * Passes a driver GUID straight to AssigneeRepository and returns whatever assignee it finds,
 * adding no checks of its own.
 */
using WorkForce.DataAccessLayer;
using au.com.pelreza.mobile.drivermanagement;

namespace WorkForce.BusinessLayer.Managers
{
	public static class AssigneeManager
	{
		static AssigneeManager()
		{
		}

		public static Assignee GetAssigneeByDriverGuid(string driverGUID)
		{
			return AssigneeRepository.GetAssigneeByDriverGuid(driverGUID);
		}
	}
}
