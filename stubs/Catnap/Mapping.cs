// Replacement of the Catnap ORM: domain mapping (entity maps, id/value/belongs-to/list property
// maps, naming conventions, property access), built from what 002's and 003's DomainMapping call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Catnap.Mapping.Conventions;
using Catnap.Mapping.Conventions.Impl;
using Catnap.Mapping.Impl;

namespace Catnap.Mapping
{
	/// <summary>One mapped property: loads itself from a record and takes part in deletes.</summary>
	public interface IPropertyMap<in T> where T : class, new()
	{
		void Load(T instance, IDictionary<string, object> record, ISession session);
		void BeforeDelete(ISession session, object id);
	}

	public interface IEntityMap : IEntityMapDescriptor
	{
		object GetId(object entity);
		void Done(IDomainMap domainMap);
	}

	public interface IAccessStrategyFactory
	{
		IAccessStrategy<TEntity, TProperty> CreateFor<TEntity, TProperty>(Expression<Func<TEntity, TProperty>> property) where TEntity : class, new();
	}

	public interface IPropertyWithColumnMappable<T, TProperty, TPropertyMap> : IPropertyMap<T> where T : class, new()
	{
		TPropertyMap Access(IAccessStrategyFactory access);
	}

	public interface IIdPropertyMappable<T, TProperty, TPropertyMap> : IPropertyWithColumnMappable<T, TProperty, TPropertyMap> where T : class, new()
	{
	}

	public interface IListPropertyMappable<T, TListMember> : IPropertyMap<T> where T : class, new() where TListMember : class, new()
	{
		IListPropertyMappable<T, TListMember> CascadeSaves(bool cascade);
		IListPropertyMappable<T, TListMember> CascadeDeletes(bool cascade);
		IListPropertyMappable<T, TListMember> Lazy(bool lazy);
		IListPropertyMappable<T, TListMember> ParentIdColumn(string columnName);
	}

	/// <summary>Properties are read and written through their get and set accessors.</summary>
	public static class Access
	{
		public static readonly IAccessStrategyFactory Property = new PropertyAccessStrategyFactory();

		class PropertyAccessStrategyFactory : IAccessStrategyFactory
		{
			public IAccessStrategy<TEntity, TProperty> CreateFor<TEntity, TProperty>(Expression<Func<TEntity, TProperty>> property) where TEntity : class, new()
			{
				return new PropertyAccessStrategy<TEntity, TProperty>(Reflect.Property(property));
			}
		}

		class PropertyAccessStrategy<TEntity, TProperty> : IAccessStrategy<TEntity, TProperty> where TEntity : class, new()
		{
			public PropertyAccessStrategy(PropertyInfo info)
			{
				PropertyInfo = info;
				Getter = e => (TProperty)info.GetValue(e, null);
				Setter = (e, v) => info.SetValue(e, v, null);
			}
			public PropertyInfo PropertyInfo { get; private set; }
			public Func<TEntity, TProperty> Getter { get; private set; }
			public Action<TEntity, TProperty> Setter { get; private set; }
		}
	}

	/// <summary>003's style: m.Map(x => x.P) maps a value; the id is found by the id convention.</summary>
	public static class EntityMappableExtensions
	{
		public static IPropertyWithColumnMappable<T, TProperty, ValuePropertyMap<T, TProperty>> Map<T, TProperty>(this IEntityMappable<T> map, Expression<Func<T, TProperty>> property) where T : class, new()
		{
			return map.Property(property);
		}
	}

	static class Reflect
	{
		public static PropertyInfo Property(LambdaExpression expression)
		{
			var body = expression.Body;
			while (body is UnaryExpression)
				body = ((UnaryExpression)body).Operand;
			var member = body as MemberExpression;
			if (member == null || !(member.Member is PropertyInfo))
				throw new ArgumentException("Not a property expression: " + expression);
			return (PropertyInfo)member.Member;
		}
	}
}

