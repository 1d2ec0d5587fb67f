// Replacement of the Catnap ORM: sessions over ADO.NET (queries, identity map, eager loading,
// cascaded saves and deletes), command specs, the thread-bound unit of work and Criteria.For.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Catnap.Citeria.Conditions;
using Catnap.Database;
using Catnap.Mapping;
using Catnap.Mapping.Impl;

namespace Catnap.Database
{
	public class Parameter
	{
		public Parameter(string name, object value) { Name = name; Value = value; }
		public string Name { get; private set; }
		public object Value { get; private set; }
	}
}

namespace Catnap
{
	public interface ISession : IDisposable
	{
		void Open();
		void BeginTransaction();
		void Commit();
		List<T> List<T>() where T : class, new();
		List<T> List<T>(ICriteria<T> criteria) where T : class, new();
		List<T> List<T>(IDbCommandSpec commandSpec) where T : class, new();
		T Get<T>(object id) where T : class, new();
		void SaveOrUpdate<T>(T entity) where T : class, new();
		void Delete<T>(object id) where T : class, new();
		void Delete<T>(T entity) where T : class, new();
		List<IDictionary<string, object>> ExecuteQuery(IDbCommandSpec commandSpec);
		object ExecuteScalar(IDbCommandSpec commandSpec);
		int ExecuteNonQuery(IDbCommandSpec commandSpec);
	}

	/// <summary>SQL text with named parameters; AddParameter(name => value) binds @name.</summary>
	public class DbCommandSpec : IDbCommandSpec
	{
		readonly List<Parameter> parameters = new List<Parameter>();

		public IEnumerable<Parameter> Parameters { get { return parameters; } }
		public string CommandText { get; private set; }

		public DbCommandSpec SetCommandText(string commandText)
		{
			CommandText = commandText;
			return this;
		}

		/// <summary>The lambda's parameter name is the SQL parameter's name; its result the value.</summary>
		public DbCommandSpec AddParameter(Func<object, object> parameter)
		{
			return AddParameter(parameter.Method.GetParameters()[0].Name, parameter(null));
		}

		public DbCommandSpec AddParameter(string name, object value)
		{
			parameters.Add(new Parameter(name, value));
			return this;
		}
	}

	public static class Criteria
	{
		public static Criteria<T> For<T>() where T : class, new() { return new Criteria<T>(); }
	}

	/// <summary>Base of repositories; the data access itself goes through sessions.</summary>
	public class Repository<T> where T : class, new()
	{
	}

	public class SessionFactory : ISessionFactory
	{
		readonly string connectionString;
		readonly IDbAdapter adapter;
		readonly DomainMap domain;

		public SessionFactory(string connectionString, IDbAdapter adapter, DomainMap domain)
		{
			this.connectionString = connectionString;
			this.adapter = adapter;
			this.domain = domain;
		}

		public ISession Create() { return new Session(connectionString, adapter, domain); }
	}

	/// <summary>
	/// One unit of work per thread: a Start inside an open unit joins its session, and only the
	/// outermost Dispose commits and closes it.
	/// </summary>
	public class UnitOfWork : IUnitOfWork
	{
		static ISessionFactory sessionFactory;
		[ThreadStatic] static UnitOfWork current;
		int depth;

		UnitOfWork(ISession session) { Session = session; }

		public ISession Session { get; private set; }
		public static IUnitOfWork Current { get { return current; } }

		public static void Initialize(ISessionFactory factory) { sessionFactory = factory; }

		public static IUnitOfWork Start()
		{
			if (current != null) {
				current.depth++;
				return current;
			}
			var session = sessionFactory.Create();
			session.Open();
			session.BeginTransaction();
			return current = new UnitOfWork(session);
		}

		public void Dispose()
		{
			if (depth > 0) {
				depth--;
				return;
			}
			current = null;
			try {
				Session.Commit();
			} finally {
				Session.Dispose();
			}
		}
	}

	public class Session : ISession, IDbCommandFactory
	{
		readonly string connectionString;
		readonly DomainMap domain;
		readonly Dictionary<string, object> identityMap = new Dictionary<string, object>();
		IDbConnection connection;
		IDbTransaction transaction;

