using System;
using Catnap.Migration;

namespace WorkForce.DataLayer
{
	/// <summary>
	/// Brings a version 0 database to version 1: it adds the KeyValues table, where the app keeps
	/// its state (the current job, location, item and stop order). DatabaseHelper also runs this
	/// right after CreateSchema_Sqlite builds a database, which sets no version; there the table
	/// is already present and is left as it is.
	/// </summary>
	public class UpgradeDatabase0To1_Sqlite : BaseMigration
	{
		public UpgradeDatabase0To1_Sqlite() : base(
			"CREATE TABLE IF NOT EXISTS KeyValues (KeyValueId INTEGER PRIMARY KEY AUTOINCREMENT NOT NULL, [Key] VARCHAR(50) NOT NULL,[Value] VARCHAR(1000) NULL);"
		)
		{
		}
	}
}