namespace Catnap.Mapping.Conventions
{
	public class BelongsToColumnNameConvention
	{
		readonly Func<IBelongsToPropertyMapDescriptor, string> convention;
		public BelongsToColumnNameConvention(Func<IBelongsToPropertyMapDescriptor, string> convention) { this.convention = convention; }
		public string GetColumnName(IBelongsToPropertyMapDescriptor descriptor) { return convention(descriptor); }
	}

	public class ListParentIdColumnNameConvention
	{
		readonly Func<IListPropertyMapDescriptor, string> convention;
		public ListParentIdColumnNameConvention(Func<IListPropertyMapDescriptor, string> convention) { this.convention = convention; }
		public string GetColumnName(IListPropertyMapDescriptor descriptor) { return convention(descriptor); }
	}
}

namespace Catnap.Mapping.Conventions.Impl
{
	/// <summary>Finds the id of an entity that maps no IdPropertyMap: by default the {Type}Id property.</summary>
	public class IdMappingConvention : IIdMappingConventionMappable
	{
		internal Func<IEntityMapDescriptor, string> PropertyName = d => d.EntityType.Name + "Id";
		internal Func<IEntityMapDescriptor, string> ColumnName;
		internal IAccessStrategyFactory AccessStrategy;
		internal IIdValueGenerator IdGenerator;

		public IIdMappingConventionMappable Column(Func<IEntityMapDescriptor, string> columnNameSpec) { ColumnName = columnNameSpec; return this; }
		public IIdMappingConventionMappable Access(IAccessStrategyFactory access) { AccessStrategy = access; return this; }
		public IIdMappingConventionMappable Generator(IIdValueGenerator generator) { IdGenerator = generator; return this; }
	}
}

namespace Catnap.Mapping.Impl
{
	public class DomainMap : IDomainMappable, IDomainMap
	{
		readonly Dictionary<Type, IEntityMap> maps = new Dictionary<Type, IEntityMap>();

		public DomainMap()
		{
			IdMappingConvention = new IdMappingConvention();
			BelongsToColumnNameMappingConvention = new BelongsToColumnNameConvention(d => d.PropertyName + "Id");
			ListParentIdColumnNameMappingConvention = new ListParentIdColumnNameConvention(d => d.ParentType.Name + "_Id");
		}

		public IdMappingConvention IdMappingConvention { get; private set; }
		public BelongsToColumnNameConvention BelongsToColumnNameMappingConvention { get; private set; }
		public ListParentIdColumnNameConvention ListParentIdColumnNameMappingConvention { get; private set; }

		public IIdMappingConventionMappable IdConvention() { return IdMappingConvention; }

		public IIdMappingConventionMappable IdConvention(Func<IEntityMapDescriptor, string> propertyNameSpec)
		{
			IdMappingConvention.PropertyName = propertyNameSpec;
			return IdMappingConvention;
		}

		public void BelongsToColumnNameConvention(Func<IBelongsToPropertyMapDescriptor, string> convention)
		{
			BelongsToColumnNameMappingConvention = new BelongsToColumnNameConvention(convention);
		}

		public void ListParentIdColumnNameConvention(Func<IListPropertyMapDescriptor, string> convention)
		{
			ListParentIdColumnNameMappingConvention = new ListParentIdColumnNameConvention(convention);
		}

		public IEntityMappable<T> Entity<T>(Action<IEntityMappable<T>> propertyMappings) where T : class, new()
		{
			var map = new EntityMap<T>();
			propertyMappings(map);
			maps[typeof(T)] = map;
			return map;
		}

		public IEntityMap<T> GetMapFor<T>() where T : class, new() { return (IEntityMap<T>)GetMapFor(typeof(T)); }

		public IEntityMap GetMapFor(Type type)
		{
			IEntityMap map;
			if (!maps.TryGetValue(type, out map))
				throw new InvalidOperationException("No mapping for " + type.FullName);
			return map;
		}

		/// <summary>Completes every map once all entities are known.</summary>
		public void Done()
		{
			foreach (var map in maps.Values)
				map.Done(this);
		}
	}

