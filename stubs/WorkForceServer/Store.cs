// Replacement of the dispatch server's database: drivers, jobs, code tables and messages read
// from a plain data file (see ServerData.txt) and kept in memory while the server runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using au.com.pelreza.mobile.attributemanagement;
using au.com.pelreza.mobile.codetablemanagement;
using au.com.pelreza.mobile.devicemanagement;
using au.com.pelreza.mobile.drivermanagement;
using au.com.pelreza.mobile.geolocationmanagement;
using au.com.pelreza.mobile.messagemanagement;
using au.com.pelreza.mobile.taskmanagement;
using au.com.pelreza.mobile.vehiclemanagement;

namespace WorkForceServer
{
	/// <summary>
	/// Everything the server knows. Local ids (JobId, TaskTypeId, ...) stay 0, as the phone gives
	/// its own; the server's ids are the MivoZa ids, the location's MivoZaJobID and the GUIDs.
	/// Each task type has its own PodType objects: the phone keeps a pod type under one task type.
	/// Callers lock the store while they read or change it.
	/// </summary>
	public class Store
	{
		public readonly List<Driver> Drivers = new List<Driver>();
		public readonly Dictionary<string, string> Passwords = new Dictionary<string, string>();
		public readonly List<Job> Jobs = new List<Job>();
		public readonly List<Customer> Customers = new List<Customer>();
		public readonly List<ItemType> ItemTypes = new List<ItemType>();
		public readonly List<CodeTables> CodeTables = new List<CodeTables>();
		public readonly List<Message> Messages = new List<Message>();
		/// <summary>Message GUID to the username it is for, or "*" for every driver.</summary>
		public readonly Dictionary<string, string> MessageTo = new Dictionary<string, string>();
		/// <summary>Positions reported, by driver GUID.</summary>
		public readonly Dictionary<string, List<MobileWebPosition>> Positions = new Dictionary<string, List<MobileWebPosition>>();
		/// <summary>Push registration id by device id.</summary>
		public readonly Dictionary<string, string> PushIds = new Dictionary<string, string>();
		/// <summary>Device id to the username logged in on it.</summary>
		public readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();
		/// <summary>One line per call, as printed.</summary>
		public readonly List<string> Calls = new List<string>();
		int lastId;

		public int NextId()
		{
			return ++lastId;
		}

