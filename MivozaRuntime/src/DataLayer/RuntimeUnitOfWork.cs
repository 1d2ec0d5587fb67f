using System;
using Catnap;

namespace Mivoza.Runtime.DataLayer
{
	/// <summary>
	/// The runtime's own unit of work over the Mivoza database, apart from the app's
	/// Catnap.UnitOfWork, so logging and the queue can write while an app unit is open. Each
	/// thread gets its own session (queue tasks run on pool threads); a Start inside an open unit
	/// on the same thread joins it, and only the outermost Dispose commits. A session waits for
	/// another thread's write (Catnap sets a busy timeout when it opens) instead of failing.
	/// </summary>
	public class RuntimeUnitOfWork : IUnitOfWork
	{
		private static ISessionFactory sessionFactory;
		[ThreadStatic] private static RuntimeUnitOfWork current;
		private int depth;

		private RuntimeUnitOfWork(ISession session)
		{
			Session = session;
		}

		public ISession Session { get; private set; }

		public static void Initialize(ISessionFactory factory)
		{
			sessionFactory = factory;
		}

		public static RuntimeUnitOfWork Start()
		{
			if (current != null)
			{
				current.depth++;
				return current;
			}
			var session = sessionFactory.Create();
			session.Open();
			session.BeginTransaction();
			current = new RuntimeUnitOfWork(session);
			return current;
		}

		public void Dispose()
		{
			if (depth > 0)
			{
				depth--;
				return;
			}
			current = null;
			try
			{
				Session.Commit();
			}
			finally
			{
				Session.Dispose();
			}
		}
	}
}
