/**
 * Hessian-C#: CHessianWebServer
 * 
 * HessianService Web server implementation based on a UI-less
 * HttpListener instance.
 * 
 * Handles a single Hessian POST request
 * 
 */
using System;
using System.Net;
using System.IO;

using hessiancsharp.server;
using hessiancsharp.io;

namespace hessiancsharp.webserver
{
	/// <summary>
	/// The skeleton is built from GetType() and this, so a subclass supplies the service methods
	/// that incoming calls are dispatched to. It is created on the first request and then reused
	/// for every later request on this instance.
	/// </summary>
	public class CHessianWebServer : CWebServer
	{						
		/// <summary>
		/// ObjectSkeleton that handles the web service request
		/// </summary>
		protected CHessianSkeleton m_objectSkeleton = null;
		
		// context information: one per pool thread, as each request runs on its own
		[ThreadStatic]
		private static HttpListenerContext context;

		public CHessianWebServer()
		{		
		}
	
		/// <summary>
		/// Returns the HttpListener context of the active requets
		/// From within SkeletonImpl you can access the 
		/// HttpListener context to read and write specifics to the 
		/// Http Response.
		/// 
		/// This is especially useful if you need to return custom
		/// cookies or headers to the web server.
		/// </summary>
		protected HttpListenerContext Context 
		{
			// Holds the request of the calling thread; ProcessRequest sets it at its start, on the
			// thread that then invokes the service method.
			get { return context; }
		}


		/// <summary>
		/// Always returns true since the object is 
		/// self-contained within lifetime of ProcessRequest.
		/// </summary>
		public bool IsReusable 
		{
			get {   return true;  }
		}

		/// <summary>
		/// The whole reply is built in memory before any byte is sent, so that the content length
		/// can be set before the body is written.
		/// </summary>
		protected override void ProcessRequest(HttpListenerContext ctx)                
		{		
			// Any failure while reading the call or sending the reply ends as status 500 with an
			// empty body; the skeleton answers a failing method with a fault.
			try
			{															
				// *** Cache the context object for internal access
				context = ctx;			
				
				// *** Read the incoming HTTP request from the Request Input Stream		   
				Stream inputStream = ctx.Request.InputStream;                        
			
				// Create stream to hold output
				MemoryStream outstr = new MemoryStream();
				
				// *** Set content type for binary Hessian data
				ctx.Response.ContentType = "text/xml";

				// create Hessian input and output objects
				// they take stream to read or write the input and output over				
				// binary HessianProtocol - default
				AbstractHessianInput hin = new CHessianInput(inputStream);
				// Writes to the memory stream, not to the response, so the byte count is known
				// before sending.
				AbstractHessianOutput hout = new CHessianOutput(outstr);					
				
				// create the Skeleton _once_ per connection
				if (m_objectSkeleton == null)
					m_objectSkeleton = new CHessianSkeleton(GetType(), this);

				// Invoke the object.
				// pass hessian io streams so the proc can create proper Hessian output
				// Invoke internally parses the inputstream and returns the 
				// result in an output as a Hessian encoded stream
				// basically we just push bytes around here, the Skeleton does the real work
				m_objectSkeleton.invoke(hin, hout);					
								
				// flush Hessian memory stream to an array of bytes
				byte[] buffer = outstr.ToArray();											
				
				// Set content length and output bytes back to client
				int TotalBytes = buffer.Length;
				// This must come before the write below, because HttpListener fixes the headers
				// once the body starts.
				ctx.Response.ContentLength64 = TotalBytes;				
				ctx.Response.OutputStream.Write(buffer,0,TotalBytes);
				ctx.Response.Close();
			}
			catch(Exception e)			
			{				
				// not much we can do sure we can tell somebody something didn't work!				
				// You can of course invent a mechanism to indicate an error occurred
				// you can do this at the Http or Service level
				try
				{
				ctx.Response.StatusCode = 500;
				ctx.Response.StatusDescription = e.Message;
				ctx.Response.Close();
				}
				catch (Exception)
				{
					// The reply had already begun or the connection is gone: it can only be dropped.
					ctx.Response.Abort();
				}
			}
		}		
	}
}
