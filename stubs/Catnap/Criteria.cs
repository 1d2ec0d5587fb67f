// Replacement of the Catnap ORM: criteria (conditions joined into a parameterised where clause),
// as the repositories' Criteria subclasses and Criteria.For<T>() use them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Catnap.Database;
using Catnap.Mapping;

namespace Catnap.Citeria.Conditions
{
	public interface ICriteria<T> where T : class, new()
	{
		/// <summary>The where clause; its values are appended to parameters.</summary>
		string ToSql(IEntityMap<T> map, IDbAdapter adapter, IList<Parameter> parameters);
	}

	/// <summary>Conditions are joined with "and"; Or and And groups join theirs in parentheses.</summary>
	public class Criteria<T> : ICriteria<T> where T : class, new()
	{
		readonly List<Func<IEntityMap<T>, IDbAdapter, IList<Parameter>, string>> conditions = new List<Func<IEntityMap<T>, IDbAdapter, IList<Parameter>, string>>();
		readonly string junction;

		public Criteria() : this(" and ") { }
		Criteria(string junction) { this.junction = junction; }

		public Criteria<T> Equal(string column, object value) { return Add(m => column, " = ", value); }
		public Criteria<T> Equal(Expression<Func<T, object>> property, object value) { return Add(m => m.GetColumnNameForProperty(property), " = ", value); }
		public Criteria<T> NotEqual(string column, object value) { return Add(m => column, " <> ", value); }
		public Criteria<T> NotEqual(Expression<Func<T, object>> property, object value) { return Add(m => m.GetColumnNameForProperty(property), " <> ", value); }
		public Criteria<T> LessOrEqual(string column, object value) { return Add(m => column, " <= ", value); }
		public Criteria<T> LessOrEqual(Expression<Func<T, object>> property, object value) { return Add(m => m.GetColumnNameForProperty(property), " <= ", value); }
		public Criteria<T> Or(Action<Criteria<T>> conditions) { return Group(" or ", conditions); }
		public Criteria<T> And(Action<Criteria<T>> conditions) { return Group(" and ", conditions); }

		Criteria<T> Add(Func<IEntityMap<T>, string> column, string op, object value)
		{
			conditions.Add((map, adapter, parameters) => {
				string name = "c" + parameters.Count;
				parameters.Add(new Parameter(name, value));
				return adapter.Quote(column(map)) + op + adapter.FormatParameterName(name);
			});
			return this;
		}

		Criteria<T> Group(string groupJunction, Action<Criteria<T>> build)
		{
			var group = new Criteria<T>(groupJunction);
			build(group);
			conditions.Add((map, adapter, parameters) => "(" + group.ToSql(map, adapter, parameters) + ")");
			return this;
		}

		public string ToSql(IEntityMap<T> map, IDbAdapter adapter, IList<Parameter> parameters)
		{
			if (conditions.Count == 0)
				return "1 = 1";
			return string.Join(junction, conditions.Select(c => c(map, adapter, parameters)).ToArray());
		}
	}
}
