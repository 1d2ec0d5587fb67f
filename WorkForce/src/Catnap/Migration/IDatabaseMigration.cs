/*
 * A named migration step whose action runs against a session.
 */
using System;

namespace Catnap.Migration {

	public interface IDatabaseMigration {
		string Name { get; }
		Action<ISession> Action { get; }
	}
}
