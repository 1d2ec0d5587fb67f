// Replacement of hessiancsharp's CHessianProxyFactory: the factory a CHessianMethodCaller is made with.
namespace hessiancsharp.client
{
	/// <summary>
	/// The callers only construct it and hand it to CHessianMethodCaller; it carries no settings.
	/// </summary>
	public class CHessianProxyFactory
	{
	}
}
