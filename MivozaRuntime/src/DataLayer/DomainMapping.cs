/*
 * Builds the Catnap mapping delegate that binds ServerUpdateQueueRecord to the ServerUpdateQueue
 * table and LogEntryRecord to LogEntry; DatabaseHelper passes it to the configurator. ArgsStr and
 * CreatedStr are not mapped, so only Args and Created are stored.
 */
using System;
using Catnap.Citeria.Conditions;
using Catnap.Mapping;
using Mivoza.Runtime.DataAccessLayer;

namespace Mivoza.Runtime.DataLayer
{
	public static class DomainMapping
	{
		public static Action<IDomainMappable> Get()
		{
			return domain => {
				domain.Entity<ServerUpdateQueueRecord>(m => {
					m.Table("ServerUpdateQueue");
					m.Map(x => x.ServerUpdateQueueRecordId).Access(Access.Property);
					m.Map(x => x.QueueName);
					m.Map(x => x.TypeName);
					m.Map(x => x.Created);
					m.Map(x => x.Args);
				});
				domain.Entity<LogEntryRecord>(m => {
					m.Table ("LogEntry");
					m.Map(x => x.LogEntryRecordId).Access(Access.Property);
					m.Map(x => x.LogType);
					m.Map(x => x.LogMessage);
					m.Map(x => x.Created);
				});
			};
		}

	}
}
