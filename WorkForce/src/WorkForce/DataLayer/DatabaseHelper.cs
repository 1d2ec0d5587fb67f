using System;
using System.IO;
using Catnap;
using Catnap.Configuration;
using Catnap.Database.Sqlite;
using Catnap.Fluently;
using Catnap.Migration;
using Mivoza.Runtime.Logging;
using Mono.Data.Sqlite;

/// <summary>
/// For details on configuring Catnap see https://github.com/TrenLab/Catnap
/// *** Remember when you add a migration file to mark it as a embedded file. ***
/// </summary>
namespace WorkForce.DataLayer
{
	/// <summary>
	/// Opens the SQLite job database, creating or upgrading it, and initialises the UnitOfWork that
	/// other code uses for sessions.
	/// </summary>
	public class DatabaseHelper
	{
		private const int Version = 1;

		/// <summary>
		/// databaseName is a file name under the app's personal folder. When dropSchema is true,
		/// all local data is deleted and the schema is rebuilt.
		/// </summary>
		public DatabaseHelper(string databaseName, bool dropSchema)
		{
			string applicationData = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			dbPath = Path.Combine(applicationData, databaseName);
			if (dropSchema)
			{
				if (File.Exists(dbPath))
				{
					File.Delete(dbPath);
				}
				// configure must run before buildDatabase because it also initialises UnitOfWork,
				// which later calls depend on.
				buildDatabase(configure(dbPath), buildSchema());
				this.CheckVersion();
			}
			else
			{
				if (File.Exists(dbPath))
				{
					// Check to see if any of the migration scripts have been executed
					configure(dbPath);
					// configure has already set up UnitOfWork, which the version query needs. Its
					// returned factory is not kept here.
					this.CheckVersion();
				}
				else
				{
					// Create database and all needed migration scripts
					buildDatabase(configure(dbPath), buildSchema());
					this.CheckVersion();
				}
			}
		}

		private string dbPath;

		public string DBPath
		{
			get
			{
				return dbPath;
			}
			set
			{
				dbPath = value;
			}
		}

		/// <summary>
		/// Deletes only the file. The UnitOfWork initialised by configure still points at this
		/// path.
		/// </summary>
		public void Drop()
		{
			if (!String.IsNullOrEmpty(dbPath) && File.Exists(dbPath))
			{
				File.Delete(dbPath);
			}
		}

		/// <summary>
		/// Three cases: the stored version equals Version (do nothing), is lower (upgrade), or is
		/// higher (left as is).
		/// </summary>
		private void CheckVersion()
		{
			int currentVersion = this.getDatabaseVersion();
			if (currentVersion == Version)
			{
				// No Upgrade required
				Log.LogDebug("DatabaseHelper::CheckVersion - No upgrade required (Version = " + Version + ")");
				return;
			}
			else if (Version > currentVersion)
			{
				// Upgrade required
				Log.LogInfo("DatabaseHelper::CheckVersion - Upgrade required (Required Version = " + Version + ", Current Version = " + currentVersion + ")");
				this.Upgrade(currentVersion, Version);
			}
			else
			{
				// Downgrades are not supported.
			}
		}

		/// <summary>
		/// Upgrades run as a chain starting at oldVersion. For example, oldVersion 0 runs 0-&gt;1,
		/// records version 1, then falls into the 1-&gt;2 step. Each new step should be added as
		/// the next case so older databases pass through every step in order.
		/// </summary>
		private void Upgrade(int oldVersion, int newVersion)
		{
			if (newVersion > oldVersion)
			{
				switch (oldVersion)
				{
					case 0:
						this.UpgradeDatabase0To1();
						this.setDatabaseVersion(Version);
						// Chaining fall through..
						goto case 1;
					case 1:
						this.UpgradeDatabase1To2();
				break;
				}
			}
		}

		/// <summary>
		/// Queries the schema for the current database version.
		/// </summary>
		/// <returns>The current database version. Returns -1 if not found.</returns>
		private int getDatabaseVersion()
		{
			int currentVersion = -1;
			string sql = "PRAGMA user_version;";
			using(IUnitOfWork uow = UnitOfWork.Start())
			{
				IDbCommandSpec commandSpec = new DbCommandSpec().SetCommandText(sql);

				object obj = uow.Session.ExecuteScalar(commandSpec);
				currentVersion = Convert.ToInt32(obj);
			}
			return currentVersion;
		}

		private void setDatabaseVersion(int version)
		{
			string sql = String.Format("PRAGMA user_version = {0};", version);	// Supported from Version 3+
			
			using(IUnitOfWork uow = UnitOfWork.Start())
			{
				IDbCommandSpec commandSpec = new DbCommandSpec().SetCommandText(sql);
			
				uow.Session.ExecuteNonQuery(commandSpec);
			}
		}

		private CreateSchema_Sqlite buildSchema()
		{
			return new CreateSchema_Sqlite();
		}

		private void buildDatabase(ISessionFactory sessionFactory, IDatabaseMigration createSchema)
		{
			using (ISession session = sessionFactory.Create())
			{
				session.Open();
				DatabaseMigratorUtility migratorUtility = new DatabaseMigratorUtility(session);
				migratorUtility.Migrate(createSchema);
				migratorUtility = null;
			}
		}

		// Configures the database and details, specifies the adapter to use.
		private ISessionFactory configure(string databasePath)
		{
			// databasePath is the full file path from the constructor, not just the file name.
			IConfigurator configurator = Configure.ConnectionString("Data source=" + databasePath);
			SqliteAdapter sqliteAdapter = new SqliteAdapter(typeof(SqliteConnection));
			configurator.DatabaseAdapter(sqliteAdapter);

			// Add all fully mapped entities from the core assembly
			configurator.Domain(DomainMapping.Get());
			
			ISessionFactory sessionFactory = configurator.Build();
			// Sets the factory used by every later UnitOfWork.Start. Calling configure again
			// replaces it.
			UnitOfWork.Initialize(sessionFactory);
			
			return sessionFactory;
		}

		#region Migration Scripts
		/// <summary>
		/// Runs inside a UnitOfWork, so it relies on configure having been called first.
		/// </summary>
		private void UpgradeDatabase0To1()
		{
			using(IUnitOfWork uow = UnitOfWork.Start())
			{
				DatabaseMigratorUtility migratorUtility = new DatabaseMigratorUtility(uow.Session);
				migratorUtility.Migrate(new UpgradeDatabase0To1_Sqlite());
			}
		}
		
		private void UpgradeDatabase1To2()
		{
		}
		#endregion
	}
}
