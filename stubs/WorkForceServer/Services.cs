// Replacement of the dispatch server's /mobile-security, /mobile-driver, /mobile-codetable,
// /mobile-messaging, /mobile-geolocations and /mobile-attributes services.
using System;
using System.Collections.Generic;
using System.Linq;
using au.com.pelreza.mobile.attributemanagement;
using au.com.pelreza.mobile.attributemanagement.svc;
using au.com.pelreza.mobile.codetablemanagement;
using au.com.pelreza.mobile.codetablemanagement.svc;
using au.com.pelreza.mobile.drivermanagement;
using au.com.pelreza.mobile.drivermanagement.svc;
using au.com.pelreza.mobile.geolocationmanagement;
using au.com.pelreza.mobile.geolocationmanagement.svc;
using au.com.pelreza.mobile.messagemanagement;
using au.com.pelreza.mobile.messagemanagement.svc;
using au.com.pelreza.mobile.securitymanagement;
using au.com.pelreza.mobile.securitymanagement.svc;
using au.com.pelreza.mobile.taskmanagement;

namespace WorkForceServer
{
	public class SecurityService : Service, SecurityManagementService
	{
		public SecurityService(Store data) : base(data, "mobile-security") { }

		public bool RegisterDeviceIDForNotifications(string phoneToken, string deviceID)
		{
			lock (Data)
				Data.PushIds[deviceID ?? ""] = phoneToken;
			return Log("RegisterDeviceIDForNotifications", "token " + phoneToken + ", device " + deviceID, true);
		}

		/// <summary>
		/// The username, password and vehicle must be a driver's; the token comes back with the
		/// driver's GUID and IsAuthenticated, or with an Error and without the password.
		/// </summary>
		public Authentication LoginAndRegister(string deviceId, string deviceIPAddress, Authentication authenticationToken)
		{
			var t = authenticationToken ?? new Authentication();
			lock (Data)
			{
				Driver d = Data.Drivers.Find(x => string.Equals(x.Username, t.Username, StringComparison.OrdinalIgnoreCase));
				var reply = new Authentication(t.Username, t.Password, t.VehicleName) { IsActive = true };
				if (d == null || Data.Passwords[d.Username] != t.Password)
					reply.Error = "Invalid username or password";
				else if (!string.Equals(d.MyVehicle.Name, t.VehicleName, StringComparison.OrdinalIgnoreCase))
					reply.Error = "Vehicle " + t.VehicleName + " is not assigned to " + d.Username;
				else
				{
					reply.Username = d.Username;
					reply.DriverGUID = d.DriverGUID;
					reply.IsAuthenticated = true;
					Data.Sessions[deviceId ?? ""] = d.Username;
				}
				if (!reply.IsAuthenticated)
				{
					reply.Password = null;
					reply.IsActive = false;
				}
				return Log("LoginAndRegister", string.Format("device {0} ({1}), {2}/{3}", deviceId, deviceIPAddress, t.Username, t.VehicleName), reply,
					reply.IsAuthenticated ? "authenticated, driver " + reply.DriverGUID : "refused: " + reply.Error);
			}
		}

		public Authentication LogoffAndDeRegister(string deviceID, string deviceIPAddress, Authentication authenticationToken)
		{
			var reply = authenticationToken ?? new Authentication();
			reply.IsAuthenticated = false;
			reply.IsActive = false;
			reply.Error = null;
			lock (Data)
				Data.Sessions.Remove(deviceID ?? "");
			return Log("LogoffAndDeRegister", string.Format("device {0} ({1}), {2}", deviceID, deviceIPAddress, reply.Username), reply, "logged off");
		}

		public bool DevicePing(string deviceId, string deviceIPAddress)
		{
			return Log("DevicePing", deviceId + " (" + deviceIPAddress + ")", true);
		}
	}

	public class DriverService : Service, MobileDriverManagementService
	{
		public DriverService(Store data) : base(data, "mobile-driver") { }

