/*
 * Disposable unit of work that gives callers access to its session.
 */
using System;

namespace Catnap {

	public interface IUnitOfWork : IDisposable { 
		ISession Session { get; }
	}
}
