// Replacement of hessiancsharp's output base: what a Hessian 1.0 writer offers the client and skeleton.
namespace hessiancsharp.io
{
	public abstract class AbstractHessianOutput
	{
		/// <summary>Writes a whole call: method name, the arguments in order, end.</summary>
		public abstract void Call(string method, object[] args);

		/// <summary>Writes a whole reply holding one value.</summary>
		public abstract void WriteReply(object value);

		/// <summary>Writes a whole reply holding a fault.</summary>
		public abstract void WriteFault(string code, string message, object detail);
	}
}
