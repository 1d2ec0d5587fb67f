using System;
using System.Linq.Expressions;
using System.Collections.Generic;
using Catnap.Mapping.Conventions;

namespace Catnap.Mapping {
	/// <summary>
	/// Fluent entry point for mapping the domain. Both IdConvention overloads return a convention
	/// builder that can be chained further. The belongs-to and list-parent conventions instead take
	/// a naming function and return nothing, so they cannot be chained. Every naming function is
	/// applied to all domain classes, and the string it returns becomes the column name.
	/// Entity&lt;T&gt; requires T to be a class with a public parameterless constructor, which lets
	/// entities be created when they are built from records.
	/// </summary>
	public interface IDomainMappable {
        /// <summary>
        /// Sets the id column naming convention independently for all domain classes.
        /// The default Id naming convention is {tableName}_Id, e.g. the Id of the Foo
        /// class with be mapped to Foo_Id
        /// </summary>
        /// <returns>Fluent mapping conventions</returns>
        IIdMappingConventionMappable IdConvention();

        /// <summary>
        /// Sets the id column naming convention independently for all domain classes.
        /// The default Id naming convention is {tableName}_Id, e.g. the Id of the Foo
        /// class with be mapped to Foo_Id
        /// </summary>
        /// <param name="propertyNameSpec">Anonymous method that should return the name of the Id property for each domain class</param>
        /// <returns>Fluent mapping conventions</returns>
        IIdMappingConventionMappable IdConvention(Func<IEntityMapDescriptor, string> propertyNameSpec); 

        /// <summary>
        /// Sets the belongs-to column naming convention independently for all domain classes.
        /// The default BelongsTo naming convention is {belongsToPropertyName}_Id, e.g. 
        /// the mapping for the "Customer" property of an Invoice class<br/>
        /// 
        /// <code>BelongsTo(x => x.Customer)</code><br/>
        /// will have a foreign key column of Customer_Id
        /// </summary>
        /// <param name="convention">An anyonymous method that should return the column name for all belongs-to properties in your domain</param>
        void BelongsToColumnNameConvention(Func<IBelongsToPropertyMapDescriptor, string> convention);

        /// <summary>
        /// Sets the id parent column naming convention independently for all domain classes.
        /// A "List" is a domain concept that represents what you might think of in C# as
        /// IEnumerable&lt;T&gt; where T is the List item type.
        /// The default List parent column naming convention is {tableName}_Id, e.g. the List of Foo
        /// class with be mapped to Foo_Id
        /// </summary>
        /// <param name="convention">An anonymous method that should return the id parent column name</param>
        void ListParentIdColumnNameConvention(Func<IListPropertyMapDescriptor, string> convention);

        /// <summary>
        /// Performs property mappings for a given domain entity
        /// </summary>
        /// <typeparam name="T">The type of the domain entity as T</typeparam>
        /// <param name="propertyMappings">An anonymous method that is given an IEntityMappable parameter, which should be used to tell catnap how to perform class and table mappings</param>
        /// <returns></returns>
        IEntityMappable<T> Entity<T>(Action<IEntityMappable<T>> propertyMappings) where T : class, new();
	}
}
