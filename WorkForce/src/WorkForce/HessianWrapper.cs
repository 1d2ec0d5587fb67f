/*
 * Builds a Hessian remote-call client for one service on one server. Each constructor joins the
 * server and service name into a URI and creates a CHessianMethodCaller with the given
 * credentials. It then stores a timeout both in its own field and on that caller. The Timeout
 * property keeps the two values in step afterwards.
 */
using System;
using hessiancsharp.client;

namespace WorkForce
{
	public class HessianWrapper 
	{

        /// <summary>
        /// The timeout in milliseconds used by the four-argument constructor: 300000 ms is 300
        /// seconds, or five minutes.
        /// </summary>
        protected const int DEFAULT_TIMEOUT = 300000;

        protected int timeout;

        protected String server;
        
		protected String serviceName;

        protected CHessianMethodCaller HessianMethodCaller;

		public HessianWrapper (String server, String serviceName, String username, String password)
		{
            this.server = server;
            this.serviceName = serviceName;

            CHessianProxyFactory factory = new CHessianProxyFactory ();

            // The two strings are joined with no separator: the service name brings its own
            // leading "/" ("/mobile-tasks"), so the server is given without a trailing one. Before
            // SetSettings both are null and new Uri("") throws UriFormatException.
            Uri uri = new Uri (server + serviceName);
            HessianMethodCaller = new CHessianMethodCaller (
                factory, 
                uri,
                username, password
            );

            this.timeout = DEFAULT_TIMEOUT;
            this.HessianMethodCaller.TimeOut = DEFAULT_TIMEOUT;
           
		}

        /// <summary>
        /// Works like the four-argument constructor but takes the timeout from the caller. The
        /// value is stored as given, without the positive check that the Timeout setter applies.
        /// </summary>
        public HessianWrapper (
            String server, String serviceName, String username, String password,
            int timeoutMilliseconds)
        {
            this.server = server;
            this.serviceName = serviceName;

            CHessianProxyFactory factory = new CHessianProxyFactory ();

            Uri uri = new Uri (server + serviceName);
            HessianMethodCaller = new CHessianMethodCaller (
                factory, 
                uri,
                username, password
            );

            this.timeout = timeoutMilliseconds;
            this.HessianMethodCaller.TimeOut = timeoutMilliseconds;
           
        }

        public int Timeout {
            get{ 
                return timeout;
            }
            // Zero or negative values are ignored, so both the field and the caller keep their
            // earlier timeout. For example, setting -1 right after the four-argument constructor
            // leaves 300000 in place.
            set{ 
                if(value > 0){
                    timeout = value;
                    if( HessianMethodCaller != null ) {
                        HessianMethodCaller.TimeOut = timeout;
                    }
                }
            }
        }
	}
}
