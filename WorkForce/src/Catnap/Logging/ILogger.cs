/*
 * Sink that receives log messages as plain strings.
 */
namespace Catnap.Logging {

	public interface ILogger {
		void LogMessage(string message);
	}
}
