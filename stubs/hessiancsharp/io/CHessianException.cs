// Replacement of hessiancsharp's exception: a Hessian fault or an HTTP failure met by a call.
using System;

namespace hessiancsharp.io
{
	public class CHessianException : Exception
	{
		/// <summary>The fault's code ("ServiceException", ...), or null when it is not a fault.</summary>
		public string FaultCode { get; private set; }

		public CHessianException(string message, string faultCode = null, Exception inner = null) : base(message, inner)
		{
			FaultCode = faultCode;
		}
	}
}