	public class EntityMap<T> : IEntityMappable<T>, IEntityMap<T> where T : class, new()
	{
		readonly List<IPropertyMap<T>> propertyMaps = new List<IPropertyMap<T>>();
		IIdValueGenerator generator;

		public EntityMap() { TableName = typeof(T).Name; }

		public string TableName { get; private set; }
		public Type EntityType { get { return typeof(T); } }
		public IEnumerable<IPropertyMap<T>> PropertyMaps { get { return propertyMaps; } }
		internal IPropertyMapWithColumn<T> IdMap { get; private set; }
		internal IEnumerable<IPropertyMapWithColumn<T>> ColumnMaps { get { return propertyMaps.OfType<IPropertyMapWithColumn<T>>().Where(m => m != IdMap && m.Insert); } }
		internal IEnumerable<IListPropertyMap<T>> ListMaps { get { return propertyMaps.OfType<IListPropertyMap<T>>(); } }

		public IEntityMappable<T> Map(IPropertyMap<T> propertyMap) { propertyMaps.Add(propertyMap); return this; }
		public IEntityMappable<T> Table(string tableName) { TableName = tableName; return this; }

		public IIdPropertyMappable<T, TProperty, IdPropertyMap<T, TProperty>> Id<TProperty>(Expression<Func<T, TProperty>> property)
		{
			var map = new IdPropertyMap<T, TProperty>(property);
			Map(map);
			return map;
		}

		public IPropertyWithColumnMappable<T, TProperty, ValuePropertyMap<T, TProperty>> Property<TProperty>(Expression<Func<T, TProperty>> property)
		{
			var map = new ValuePropertyMap<T, TProperty>(property);
			Map(map);
			return map;
		}

		public IListPropertyMappable<T, TListMember> List<TListMember>(Expression<Func<T, IEnumerable<TListMember>>> property) where TListMember : class, new()
		{
			var map = new ListPropertyMap<T, TListMember>(property);
			Map(map);
			return map;
		}

		public IPropertyWithColumnMappable<T, TProperty, BelongsToPropertyMap<T, TProperty>> BelongsTo<TProperty>(Expression<Func<T, TProperty>> property) where TProperty : class, new()
		{
			var map = new BelongsToPropertyMap<T, TProperty>(property);
			Map(map);
			return map;
		}

		internal IDomainMap Domain { get; private set; }

		public void Done(IDomainMap domainMap)
		{
			Domain = domainMap;
			var convention = domainMap.IdMappingConvention;
			IdMap = propertyMaps.OfType<IPropertyMapWithColumn<T>>().FirstOrDefault(m => !m.Insert);
			if (IdMap == null) {
				string idName = convention.PropertyName(this);
				IdMap = propertyMaps.OfType<IPropertyMapWithColumn<T>>().FirstOrDefault(m => m.PropertyName == idName);
				if (IdMap == null)
					throw new InvalidOperationException("No id mapped for " + typeof(T).FullName);
				if (convention.AccessStrategy != null)
					((IPropertyAccessible)IdMap).SetAccess(convention.AccessStrategy);
			}
			if (convention.ColumnName != null)
				((IPropertyAccessible)IdMap).SetColumn(convention.ColumnName(this));
			generator = convention.IdGenerator;
			foreach (var map in propertyMaps.OfType<IBelongsToPropertyMap>())
				map.Done(this);
			foreach (var map in propertyMaps.OfType<IListPropertyMap>())
				map.Done(domainMap, this, domainMap.GetMapFor(map.ItemType));
		}

		public object GetId(object entity) { return IdMap.GetValue((T)entity); }

		/// <summary>A generated id, or null when the database assigns it.</summary>
		internal object NewId() { return generator == null ? null : generator.Generate(); }

