// Replacement of the Gcm.Client component (Google Cloud Messaging), a plain stand-in: registering
// hands the app's GCM service a registration id at once, and a push message broadcast to the app's
// receiver is passed to the service's OnMessage, both on a background thread as the service runs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace Gcm.Client
{
	public static class Constants
	{
		public const string INTENT_FROM_GCM_MESSAGE = "com.google.android.c2dm.intent.RECEIVE";
		public const string INTENT_FROM_GCM_REGISTRATION_CALLBACK = "com.google.android.c2dm.intent.REGISTRATION";
		public const string INTENT_FROM_GCM_LIBRARY_RETRY = "com.google.android.gcm.intent.RETRY";
	}

	public static class GcmClient
	{
		/// <summary>The phone has Google Play services, so every device qualifies.</summary>
		public static void CheckDevice(Context context) { }

		/// <summary>The app must declare a GCM broadcast receiver, as its manifest would.</summary>
		public static void CheckManifest(Context context)
		{
			if (ReceiverType(context) == null)
				throw new InvalidOperationException("No GcmBroadcastReceiverBase<T> with [BroadcastReceiver] found in the app");
		}

		public static void Register(Context context, params string[] senderIds)
		{
			var receiver = ReceiverType(context);
			if (receiver == null)
				throw new InvalidOperationException("No GCM receiver to register");
			var service = GcmServiceBase.For(ServiceType(receiver));
			string registrationId = "gcm-" + Guid.NewGuid().ToString("N");
			Task.Factory.StartNew(() => service.OnRegistered(context, registrationId));
		}

		static Type ReceiverType(Context context)
		{
			return context.GetType().Assembly.GetTypes().FirstOrDefault(t => !t.IsAbstract && ServiceType(t) != null
				&& Attribute.IsDefined(t, typeof(BroadcastReceiverAttribute)));
		}

		internal static Type ServiceType(Type receiver)
		{
			for (var t = receiver; t != null; t = t.BaseType)
				if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(GcmBroadcastReceiverBase<>))
					return t.GetGenericArguments()[0];
			return null;
		}
	}

	public abstract class GcmBroadcastReceiverBase<T> : BroadcastReceiver where T : GcmServiceBase
	{
		/// <summary>Hands a GCM message to the app's service, which handles it on its own thread.</summary>
		public override void OnReceive(Context context, Intent intent)
		{
			var service = GcmServiceBase.For(typeof(T));
			Task.Factory.StartNew(() => service.OnMessage(context, intent));
		}
	}

	public abstract class GcmServiceBase : Service
	{
		static readonly Dictionary<Type, GcmServiceBase> running = new Dictionary<Type, GcmServiceBase>();

		protected GcmServiceBase(params string[] senderIds) { }

		/// <summary>The running instance of the app's service, started on first use.</summary>
		internal static GcmServiceBase For(Type type)
		{
			lock (running) {
				GcmServiceBase service;
				if (!running.TryGetValue(type, out service))
					running[type] = service = (GcmServiceBase)Activator.CreateInstance(type);
				return service;
			}
		}

		protected internal abstract void OnRegistered(Context context, string registrationId);
		protected internal abstract void OnUnRegistered(Context context, string registrationId);
		protected internal abstract void OnMessage(Context context, Intent intent);
		protected internal abstract void OnError(Context context, string errorId);
		protected internal virtual bool OnRecoverableError(Context context, string errorId) { return true; }
	}

	/// <summary>The component's resource ids, set by the app's Resource.UpdateIdValues.</summary>
	public class Resource
	{
		public class String
		{
			public static int library_name;
		}
	}
}
