namespace WorkForce.Workflows
{
	/// <summary>
	/// Options for WorkflowMediator.Start: the requested state travels as "next".
	/// </summary>
	public class OptionBundle<T>
	{
		public OptionBundle(T next)
		{
			this.next = next;
		}

		public T next { get; private set; }
	}
}
