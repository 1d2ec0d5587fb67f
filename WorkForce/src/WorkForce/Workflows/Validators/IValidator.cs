/*
 * Validity check on a context object, with settable Title and Message text.
 */
namespace WorkForce.Workflows.Validators
{
	public interface IValidator<T> where T: class
	{
		string Title { get; set; }
		string Message { get; set; }
		bool isValid (T context);
	}
}
