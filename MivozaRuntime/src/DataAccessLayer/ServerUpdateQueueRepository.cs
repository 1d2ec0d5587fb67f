/*
 * Persists queued server updates as ServerUpdateQueueRecord rows, through static methods that each
 * run in their own RuntimeUnitOfWork. Find returns every row ordered by id, and GetQueueNames runs
 * raw SQL for the distinct queue names. ArgsStr lets callers keep Args as text by copying chars to
 * and from the byte array.
 */
using System;
using System.Collections.Generic;
using Catnap;
using Catnap.Citeria.Conditions;
using Mivoza.Runtime.DataLayer;

namespace Mivoza.Runtime.DataAccessLayer
{
	public class ServerUpdateQueueRepository
	{
		public ServerUpdateQueueRepository ()
		{
		}
			
		public static IList<ServerUpdateQueueRecord> Find () {
			List<ServerUpdateQueueRecord> records = null;
			using (var unit = RuntimeUnitOfWork.Start())
			{
				records = unit.Session.List<ServerUpdateQueueRecord>();
				records.Sort(delegate(ServerUpdateQueueRecord a, ServerUpdateQueueRecord b) { 
					return a.ServerUpdateQueueRecordId.CompareTo(b.ServerUpdateQueueRecordId);});	
			}
			return records;
		}

		public static ServerUpdateQueueRecord Get(int recordId)
		{
			ServerUpdateQueueRecord record = null;
			using (var unit = RuntimeUnitOfWork.Start())
			{
				record = unit.Session.Get<ServerUpdateQueueRecord>(recordId);
			}	
			return record;
		}

		public static void Save(ServerUpdateQueueRecord record)
		{
			using (var unit = RuntimeUnitOfWork.Start())
			{
				unit.Session.SaveOrUpdate(record);
			}
		}

		public static void Delete(int recordId) {
			using (var unit = RuntimeUnitOfWork.Start())
			{
				unit.Session.Delete<ServerUpdateQueueRecord>(recordId);
			}
		}

		public static String [] GetQueueNames() {
			String[] queueNames = null;
			using (var unit = RuntimeUnitOfWork.Start()) {
				DbCommandSpec cmdSpec = new DbCommandSpec().SetCommandText(
					"select distinct q.QueueName from ServerUpdateQueue q"
				);

				var result = unit.Session.ExecuteQuery(cmdSpec);
				// The array is sized from the row count, one slot per distinct name; a row without
				// a QueueName value leaves a null in its slot.
				queueNames = new String[result.Count];

				int index = 0;
				foreach (IDictionary<string, object> rowResult in result) {
					object queueName;
					rowResult.TryGetValue("QueueName", out queueName);
					queueNames[index++] = queueName == null ? null : queueName.ToString();
				}
			}	

			return queueNames;
		}
	}

	public class ServerUpdateQueueRecord
	{
		public ServerUpdateQueueRecord()
		{

		}

		public int ServerUpdateQueueRecordId { get; set; }
		public String QueueName { get; set; }
		public String TypeName { get; set; }
		public byte[] Args { get; set; }
		public string ArgsStr {
			get {
				// Bytes are reinterpreted as two-byte chars in memory order: 6 bytes give 3 chars,
				// while 5 bytes give 2 chars and the last byte is ignored. Args must be set before
				// this is read.
				char[] chars = new char[Args.Length / sizeof(char)];
				System.Buffer.BlockCopy(Args,0,chars,0,chars.Length * sizeof(char));
				return new string(chars);
			}
			set {
				// Each char becomes two bytes, so "ab" is stored as 4 bytes.
				byte[] bytes = new byte[value.Length * sizeof(char)];
				System.Buffer.BlockCopy(value.ToCharArray(),0,bytes,0,bytes.Length);
				Args = bytes;
			}
		}
		public DateTime Created { get; set; }
		public string CreatedStr { 
			get { return Created.ToShortDateString(); }
			set { Created = System.DateTime.Parse(value); }
		}


	}
}