		public Driver GetDriver(string username)
		{
			lock (Data)
			{
				Driver d = Data.Drivers.Find(x => x.Username == username);
				return Log("GetDriver", username, d, d == null ? "null" : d.DisplayName + ", " + d.DriverGUID);
			}
		}
	}

	public class CodeTableService : Service, MobileCodeTableManagementService
	{
		public CodeTableService(Store data) : base(data, "mobile-codetable") { }

		public CodeTables[] GetCodeTables()
		{
			lock (Data)
				return Log("GetCodeTables", "", Data.CodeTables.ToArray(), "[" + string.Join(", ", Data.CodeTables.Select(t => t.Name)) + "]");
		}

		public CodeTables GetCodeTableByName(string codeTableName)
		{
			lock (Data)
			{
				CodeTables t = Data.CodeTables.Find(x => x.Name == codeTableName);
				return Log("GetCodeTableByName", codeTableName, t, t == null ? "null" : t.Codes.Count + " codes");
			}
		}
	}

	public class MessageService : Service, MessageManagementService
	{
		public MessageService(Store data) : base(data, "mobile-messaging") { }

		bool For(Message m, string driverGUID)
		{
			Driver d = Data.DriverByGuid(driverGUID);
			string to = Data.MessageTo[m.MessageGUID];
			return d != null && (to == "*" || to == d.Username);
		}

		/// <summary>The driver's messages not yet acknowledged.</summary>
		public List<Message> GetDriverMessages(string driverGUID)
		{
			lock (Data)
				return Log("GetDriverMessages", driverGUID, Data.Messages.FindAll(m => !m.RespondedTo && For(m, driverGUID)));
		}

		public List<Message> GetMessages(string[] guids, string driverGUID)
		{
			lock (Data)
				return Log("GetMessages", string.Join(",", guids) + ", " + driverGUID, Data.Messages.FindAll(m => guids.Contains(m.MessageGUID) && For(m, driverGUID)));
		}

		public Message GetMessage(string guid, string driverGUID)
		{
			lock (Data)
			{
				Message m = Data.Messages.Find(x => x.MessageGUID == guid && For(x, driverGUID));
				return Log("GetMessage", guid + ", " + driverGUID, m, m == null ? "null" : "\"" + m.Subject + "\"");
			}
		}

		public bool AcknowledgeDriverMessage(string deviceId, string messageGUID)
		{
			lock (Data)
			{
				Message m = Data.Messages.Find(x => x.MessageGUID == messageGUID);
				if (m != null)
					m.RespondedTo = true;
				return Log("AcknowledgeDriverMessage", deviceId + ", " + messageGUID, m != null);
			}
		}
	}

	public class GeolocationService : Service, GeolocationManagementService
	{
		public GeolocationService(Store data) : base(data, "mobile-geolocations") { }

		public bool ReportGeoPositions(string driverGUID, string deviceIPAddress, MobileWebPositionCollection webPositions)
		{
			MobileWebPosition[] positions = webPositions == null || webPositions.Positions == null ? new MobileWebPosition[0] : webPositions.Positions;
			lock (Data)
			{
				List<MobileWebPosition> kept;
				if (!Data.Positions.TryGetValue(driverGUID ?? "", out kept))
					Data.Positions[driverGUID ?? ""] = kept = new List<MobileWebPosition>();
				kept.AddRange(positions);
			}
			return Log("ReportGeoPositions", driverGUID + " (" + deviceIPAddress + ")", webPositions != null,
				string.Join(" ", positions.Select(p => string.Format("{0},{1}@{2:HH:mm:ss}", p.latitude, p.longitude, p.eventTime))));
		}
	}

	/// <summary>Each value sent replaces the value of the same attribute, or is added.</summary>
	public class AttributeService : Service, MobileAttributeManagementService
	{
		public AttributeService(Store data) : base(data, "mobile-attributes") { }

