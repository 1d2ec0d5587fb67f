namespace au.com.mivoza.cserv.adapter.ws
{
	/// <summary>
	/// The message a MessageDeliverer carries.
	/// </summary>
	public class XMessage
	{
	}
}