		public Session(string connectionString, IDbAdapter adapter, DomainMap domain)
		{
			this.connectionString = connectionString;
			this.domain = domain;
			Adapter = adapter;
		}

		public IDbAdapter Adapter { get; private set; }

		/// <summary>Opens the connection; writers on other threads are waited for up to 30 s.</summary>
		public void Open()
		{
			connection = Adapter.CreateConnection(connectionString);
			connection.Open();
			ExecuteNonQuery(new DbCommandSpec().SetCommandText("PRAGMA busy_timeout = 30000"));
		}

		public void BeginTransaction() { transaction = connection.BeginTransaction(); }

		public void Commit()
		{
			if (transaction != null)
				transaction.Commit();
			transaction = null;
		}

		public void Dispose()
		{
			if (transaction != null)
				transaction.Dispose();
			transaction = null;
			if (connection != null)
				connection.Dispose();
			connection = null;
		}

		public IDbCommand Create(IEnumerable<Parameter> parameters, string sql)
		{
			var command = connection.CreateCommand();
			command.CommandText = sql;
			command.Transaction = transaction;
			foreach (var parameter in parameters) {
				var p = command.CreateParameter();
				p.ParameterName = Adapter.FormatParameterName(parameter.Name);
				p.Value = Adapter.ConvertToDb(parameter.Value);
				command.Parameters.Add(p);
			}
			return command;
		}

		public IDbCommand Create(IDbCommandSpec commandSpec) { return Create(commandSpec.Parameters, commandSpec.CommandText); }

		/// <summary>Rows keyed by column name (any case); NULL comes back as null.</summary>
		public List<IDictionary<string, object>> ExecuteQuery(IDbCommandSpec commandSpec)
		{
			var rows = new List<IDictionary<string, object>>();
			using (var command = Create(commandSpec))
			using (var reader = command.ExecuteReader()) {
				while (reader.Read()) {
					var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
					for (int i = 0; i < reader.FieldCount; i++)
						row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
					rows.Add(row);
				}
			}
			return rows;
		}

		public object ExecuteScalar(IDbCommandSpec commandSpec)
		{
			using (var command = Create(commandSpec)) {
				var result = command.ExecuteScalar();
				return result is DBNull ? null : result;
			}
		}

		public int ExecuteNonQuery(IDbCommandSpec commandSpec)
		{
			using (var command = Create(commandSpec))
				return command.ExecuteNonQuery();
		}

		internal EntityMap<T> Map<T>() where T : class, new() { return (EntityMap<T>)domain.GetMapFor<T>(); }

		string Select<T>(EntityMap<T> map) where T : class, new() { return "select * from " + Adapter.Quote(map.TableName); }

		public List<T> List<T>() where T : class, new()
		{
			return List<T>(new DbCommandSpec().SetCommandText(Select(Map<T>())));
		}

		public List<T> List<T>(ICriteria<T> criteria) where T : class, new()
		{
			var map = Map<T>();
			var spec = new DbCommandSpec();
			var parameters = new List<Parameter>();
			spec.SetCommandText(Select(map) + " where " + criteria.ToSql(map, Adapter, parameters));
			foreach (var p in parameters)
				spec.AddParameter(p.Name, p.Value);
			return List<T>(spec);
		}

		public List<T> List<T>(IDbCommandSpec commandSpec) where T : class, new()
		{
			var map = Map<T>();
			return ExecuteQuery(commandSpec).Select(row => map.BuildFrom(row, this)).ToList();
		}

		internal List<T> ListByParent<T>(string parentIdColumn, object parentId) where T : class, new()
		{
			var map = Map<T>();
			return List<T>(new DbCommandSpec().SetCommandText(Select(map) + " where " + Adapter.Quote(parentIdColumn) + " = @parentId order by " + Adapter.Quote(map.IdMap.ColumnName)).AddParameter("parentId", parentId));
		}

		internal List<object> ChildIds<T>(string parentIdColumn, object parentId) where T : class, new()
		{
			var map = Map<T>();
			var spec = new DbCommandSpec().SetCommandText("select " + Adapter.Quote(map.IdMap.ColumnName) + " from " + Adapter.Quote(map.TableName) + " where " + Adapter.Quote(parentIdColumn) + " = @parentId").AddParameter("parentId", parentId);
			return ExecuteQuery(spec).Select(row => row.Values.First()).ToList();
		}