		/// <summary>One instance per id and session: an entity reached twice is the same object.</summary>
		public T BuildFrom(IDictionary<string, object> record, ISession session)
		{
			var s = (Session)session;
			object id;
			record.TryGetValue(IdMap.ColumnName, out id);
			var entity = s.Identity<T>(id);
			if (entity != null)
				return entity;
			entity = new T();
			IdMap.Load(entity, record, session);
			s.Remember(this, entity);
			foreach (var map in propertyMaps)
				if (map != IdMap)
					map.Load(entity, record, session);
			return entity;
		}

		internal void SetId(T entity, object id, ISession session)
		{
			IdMap.Load(entity, new Dictionary<string, object> { { IdMap.ColumnName, id } }, session);
		}

		public string GetColumnNameForProperty(Expression<Func<T, object>> property)
		{
			var name = Reflect.Property(property).Name;
			var map = propertyMaps.OfType<IPropertyMapWithColumn<T>>().FirstOrDefault(m => m.PropertyName == name);
			return map == null ? name : map.ColumnName;
		}
	}

	interface IPropertyAccessible
	{
		void SetAccess(IAccessStrategyFactory access);
		void SetColumn(string columnName);
	}

	public abstract class PropertyMap<T, TProperty> : IPropertyMapWithColumn<T>, IPropertyAccessible where T : class, new()
	{
		readonly Expression<Func<T, TProperty>> property;
		protected IAccessStrategy<T, TProperty> access;

		protected PropertyMap(Expression<Func<T, TProperty>> property)
		{
			this.property = property;
			SetAccess(Mapping.Access.Property);
			ColumnName = PropertyName;
		}

		public PropertyInfo PropertyInfo { get { return access.PropertyInfo; } }
		public string PropertyName { get { return access.PropertyInfo.Name; } }
		public string ColumnName { get; protected set; }
		public virtual bool Insert { get { return true; } }

		public void SetAccess(IAccessStrategyFactory factory) { access = factory.CreateFor(property); }
		public void SetColumn(string columnName) { ColumnName = columnName; }

		public virtual object GetValue(T instance) { return access.Getter(instance); }

		public virtual void Load(T instance, IDictionary<string, object> record, ISession session)
		{
			object value;
			if (record.TryGetValue(ColumnName, out value))
				access.Setter(instance, (TProperty)((Session)session).Adapter.ConvertFromDb(value, typeof(TProperty)));
		}

		public virtual void BeforeDelete(ISession session, object id) { }
	}

	public class ValuePropertyMap<T, TProperty> : PropertyMap<T, TProperty>, IPropertyWithColumnMappable<T, TProperty, ValuePropertyMap<T, TProperty>> where T : class, new()
	{
		public ValuePropertyMap(Expression<Func<T, TProperty>> property) : base(property) { }
		public ValuePropertyMap<T, TProperty> Access(IAccessStrategyFactory access) { SetAccess(access); return this; }
	}

	/// <summary>The id column: left out of inserts, where the database assigns it.</summary>
	public class IdPropertyMap<T, TProperty> : PropertyMap<T, TProperty>, IIdPropertyMappable<T, TProperty, IdPropertyMap<T, TProperty>> where T : class, new()
	{
		public IdPropertyMap(Expression<Func<T, TProperty>> property) : base(property) { }
		public IdPropertyMap<T, TProperty> Access(IAccessStrategyFactory access) { SetAccess(access); return this; }
		public override bool Insert { get { return false; } }
	}

	/// <summary>Stores the referenced entity's id in {Property}Id (by convention) and loads it back by id.</summary>
	public class BelongsToPropertyMap<T, TProperty> : PropertyMap<T, TProperty>, IBelongsToPropertyMap, IPropertyWithColumnMappable<T, TProperty, BelongsToPropertyMap<T, TProperty>> where T : class, new() where TProperty : class, new()
	{
		IEntityMap referenced;

		public BelongsToPropertyMap(Expression<Func<T, TProperty>> property) : base(property) { }
		public BelongsToPropertyMap<T, TProperty> Access(IAccessStrategyFactory access) { SetAccess(access); return this; }
		public Type EntityType { get { return typeof(T); } }
		public Type PropertyType { get { return typeof(TProperty); } }