		public static Store Load(string path)
		{
			var s = new Store();
			var podTypes = new Dictionary<string, PodType>();
			var taskTypes = new Dictionary<string, TaskType>();
			var defs = new Dictionary<string, AttributeDefinition>();
			var assignees = new Dictionary<string, Assignee>();
			object target = null;
			Job job = null;
			JobLocation stop = null;
			CodeTables table = null;
			int n = 0;
			foreach (string raw in File.ReadAllLines(path))
			{
				n++;
				string line = raw.Trim();
				if (line.Length == 0 || line[0] == '#')
					continue;
				string[] f = line.Split('|');
				Func<int, string> F = i => i < f.Length && f[i].Trim().Length > 0 ? f[i].Trim() : null;
				Func<int, int> I = i => s.Id(int.Parse(F(i)));
				try
				{
					switch (f[0])
					{
					case "driver":
						var driver = new Driver { Username = F(1), DriverGUID = F(4), Fname = F(5), Lname = F(6), DisplayName = F(5) + " " + F(6), MobileNumber = F(7), EmailAddress = F(1) + "@example.com" };
						driver.MyVehicle = new Vehicle { Name = F(3), Guid = "VEH-" + F(3), Description = F(3), VehicleStatus = "Active" };
						driver.MyDevice = new Device { MivozaDeviceId = F(8), Guid = "DEV-" + F(8), Description = "Handheld " + F(8), DeviceStatus = "Active" };
						s.Drivers.Add(driver);
						s.Passwords[F(1)] = F(2);
						assignees[F(1)] = new Assignee { AssingeeGuid = "ASG-" + F(4), AssigneeName = F(1), AssigneeDescription = driver.DisplayName, MyDriver = driver };
						break;
					case "podtype":
						podTypes[F(1)] = new PodType { Name = F(1), Guid = F(2), DisplayName = F(3), IsActive = true, MivoZaPodTypeID = s.NextId() };
						break;
					case "tasktype":
						taskTypes[F(1)] = new TaskType { Guid = F(1), Name = F(2), DisplayName = F(3), IsActive = true, MivozaTaskTypeId = s.NextId(),
							PodTypes = (F(4) ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(p => podTypes[p.Trim()])
							.Select(p => new PodType { Name = p.Name, Guid = p.Guid, DisplayName = p.DisplayName, IsActive = true, MivoZaPodTypeID = p.MivoZaPodTypeID }).ToList() };
						break;
					case "attrdef":
						defs[F(1)] = new AttributeDefinition { AttrName = F(1), Guid = F(2), DisplayLabel = F(3), DataTypeGuid = F(4), DataTypeName = F(5), IsActive = true, IsEditable = true };
						break;
					case "itemtype":
						s.ItemTypes.Add(new ItemType { Name = F(1), Guid = F(2), DisplayName = F(3), Description = F(4), IsActive = true, MivozaItemTypeId = s.NextId() });
						break;
					case "customer":
						var customer = new Customer { Guid = F(1), Name = F(2), Description = F(3) };
						s.Customers.Add(customer);
						target = customer;
						break;
					case "job":
						job = new Job { MivoZaJobId = I(1), Identifier = F(2), MyAssignee = assignees[F(3)], MyCustomer = s.Customers.Find(c => c.Guid == F(4)),
							MyTaskType = taskTypes[F(5)], Priority = F(6), PriorityOrder = int.Parse(F(7)), DueDate = Date(F(8)), Notes = F(9),
							PaymentType = F(10), PriorityDisplayColour = F(11), Status = "Received", TaskState = "Dispatched" };
						s.Jobs.Add(job);
						target = job;
						break;
					case "stop":
						stop = new JobLocation { MivoZaJobID = I(1), MyTaskType = taskTypes[F(2)], ordinal = F(3), name = F(4), address1 = F(5), suburb = F(6),
							postcode = F(7), state = F(8), country = "Australia", latitude = F(9), longitude = F(10), ContactName = F(11), ContactNumber = F(12),
							Comment = F(13), DueDate = job.DueDate, status = "Dispatched" };
						job.Locations.Add(stop);
						target = stop;
						break;
					case "item":
						var item = new JobItem { MivozaItemId = I(1), MyItemType = s.ItemTypes.Find(t => t.Name == F(2)), Description = F(3), PlannedQuantity = int.Parse(F(4)), Guid = F(5) };
						stop.Items.Add(item);
						target = item;
						break;
					case "attr":
						AddAttribute(target, defs[F(1)], F(2), s.NextId());
						break;
					case "codetable":
						table = new CodeTables { Name = F(1), Guid = F(2), Codes = new List<Code>() };
						s.CodeTables.Add(table);
						break;
					case "code":
						table.Codes = table.Codes.Concat(new[] { new Code { Value = F(1), Tag = F(2), Guid = F(3) } }).ToList();
						break;
					case "message":
						s.Messages.Add(new Message { MessageGUID = F(1), Created = Date(F(3)), Subject = F(4), MessageBody = F(5) });
						s.MessageTo[F(1)] = F(2);
						break;
					default:
						throw new FormatException("unknown record " + f[0]);
					}
				}
				catch (Exception e)
				{
					throw new FormatException(path + ":" + n + ": " + e.Message, e);
				}
			}
			return s;
		}

		int Id(int id)
		{
			lastId = Math.Max(lastId, id);
			return id;
		}

		/// <summary>"+D HH:mm" is D days from today at that time; anything else is a date as written.</summary>
		static DateTime Date(string v)
		{
			if (v == null)
				return DateTime.MinValue;
			if (v[0] == '+')
			{
				string[] p = v.Substring(1).Split(' ');
				return DateTime.Today.AddDays(int.Parse(p[0])).Add(TimeSpan.Parse(p[1], CultureInfo.InvariantCulture));
			}
			return DateTime.Parse(v, CultureInfo.InvariantCulture);
		}

		static void AddAttribute(object target, AttributeDefinition def, string value, int id)
		{
			if (target is Job j)
				j.AttributeValues.Add(new JobAttributeValue { MyAttributeDefinition = def, Value = value, MivoZaAttributeValueId = id });
			else if (target is JobLocation l)
				l.AttributeValues.Add(new JobLocationAttributeValue { MyAttributeDefinition = def, Value = value, MivoZaAttributeValueId = id });
			else if (target is JobItem i)
				i.AttributeValues.Add(new JobItemAttributeValue { MyAttributeDefinition = def, Value = value, MivoZaAttributeValueId = id });
			else
				((Customer)target).AttributeValues.Add(new CustomerAttributeValue { MyAttributeDefinition = def, Value = value, MivoZaAttributeValueId = id });
		}

		public Driver DriverByGuid(string guid)
		{
			return Drivers.Find(d => d.DriverGUID == guid);
		}

		public Job FindJob(int id)
		{
			return Jobs.Find(j => j.MivoZaJobId == id);
		}

		/// <summary>The stop whose MivoZaJobID (the server's location id) is id, with its job.</summary>
		public JobLocation FindStop(int id, out Job job)
		{
			foreach (Job j in Jobs)
				foreach (JobLocation l in j.Locations)
					if (l.MivoZaJobID == id)
					{
						job = j;
						return l;
					}
			job = null;
			return null;
		}

		/// <summary>The item with this server id, with the stop holding it.</summary>
		public JobItem FindItem(int id, out JobLocation stop)
		{
			foreach (JobLocation l in Jobs.SelectMany(j => j.Locations))
				foreach (JobItem i in l.Items)
					if (i.MivozaItemId == id)
					{
						stop = l;
						return i;
					}
			stop = null;
			return null;
		}

		public POD FindPod(int id, out JobLocation stop)
		{
			stop = Jobs.SelectMany(j => j.Locations).FirstOrDefault(l => l.Pods.Exists(p => p.MivoZaPodID == id));
			return stop == null ? null : stop.Pods.Find(p => p.MivoZaPodID == id);
		}

		/// <summary>Rejected, aborted, completed and unassigned jobs are no longer the driver's.</summary>
		public static bool IsOpen(Job j)
		{
			return j.Status != "Completed" && j.Status != "Rejected" && !new[] { "Completed", "Aborted", "Unassigned" }.Contains(j.TaskState);
		}

		public string CodeValue(string guid)
		{
			Code code = CodeTables.SelectMany(t => t.Codes).FirstOrDefault(c => c.Guid == guid);
			return code == null ? "?" : code.Value;
		}

		/// <summary>
		/// Sets every local id (an int field named ...Id that is not a MivoZa id) in an object sent
		/// by the phone back to 0, so that what the server hands out later is new to any phone.
		/// </summary>
		public static void Clean(object o)
		{
			Clean(o, new HashSet<object>());
		}

		static void Clean(object o, HashSet<object> seen)
		{
			if (o == null || o is string || !seen.Add(o))
				return;
			if (o is IEnumerable list)
			{
				foreach (object x in list)
					Clean(x, seen);
				return;
			}
			for (Type t = o.GetType(); t != null && t.Namespace != null && t.Namespace.StartsWith("au.com"); t = t.BaseType)
				foreach (FieldInfo fi in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (fi.FieldType == typeof(int) && fi.Name.EndsWith("Id", StringComparison.OrdinalIgnoreCase) && !fi.Name.StartsWith("mivo", StringComparison.OrdinalIgnoreCase))
						fi.SetValue(o, 0);
					else if (!fi.FieldType.IsValueType)
						Clean(fi.GetValue(o), seen);
				}
		}
	}
}
