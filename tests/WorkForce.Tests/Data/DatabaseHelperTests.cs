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

			new DatabaseHelper(DatabasePath, false);
			new DatabaseHelper(DatabasePath, false);
			Assert.Equal("7", KeyValueRepository.GetByKey("CurrentJob").Value);

			new DatabaseHelper(DatabasePath, true);
			Assert.Null(KeyValueRepository.GetByKey("CurrentJob"));
		}

		[Fact]
		public void VersionZeroDatabaseIsUpgradedToTheCurrentSchema()
		{
			using (var uow = UnitOfWork.Start())
				uow.Session.ExecuteNonQuery(new DbCommandSpec().SetCommandText("DROP TABLE KeyValues"));

			new DatabaseHelper(DatabasePath, false);

			KeyValueRepository.Save(new KeyValue { Key = "Stop", Value = "2" });
			Assert.Equal("2", KeyValueRepository.GetByKey("Stop").Value);
			using (var uow = UnitOfWork.Start())
				Assert.Equal(1L, uow.Session.ExecuteScalar(new DbCommandSpec().SetCommandText("PRAGMA user_version")));
		}
	}
}