		public T Get<T>(object id) where T : class, new()
		{
			var map = Map<T>();
			var found = Identity<T>(id);
			if (found != null)
				return found;
			var spec = new DbCommandSpec().SetCommandText(Select(map) + " where " + Adapter.Quote(map.IdMap.ColumnName) + " = @id").AddParameter("id", id);
			return List<T>(spec).FirstOrDefault();
		}

		static string Key(Type type, object id) { return type.FullName + "#" + Convert.ToString(id, CultureInfo.InvariantCulture); }

		internal T Identity<T>(object id) where T : class, new()
		{
			object entity;
			return id != null && identityMap.TryGetValue(Key(typeof(T), id), out entity) ? (T)entity : null;
		}

		internal void Remember<T>(EntityMap<T> map, T entity) where T : class, new()
		{
			identityMap[Key(typeof(T), map.GetId(entity))] = entity;
		}

		public void SaveOrUpdate<T>(T entity) where T : class, new() { Save(entity, null, null); }

		/// <summary>
		/// An id equal to its type's default means not saved: the row is inserted and the new id
		/// written back. Otherwise the row is updated (inserted with its id when missing).
		/// </summary>
		internal void Save<T>(T entity, string parentIdColumn, object parentId) where T : class, new()
		{
			if (entity == null)
				return;
			var map = Map<T>();
			var columns = map.ColumnMaps.Select(m => m.ColumnName).ToList();
			var values = map.ColumnMaps.Select(m => m.GetValue(entity)).ToList();
			if (parentIdColumn != null) {
				columns.Add(parentIdColumn);
				values.Add(parentId);
			}
			object id = map.GetId(entity);
			bool saved = id != null && !id.Equals(Activator.CreateInstance(id.GetType()));
			if (saved) {
				var update = new DbCommandSpec();
				update.SetCommandText("update " + Adapter.Quote(map.TableName) + " set " + string.Join(", ", columns.Select((c, i) => Adapter.Quote(c) + " = " + Adapter.FormatParameterName("p" + i))) + " where " + Adapter.Quote(map.IdMap.ColumnName) + " = @id");
				for (int i = 0; i < values.Count; i++)
					update.AddParameter("p" + i, values[i]);
				saved = ExecuteNonQuery(update.AddParameter("id", id)) > 0;
				if (!saved) {
					columns.Add(map.IdMap.ColumnName);
					values.Add(id);
				}
			} else if ((id = map.NewId()) != null) {
				columns.Add(map.IdMap.ColumnName);
				values.Add(id);
			}
			if (!saved) {
				var insert = new DbCommandSpec();
				insert.SetCommandText("insert into " + Adapter.Quote(map.TableName) + " (" + string.Join(", ", columns.Select(Adapter.Quote)) + ") values (" + string.Join(", ", columns.Select((c, i) => Adapter.FormatParameterName("p" + i))) + ")");
				for (int i = 0; i < values.Count; i++)
					insert.AddParameter("p" + i, values[i]);
				ExecuteNonQuery(insert);
				if (id == null)
					using (var command = Adapter.CreateLastInsertIdCommand(map.TableName, this))
						map.SetId(entity, command.ExecuteScalar(), this);
			}
			Remember(map, entity);
			foreach (var list in map.ListMaps)
				list.Cascade(this, entity);
		}

		public void Delete<T>(T entity) where T : class, new()
		{
			if (entity != null)
				Delete<T>(Map<T>().GetId(entity));
		}

		/// <summary>Children in lists with cascaded deletes go first.</summary>
		public void Delete<T>(object id) where T : class, new()
		{
			var map = Map<T>();
			foreach (var propertyMap in map.PropertyMaps)
				propertyMap.BeforeDelete(this, id);
			ExecuteNonQuery(new DbCommandSpec().SetCommandText("delete from " + Adapter.Quote(map.TableName) + " where " + Adapter.Quote(map.IdMap.ColumnName) + " = @id").AddParameter("id", id));
			identityMap.Remove(Key(typeof(T), id));
		}
	}
}
