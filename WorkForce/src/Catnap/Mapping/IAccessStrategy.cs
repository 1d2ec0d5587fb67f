/*
 * Reflection-backed access to one mapped property: its PropertyInfo plus typed getter and setter
 * delegates.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Catnap.Mapping {

	public interface IAccessStrategy<TEntity, TProperty> where TEntity : class, new() {  
        PropertyInfo PropertyInfo { get; }
        Func<TEntity, TProperty> Getter { get; }
        Action<TEntity, TProperty> Setter { get; }
	}
}
