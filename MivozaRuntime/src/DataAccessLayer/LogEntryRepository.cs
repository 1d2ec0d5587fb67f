/*
 * Stores and reads log rows through static methods. Each method starts its own RuntimeUnitOfWork,
 * uses its Session, and ends it when the using block closes, so every call stands alone.
 * LogEntryRecord is the row type, and LogCriteria supplies the Created cutoff that
 * DeleteExpiredLogs queries with.
 */
using System;
using System.Collections.Generic;
using Catnap;
using Catnap.Citeria.Conditions;
using Mivoza.Runtime.DataLayer;

namespace Mivoza.Runtime.DataAccessLayer
{
	public class LogEntryRepository
	{
		public LogEntryRepository ()
		{
		}
			
		public static IList<LogEntryRecord> Find () {
			List<LogEntryRecord> records = null;
			using (var unit = RuntimeUnitOfWork.Start())
			{
				records = unit.Session.List<LogEntryRecord>();
				// Rows are sorted in memory by id, ascending, after the session has loaded them.
				records.Sort(delegate(LogEntryRecord a, LogEntryRecord b) { 
					return a.LogEntryRecordId.CompareTo(b.LogEntryRecordId);});	
			}
			return records;
		}

		public static void Save(LogEntryRecord record)
		{
			using (var unit = RuntimeUnitOfWork.Start())
			{
				unit.Session.SaveOrUpdate(record);
			}
		}

		public static void Delete(int recordId) {
			using (var unit = RuntimeUnitOfWork.Start())
			{
				unit.Session.Delete<LogEntryRecord>(recordId);
			}
		}

		//delete expire logs
		public static void DeleteExpiredLogs(int days) {
			using (var unit = RuntimeUnitOfWork.Start())
			{
				// The cutoff is now minus the given days: with days = 30, any row created 30 days
				// ago or earlier matches, because the criteria compare with less-or-equal.
				DateTime expiryDate = DateTime.Now.AddDays(-days);

				LogCriteria criteria = new LogCriteria().ByOlderThanDays(expiryDate);

				List<LogEntryRecord> records = unit.Session.List<LogEntryRecord>(criteria);
				
				if(records != null)	{					
					// Each matched row is deleted by its id within the same unit of work that
					// listed it.
					foreach(LogEntryRecord record in records) {
						unit.Session.Delete<LogEntryRecord>(record.LogEntryRecordId);
					}
				}
				
			}
		}


	}

    public class LogEntryRecord
    {
        public LogEntryRecord()
        {

        }


        public int LogEntryRecordId { get; set; }
		public string LogType { get; set; }
		public string LogMessage { get; set; }
		public DateTime Created { get; set; }
		/// <summary>
		/// ToShortDateString drops the time of day, so writing back a value read from here sets
		/// Created to midnight of that date.
		/// </summary>
		public string CreatedStr { 
			get { return Created.ToShortDateString(); }
			set { Created = System.DateTime.Parse(value); }
		}

    }

	public class LogCriteria : Criteria<LogEntryRecord>
	{
		public LogCriteria ()
		{
		}

		public LogCriteria ByOlderThanDays(DateTime expiryDate) 
		{
			LessOrEqual ("Created", expiryDate);
			return this;
		}
	}
}
