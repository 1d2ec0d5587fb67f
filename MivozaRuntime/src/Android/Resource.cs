/*
 * Exposes Android resource identifiers as static members of nested classes. The outer class and
 * each nested class call ResourceIdManager.UpdateIdValues from a static constructor, so the
 * runtime refreshes the id values before that class is first used.
 */
using System;
using Android.Runtime;

namespace Mivoza.Runtime.Android
{
	/// <summary>
	///  Wrapper class for R.java.
	/// </summary>
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}

		public Resource()
		{
		}
		
		public class Attribute
		{
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		public class String
		{
			
			//这里使用的值实际上是在Mivoza.Runtime.Android.pe.resources/res/values/strings.xml中定义好的
			public static int library_name = 0x7f020000;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
			
		}

	}
}