		public void Done(IEntityMap map)
		{
			var domain = ((EntityMap<T>)map).Domain;
			ColumnName = domain.BelongsToColumnNameMappingConvention.GetColumnName(this);
			referenced = domain.GetMapFor(typeof(TProperty));
		}

		public override object GetValue(T instance)
		{
			var value = access.Getter(instance);
			return value == null ? null : referenced.GetId(value);
		}

		public override void Load(T instance, IDictionary<string, object> record, ISession session)
		{
			object id;
			if (record.TryGetValue(ColumnName, out id))
				access.Setter(instance, id == null ? null : session.Get<TProperty>(id));
		}
	}

	/// <summary>
	/// A list of child entities whose rows carry the parent's id in the parent-id column. Loading
	/// is always eager; cascaded saves write every item with the parent id and, with cascaded
	/// deletes, remove rows no longer in the list; deleting the parent deletes its children.
	/// </summary>
	public class ListPropertyMap<T, TListMember> : IListPropertyMap<T>, IListPropertyMappable<T, TListMember> where T : class, new() where TListMember : class, new()
	{
		readonly Func<T, IEnumerable<TListMember>> getter;
		bool cascadeSaves, cascadeDeletes;
		string parentIdColumn;
		IEntityMap parentMap;

		public ListPropertyMap(Expression<Func<T, IEnumerable<TListMember>>> property)
		{
			PropertyInfo = Reflect.Property(property);
			getter = property.Compile();
		}

		public PropertyInfo PropertyInfo { get; private set; }
		public string PropertyName { get { return PropertyInfo.Name; } }
		public Type ItemType { get { return typeof(TListMember); } }
		public Type ParentType { get { return typeof(T); } }

		public IListPropertyMappable<T, TListMember> CascadeSaves(bool cascade) { cascadeSaves = cascade; return this; }
		public IListPropertyMappable<T, TListMember> CascadeDeletes(bool cascade) { cascadeDeletes = cascade; return this; }
		/// <summary>
		/// The argument is ignored here, so Load fills the list whenever the parent is built; in
		/// Catnap a list mapped as lazy is not fetched until it is first read.
		/// </summary>
		public IListPropertyMappable<T, TListMember> Lazy(bool lazy) { return this; }
		public IListPropertyMappable<T, TListMember> ParentIdColumn(string columnName) { parentIdColumn = columnName; return this; }

		public void Done(IDomainMap domainMap, IEntityMap parentMap, IEntityMap listItemMap)
		{
			this.parentMap = parentMap;
			if (parentIdColumn == null)
				parentIdColumn = domainMap.ListParentIdColumnNameMappingConvention.GetColumnName(this);
		}

		public void Load(T instance, IDictionary<string, object> record, ISession session)
		{
			PropertyInfo.SetValue(instance, ((Session)session).ListByParent<TListMember>(parentIdColumn, parentMap.GetId(instance)), null);
		}

		public void Cascade(ISession session, T parent)
		{
			var items = getter(parent);
			if (!cascadeSaves || items == null)
				return;
			var s = (Session)session;
			object parentId = parentMap.GetId(parent);
			var kept = new HashSet<string>();
			foreach (var item in items.ToList()) {
				s.Save(item, parentIdColumn, parentId);
				kept.Add(Convert.ToString(s.Map<TListMember>().GetId(item)));
			}
			if (cascadeDeletes)
				foreach (var id in s.ChildIds<TListMember>(parentIdColumn, parentId))
					if (!kept.Contains(Convert.ToString(id)))
						s.Delete<TListMember>(id);
		}

		public void BeforeDelete(ISession session, object id)
		{
			var s = (Session)session;
			if (cascadeDeletes)
				foreach (var childId in s.ChildIds<TListMember>(parentIdColumn, id))
					s.Delete<TListMember>(childId);
		}
	}
}
