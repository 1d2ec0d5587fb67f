// Stand-in for Mono.Android's Android.Runtime: the Android host is not on this machine.
using System;

namespace Android.Runtime
{
	/// <summary>Resource ids are fixed at build time here, so there is nothing to update.</summary>
	public static class ResourceIdManager
	{
		public static void UpdateIdValues() { }
	}

	public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1 }

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class GeneratedEnumAttribute : Attribute { }
}
