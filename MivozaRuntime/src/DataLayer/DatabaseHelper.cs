using System;
using System.IO;
using Catnap;
using Catnap.Database.Sqlite;
using Catnap.Fluently;
using Catnap.Mapping;
using Catnap.Migration;
using Mono.Data.Sqlite;
using Mivoza.Runtime.Logging;
using Mivoza.Runtime.DataLayer;

namespace Mivoza.Runtime.DataLayer
{
    /// <summary>
    /// This class is the gatekeeper for the SQLite database used by Runtime. Its performs 
    /// 1) Schema Migration - upgrading the schema to the highest level
    /// 2) Cleanup - dropping the database file when requested
    /// </summary>
    public class DatabaseHelper
    {
        private string dbPath;
        private ISessionFactory sessionFactory;
        
        /// <summary>
        /// Opens the database, creating it when it is missing or when the schema is to be dropped.
        /// </summary>
        /// <param name="databaseName">The name of the SQLite Database</param>
		public DatabaseHelper(String databaseName, bool dropSchema)
        {
			// The file lives in the app's Personal folder; CheckDatabase builds the same path.
			string documentsFolder = System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal);
			dbPath = Path.Combine(documentsFolder, databaseName);

			// With dropSchema, an existing file is deleted and the schema rebuilt. Without it, an
			// existing file is opened as-is and a missing one is built.
			if(dropSchema)
			{
				if(File.Exists(dbPath))
				{
					File.Delete (dbPath);
					Mivoza.Runtime.Logging.Log.LogInfo("Deleted database " + databaseName + " from " + documentsFolder);
				}
				// configure must run before buildDatabase, because it also hands the new factory
				// to RuntimeUnitOfWork.
				buildDatabase (configure (dbPath), buildSchema ());
			}
			else if(File.Exists(dbPath))
			{
				// An existing file is not checked or migrated here.
				sessionFactory = configure (dbPath);
			}
			else
			{
				buildDatabase (configure (dbPath), buildSchema ());
			}
        }

        public String DBPath
        {
            get { return dbPath; }
            // Changing this only changes which file Drop and CheckDatabase use; sessions keep the
            // factory built in the constructor.
            set { dbPath = value; }
        }

		/// <summary>
		/// Check the database from earlier version. 
		/// If there is no table existing, drop the database, and recreate it.
		/// </summary>
		/// <param name="databaseName">Database name.</param>
		private void CheckDatabase(String databaseName) {
			string documentsFolder = System.Environment.GetFolderPath (System.Environment.SpecialFolder.Personal);
			dbPath = Path.Combine(documentsFolder, databaseName);

			using (ISession session = sessionFactory.Create())
			{ 					
				session.Open();

				String sql = "SELECT LogEntryRecordId FROM LogEntry";

				try {
					// Uses the LogEntry table as a probe. Any SqliteException here, such as a
					// missing table, deletes the file and rebuilds it.
					session.ExecuteQuery(new DbCommandSpec().SetCommandText(sql));					
				}
				catch(SqliteException) {
					Mivoza.Runtime.Logging.Log.LogInfo("Earlier version of the database. Recreating the database now.");					
					File.Delete(dbPath);
					Mivoza.Runtime.Logging.Log.LogInfo("Deleted database " + databaseName + " from " + documentsFolder);
					buildDatabase (configure (dbPath), buildSchema ());
					Mivoza.Runtime.Logging.Log.LogInfo("Created database " + databaseName + " at " + documentsFolder);
				}
			}
		}

        public void Drop()
        {			
			// Does nothing when the path is empty or the file is absent.
			if(!String.IsNullOrEmpty(dbPath) && File.Exists(dbPath))
				File.Delete(dbPath);
        }

		/// <summary>
		/// Builds the schema migration.
		/// </summary>
        private CreateSchema_Sqlite buildSchema()
        {
            return new CreateSchema_Sqlite();
		}

        /// <summary>
        /// Builds the database file
        /// </summary>
        /// <param name="sessionFactory"></param>
        /// <param name="createSchema"></param>
        private void buildDatabase(ISessionFactory sessionFactory, IDatabaseMigration createSchema )
        {
            // The migration runs in one session opened here and disposed afterwards.
            using (var session = sessionFactory.Create())
            {
                session.Open();

                var dbMigrator = new DatabaseMigratorUtility(session);

                dbMigrator.Migrate(new IDatabaseMigration[] { createSchema });
                dbMigrator = null;
            }


        }

        /// <summary>
        /// Creates a runtime SQLite session for the given database
        /// </summary>
        /// <param name="databasePath">The path of the database to create the session for.</param>
        /// <returns></returns>
        private ISessionFactory configure(string databasePath)
        {
            //sqlite
            var configurator = Configure.ConnectionString("Data source=" + databasePath);
            var adapter = new SqliteAdapter(typeof(SqliteConnection));
            configurator.DatabaseAdapter(adapter);
			
			configurator.Domain (DomainMapping.Get ());

			var factory = configurator.Build();

            // Repositories get their units of work through RuntimeUnitOfWork.Start, so this call
            // must happen before any repository is used.
            RuntimeUnitOfWork.Initialize(factory);

            return factory;
        }

    }
}
