/*
 * Log levels numbered 0 to 3, from Debug through Off.
 */
namespace Catnap.Logging {

	public enum LogLevel {
		Debug,
		Info,
		Error,
		Off
	}
}
