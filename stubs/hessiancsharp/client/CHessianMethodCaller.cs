// Replacement of hessiancsharp's CHessianMethodCaller: one Hessian 1.0 call over HTTP POST.
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using hessiancsharp.io;

namespace hessiancsharp.client
{
	/// <summary>
	/// Posts a call to one service URL with HTTP basic credentials and reads the reply against the
	/// method's return type. A non-200 answer or a fault is thrown as CHessianException; a timeout
	/// ends the call with a WebException whose Status is Timeout.
	/// </summary>
	public class CHessianMethodCaller
	{
		private readonly CHessianProxyFactory factory;
		private readonly Uri uri;
		private readonly string username;
		private readonly string password;

		/// <summary>Milliseconds allowed for the request and for reading the reply.</summary>
		public int TimeOut { get; set; }

		public CHessianMethodCaller(CHessianProxyFactory factory, Uri uri, string username, string password)
		{
			this.factory = factory;
			this.uri = uri;
			this.username = username;
			this.password = password;
			TimeOut = 100000;
		}

		public object DoHessianMethodCall(object[] args, MethodInfo method)
		{
			var body = new MemoryStream();
			new CHessianOutput(body).Call(method.Name, args);

			var request = (HttpWebRequest)WebRequest.Create(uri);
			request.Method = "POST";
			request.ContentType = "application/x-hessian";
			request.ContentLength = body.Length;
			request.ServicePoint.Expect100Continue = false;
			request.Timeout = TimeOut;
			request.ReadWriteTimeout = TimeOut;
			// One connection a call: under Mono a second call on a kept-alive connection to an
			// HttpListener waits until it times out.
			request.KeepAlive = false;
			if (username != null)
				request.Headers[HttpRequestHeader.Authorization] = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password));
			using (Stream requestStream = request.GetRequestStream())
				body.WriteTo(requestStream);

			HttpWebResponse response;
			try
			{
				response = (HttpWebResponse)request.GetResponse();
			}
			catch (WebException e) when (e.Response is HttpWebResponse)
			{
				var failed = (HttpWebResponse)e.Response;
				failed.Close();
				throw new CHessianException("HTTP " + (int)failed.StatusCode + " " + failed.StatusDescription + " from " + uri, null, e);
			}
			using (response)
			{
				if (response.StatusCode != HttpStatusCode.OK)
					throw new CHessianException("HTTP " + (int)response.StatusCode + " " + response.StatusDescription + " from " + uri);
				return new CHessianInput(response.GetResponseStream()).ReadReply(method.ReturnType);
			}
		}
	}
}
