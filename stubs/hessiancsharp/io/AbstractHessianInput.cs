// Replacement of hessiancsharp's input base: what a Hessian 1.0 reader offers the client and skeleton.
using System;

namespace hessiancsharp.io
{
	public abstract class AbstractHessianInput
	{
		/// <summary>Reads the start of a call up to and including the method name, which it returns.</summary>
		public abstract string ReadCall();

		/// <summary>True when the next byte ends the call, list or map being read.</summary>
		public abstract bool IsEnd();

		public abstract void ReadEnd();

		/// <summary>Reads a whole reply as the given type; a fault is thrown as CHessianException.</summary>
		public abstract object ReadReply(Type expected);

		/// <summary>Reads one value, converted to the expected type (null or object: as it comes).</summary>
		public abstract object ReadObject(Type expected);
	}
}
