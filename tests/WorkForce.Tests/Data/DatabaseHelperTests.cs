/*
 * Checks that DatabaseHelper keeps saved rows when reopened with false and drops them with true.
 * It also checks that new files carry user_version 1 and that a database reset to version 0 is
 * upgraded again. The first version assertion shows the sandbox database is already at version 1
 * before any helper is made here.
 */
using Catnap;
using WorkForce.DataAccessLayer;
using WorkForce.DataLayer;
using WorkForce.Tests.Runtime;
using Xunit;

namespace WorkForce.Tests.Data
{
	[Collection(SharedStatics.Name)]
	public class DatabaseHelperTests : DataSandbox
	{
		[Fact]
		public void DatabaseIsReopenedWithItsDataAndDroppedWhenCleared()
		{
			KeyValueRepository.Save(new KeyValue { Key = "CurrentJob", Value = "7" });

			// Opening twice with false shows that reopening an existing, already upgraded file
			// leaves its row in place.
			new DatabaseHelper(DatabasePath, false);
			new DatabaseHelper(DatabasePath, false);
			Assert.Equal("7", KeyValueRepository.GetByKey("CurrentJob").Value);

			// Passing true clears the database, so the row saved above is gone.
			new DatabaseHelper(DatabasePath, true);
			Assert.Null(KeyValueRepository.GetByKey("CurrentJob"));
		}

		[Fact]
		public void NewDatabaseRecordsTheCurrentVersion()
		{
			Assert.Equal(1L, UserVersion());
			new DatabaseHelper(PathOf("New"), false);
			Assert.Equal(1L, UserVersion());
		}

		static object UserVersion()
		{
			using (var uow = UnitOfWork.Start())
				return uow.Session.ExecuteScalar(new DbCommandSpec().SetCommandText("PRAGMA user_version"));
		}

		[Fact]
		public void VersionZeroDatabaseIsUpgradedToTheCurrentSchema()
		{
			// As a version 0 database was left: no KeyValues table, upgrade not run.
			using (var uow = UnitOfWork.Start())
				foreach (string sql in new[] { "DROP TABLE KeyValues", "DELETE FROM db_migrations WHERE Name = 'UpgradeDatabase0To1_Sqlite'", "PRAGMA user_version = 0" })
					uow.Session.ExecuteNonQuery(new DbCommandSpec().SetCommandText(sql));

			// The migration row was deleted, so reopening without clearing must run the 0-to-1
			// upgrade and recreate KeyValues.
			new DatabaseHelper(DatabasePath, false);

			KeyValueRepository.Save(new KeyValue { Key = "Stop", Value = "2" });
			Assert.Equal("2", KeyValueRepository.GetByKey("Stop").Value);
			Assert.Equal(1L, UserVersion());
		}
	}
}
