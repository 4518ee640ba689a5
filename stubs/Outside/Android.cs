// Stand-in for Unity's Android Java bridge: static fields and calls answer from a host-set table keyed by
// "class.member" (for example android.os.Build$VERSION.SDK_INT); other objects are plain handles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable
	{
		/// <summary>Host setting: the answers of static fields and calls.</summary>
		public static readonly Dictionary<string, object> Values = new Dictionary<string, object>();

		readonly string className;

		public AndroidJavaObject(string className, params object[] args) { this.className = className; }

		T Answer<T>(string member)
		{
			if (Values.TryGetValue(className + "." + member, out object v)) return (T)v;
			if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(className + "." + member);
			throw new AndroidJavaException("java.lang.NoSuchFieldError: " + className + "." + member);
		}

		public T GetStatic<T>(string fieldName) => Answer<T>(fieldName);
		public T CallStatic<T>(string methodName, params object[] args) => Answer<T>(methodName);
		public T Call<T>(string methodName, params object[] args) => Answer<T>(methodName);
		public void Call(string methodName, params object[] args) { }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