		static string Name(object v)
		{
			var def = (AttributeDefinition)v.GetType().GetProperty("MyAttributeDefinition").GetValue(v, null);
			return def == null ? null : def.AttrName;
		}

		bool Update<T>(string method, string key, List<T> values, T[] sent) where T : class
		{
			lock (Data)
			{
				if (values != null)
					foreach (T v in sent)
					{
						var value = typeof(T).GetProperty("Value");
						T old = values.Find(x => Name(x) == Name(v));
						if (old != null)
							value.SetValue(old, value.GetValue(v, null), null);
						else
						{
							Store.Clean(v);
							values.Add(v);
						}
					}
				return Log(method, key + ", " + string.Join(", ", sent.Select(v => Name(v) + "=" + typeof(T).GetProperty("Value").GetValue(v, null))), values != null);
			}
		}

		List<JobLocationAttributeValue> StopValues(int id)
		{
			Job job;
			JobLocation stop = Data.FindStop(id, out job);
			return stop == null ? null : stop.AttributeValues;
		}

		List<JobItemAttributeValue> ItemValues(int id)
		{
			JobLocation stop;
			JobItem item = Data.FindItem(id, out stop);
			return item == null ? null : item.AttributeValues;
		}

		List<CustomerAttributeValue> CustomerValues(string guid)
		{
			Customer c = Data.Customers.Find(x => x.Guid == guid);
			return c == null ? null : c.AttributeValues;
		}

		List<JobAttributeValue> JobValues(int id)
		{
			Job job = Data.FindJob(id);
			return job == null ? null : job.AttributeValues;
		}

		public bool UpdateCustomerAttributeValues(string entityGUID, CustomerAttributeValue[] attributeValues)
		{
			return Update("UpdateCustomerAttributeValues", "customer " + entityGUID, CustomerValues(entityGUID), attributeValues);
		}

		public bool UpdateCustomerAttributeValue(string entityGUID, CustomerAttributeValue attributeValue)
		{
			return Update("UpdateCustomerAttributeValue", "customer " + entityGUID, CustomerValues(entityGUID), new[] { attributeValue });
		}

		public bool UpdateJobAttributeValues(int mivoZaJobId, JobAttributeValue[] attributeValues)
		{
			return Update("UpdateJobAttributeValues", "job " + mivoZaJobId, JobValues(mivoZaJobId), attributeValues);
		}

		public bool UpdateJobAttributeValue(int mivoZaJobId, JobAttributeValue attributeValue)
		{
			return Update("UpdateJobAttributeValue", "job " + mivoZaJobId, JobValues(mivoZaJobId), new[] { attributeValue });
		}

		public bool UpdateJobLocationAttributeValues(int mivoZaJobLocationId, JobLocationAttributeValue[] attributeValues)
		{
			return Update("UpdateJobLocationAttributeValues", "stop " + mivoZaJobLocationId, StopValues(mivoZaJobLocationId), attributeValues);
		}

		public bool UpdateJobLocationAttributeValue(int mivoZaJobLocationId, JobLocationAttributeValue attributeValue)
		{
			return Update("UpdateJobLocationAttributeValue", "stop " + mivoZaJobLocationId, StopValues(mivoZaJobLocationId), new[] { attributeValue });
		}

		public bool UpdateJobItemAttributeValues(int mivoZaJobItemId, JobItemAttributeValue[] attributeValue)
		{
			return Update("UpdateJobItemAttributeValues", "item " + mivoZaJobItemId, ItemValues(mivoZaJobItemId), attributeValue);
		}

		public bool UpdateJobItemAttributeValue(int mivoZaJobitemId, JobItemAttributeValue jobItemAttributeValue)
		{
			return Update("UpdateJobItemAttributeValue", "item " + mivoZaJobitemId, ItemValues(mivoZaJobitemId), new[] { jobItemAttributeValue });
		}
	}
}
