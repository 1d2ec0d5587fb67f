// Replacement of hessiancsharp's CHessianSkeleton: serves Hessian 1.0 calls on a service object.
using System;
using System.Reflection;
using hessiancsharp.io;

namespace hessiancsharp.server
{
	/// <summary>
	/// Finds the called method on the api type by name, reads the arguments against its parameter
	/// types, invokes it on the service and writes the result, or a fault when the method is
	/// missing or throws. A call that cannot be read throws to the caller.
	/// </summary>
	public class CHessianSkeleton
	{
		private readonly Type api;
		private readonly object service;

		public CHessianSkeleton(Type api, object service)
		{
			this.api = api;
			this.service = service;
		}

		public void invoke(AbstractHessianInput input, AbstractHessianOutput output)
		{
			string name = input.ReadCall();
			MethodInfo method = null;
			foreach (MethodInfo m in api.GetMethods(BindingFlags.Instance | BindingFlags.Public))
				if (m.Name == name) { method = m; break; }
			ParameterInfo[] parameters = method == null ? new ParameterInfo[0] : method.GetParameters();
			object[] args = new object[parameters.Length];
			for (int i = 0; !input.IsEnd(); i++)
			{
				object arg = input.ReadObject(i < parameters.Length ? parameters[i].ParameterType : null);
				if (i < parameters.Length) args[i] = arg;
			}
			input.ReadEnd();
			if (method == null)
			{
				output.WriteFault("NoSuchMethodException", "The service has no method named: " + name, null);
				return;
			}
			object result;
			try
			{
				result = method.Invoke(service, args);
			}
			catch (TargetInvocationException e)
			{
				Exception cause = e.InnerException ?? e;
				output.WriteFault("ServiceException", cause.Message, cause.GetType().FullName);
				return;
			}
			output.WriteReply(result);
		}
	}
}
