/*
 * invoke returns a reply XMessage; enqueue names a queue; send returns nothing.
 */
namespace au.com.mivoza.cserv.adapter.ws
{
	public interface MessageDeliverer
	{
		XMessage invoke(XMessage wsxmsg, int maxcost, int ttl);
		void enqueue(XMessage message, int maxcost, int ttl, string queue);
		void send(XMessage wsxmsg, int maxcost, int ttl);
	}

}
