// Replacement of the Catnap ORM: fluent configuration, the SQLite adapter (value conversions,
// quoting, last insert id) and schema migrations recorded in a table so each runs once.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Catnap.Configuration;
using Catnap.Database;
using Catnap.Mapping;
using Catnap.Mapping.Impl;

namespace Catnap.Fluently
{
	public static class Configure
	{
		public static IConfigurator ConnectionString(string connectionString)
		{
			return new Configurator().ConnectionString(connectionString);
		}
	}
}

namespace Catnap.Configuration
{
	public class Configurator : IConfigurator
	{
		readonly DomainMap domain = new DomainMap();
		string connectionString;
		IDbAdapter adapter;

		public IConfigurator Domain(Action<IDomainMappable> config) { config(domain); return this; }
		public IConfigurator ConnectionString(string connectionString) { this.connectionString = connectionString; return this; }
		public IConfigurator DatabaseAdapter(IDbAdapter adapter) { this.adapter = adapter; return this; }

		public ISessionFactory Build()
		{
			domain.Done();
			return new SessionFactory(connectionString, adapter, domain);
		}
	}
}

namespace Catnap.Database.Sqlite
{
	/// <summary>
	/// Creates connections of the given ADO.NET type. DateTime is stored as ticks, bool as 1/0,
	/// byte[] as a BLOB.
	/// </summary>
	public class SqliteAdapter : IDbAdapter
	{
		readonly Type connectionType;

		public SqliteAdapter(Type connectionType) { this.connectionType = connectionType; }

		public IDbConnection CreateConnection(string connectionString)
		{
			return (IDbConnection)Activator.CreateInstance(connectionType, connectionString);
		}

		public IDbCommand CreateLastInsertIdCommand(string tableName, IDbCommandFactory commandFactory)
		{
			return commandFactory.Create(new Parameter[0], "select last_insert_rowid()");
		}

		public IDbCommand CreateGetTableMetadataCommand(string tableName, IDbCommandFactory commandFactory)
		{
			return commandFactory.Create(new Parameter[0], "PRAGMA table_info(" + Quote(tableName) + ")");
		}

		public object ConvertToDb(object value)
		{
			if (value == null)
				return DBNull.Value;
			if (value is DateTime)
				return ((DateTime)value).Ticks;
			if (value is bool)
				return (bool)value ? 1L : 0L;
			return value;
		}

		public object ConvertFromDb(object value, Type toType)
		{
			var type = Nullable.GetUnderlyingType(toType) ?? toType;
			if (value == null || value is DBNull)
				return toType.IsValueType && type == toType ? Activator.CreateInstance(toType) : null;
			if (type.IsInstanceOfType(value))
				return value;
			if (type == typeof(DateTime))
				return new DateTime(Convert.ToInt64(value, CultureInfo.InvariantCulture));
			if (type == typeof(bool))
				return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
			if (type.IsEnum)
				return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, value);
			return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}

		public string FormatParameterName(string name) { return "@" + name; }
		public string Quote(string name) { return "[" + name + "]"; }
		public string GetGeneralStringType() { return "VARCHAR"; }
	}
}

namespace Catnap.Migration
{
	/// <summary>Runs its SQL statements in order; Name is the class name.</summary>
	public class BaseMigration : IDatabaseMigration
	{
		public BaseMigration(params string[] statements)
		{
			Name = GetType().Name;
			Action = session => {
				foreach (var sql in statements)
					session.ExecuteNonQuery(new DbCommandSpec().SetCommandText(sql));
			};
		}

		public string Name { get; private set; }
		public Action<ISession> Action { get; private set; }
	}

	/// <summary>Runs each migration once; the names of those run are kept in db_migrations.</summary>
	public class DatabaseMigratorUtility
	{
		readonly ISession session;

		public DatabaseMigratorUtility(ISession session) { this.session = session; }

		public void Migrate(params IDatabaseMigration[] migrations)
		{
			session.ExecuteNonQuery(new DbCommandSpec().SetCommandText("CREATE TABLE IF NOT EXISTS db_migrations (Name VARCHAR PRIMARY KEY NOT NULL, RunOn INTEGER)"));
			foreach (var migration in migrations) {
				var done = new DbCommandSpec().SetCommandText("select count(*) from db_migrations where Name = @name").AddParameter("name", migration.Name);
				if (Convert.ToInt64(session.ExecuteScalar(done)) > 0)
					continue;
				migration.Action(session);
				session.ExecuteNonQuery(new DbCommandSpec().SetCommandText("insert into db_migrations (Name, RunOn) values (@name, @runOn)").AddParameter("name", migration.Name).AddParameter("runOn", DateTime.Now));
			}
		}
	}
}
