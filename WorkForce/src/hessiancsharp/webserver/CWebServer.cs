/**
 * Hessian-C#: CWebServer
 * 
 * Base web server class that encapsulates a 
 * simple non-UI HttpListener instance that
 * services single requests. 
 * 
 * Use in conjunction with CHessianWebServer.
 * 
 */
using System;
using System.Net;

namespace hessiancsharp.webserver
{
    public delegate void delReceiveWebRequest(HttpListenerContext Context);

    /// <summary>
    /// Wraps one HttpListener. Each accepted request re-arms BeginGetContext before it is handled,
    /// so a slow handler does not block the next request.
    /// </summary>
    public abstract class CWebServer
    {
        protected HttpListener Listener;
        protected bool IsStarted;

        public CWebServer()
        {
        }

        public event delReceiveWebRequest ReceiveWebRequest;

        /// <summary>
        /// A second call while started returns at once. HttpListener requires the prefix to end
        /// with a slash.
        /// </summary>
        public void Start(string UrlBase)
        {
            if (IsStarted)
                return;

            if (Listener == null)
                Listener = new HttpListener();

            Listener.Prefixes.Add(UrlBase);

            IsStarted = true;
            Listener.Start();

            IAsyncResult result = Listener.BeginGetContext(new AsyncCallback(WebRequestCallback), Listener);
        }

        /// <summary>
        /// Closing ends the pending wait, and the callback then finds Listener null, or its
        /// listener closed, and returns.
        /// </summary>
        public void Stop()
        {
            if (Listener != null)
            {
                Listener.Close();
                Listener = null;
                IsStarted = false;
            }
        }

        protected void WebRequestCallback(IAsyncResult result)
        {
            // Null after Stop. The callback still fires once for the aborted wait.
            if (this.Listener == null)
                return;

            // The listener this wait was begun on: Stop may clear the field at any moment.
            HttpListener listener = (HttpListener)result.AsyncState;
            HttpListenerContext context = null;
            try
            {
                // Get out the context object
                context = listener.EndGetContext(result);
            }
            catch (Exception)
            {
                // Stop closed the listener, or this request failed on its way in.
            }

            try
            {
                // To avoid deadlocks we should do our work in the thread from the pool
                listener.BeginGetContext(new AsyncCallback(WebRequestCallback), listener);
            }
            catch (Exception)
            {
                // Stop closed the listener: there is no next request to wait for.
            }

            if (context == null)
                return;

            // Subscribers run first, on the same pool thread as ProcessRequest.
            if (ReceiveWebRequest != null)
                ReceiveWebRequest(context);

            ProcessRequest(context);
        }

        /// <summary>
        /// Does nothing by default; a subclass writes the response.
        /// </summary>
        protected virtual void ProcessRequest(HttpListenerContext Context)
        {
        }
    }
}
