// Stand-in for the Unity engine (UnityEngine 4.x), not Unity: the Java bridge. The "Java" classes are C# classes
// of the assembly AndroidPlugins whose namespace + name is the Java class name
// (e.g. com.dortador.pluginsystem.utils.BaseFunctions); calls go to their public static methods.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		internal Type javaClass;

		internal AndroidJavaObject() { }

		public void CallStatic(string methodName, params object[] args) { JavaBridge.Invoke(javaClass, methodName, args ?? new object[0]); }

		public T CallStatic<T>(string methodName, params object[] args)
		{
			object r = JavaBridge.Invoke(javaClass, methodName, args ?? new object[0]);
			if (r == null) return default(T);
			if (r is T) return (T)r;
			return (T)Convert.ChangeType(r, typeof(T), CultureInfo.InvariantCulture);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		// Throws as the real call does when the class is missing.
		public AndroidJavaClass(string className)
		{
			javaClass = JavaBridge.FindClass(className);
			if (javaClass == null) throw new Exception("java.lang.ClassNotFoundException: " + className);
		}
	}

	public struct jvalue
	{
		public IntPtr l;
	}

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }

		// The class's handle, or IntPtr.Zero when there is none.
		public static IntPtr FindClass(string name)
		{
			Type t = JavaBridge.FindClass(name);
			return t == null ? IntPtr.Zero : JavaBridge.Handle(t);
		}

		// The handle of the public static method with that name (and the signature's parameter count), or IntPtr.Zero.
		public static IntPtr GetStaticMethodID(IntPtr clazz, string name, string sig)
		{
			Type t = JavaBridge.Target(clazz) as Type;
			if (t == null) return IntPtr.Zero;
			int count = JavaBridge.ParameterCount(sig);
			MethodInfo m = t.GetMethods(BindingFlags.Public | BindingFlags.Static)
				.FirstOrDefault(x => x.Name == name && (count < 0 || x.GetParameters().Length == count));
			return m == null ? IntPtr.Zero : JavaBridge.Handle(m);
		}

		public static IntPtr NewStringUTF(string bytes) { return JavaBridge.Handle(bytes); }

		public static void CallStaticVoidMethod(IntPtr clazz, IntPtr methodID, jvalue[] args)
		{
			MethodInfo m = JavaBridge.Target(methodID) as MethodInfo;
			if (m == null) throw new Exception("java.lang.NoSuchMethodError: invalid method ID");
			object[] values = (args ?? new jvalue[0]).Select(a => JavaBridge.Target(a.l)).ToArray();
			JavaBridge.Call(m, values);
		}
	}

	// Class lookup, invocation and the table of JNI handles.
	internal static class JavaBridge
	{
		static bool pluginsLoaded;
		static readonly List<object> handles = new List<object>();

		internal static Type FindClass(string javaName)
		{
			if (!pluginsLoaded)
			{
				pluginsLoaded = true;
				try { Assembly.Load("AndroidPlugins"); } catch (Exception) { }
			}
			string fullName = javaName.Replace('/', '.').Replace('$', '+');
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = asm.GetType(fullName, false);
				if (t != null) return t;
			}
			return null;
		}

		internal static IntPtr Handle(object target)
		{
			lock (handles)
			{
				int i = handles.IndexOf(target);
				if (i < 0) { handles.Add(target); i = handles.Count - 1; }
				return new IntPtr(i + 1);
			}
		}

		internal static object Target(IntPtr handle)
		{
			lock (handles)
			{
				long i = handle.ToInt64();
				return i >= 1 && i <= handles.Count ? handles[(int)(i - 1)] : null;
			}
		}

		// "(Ljava/lang/String;I[B)V" -> 3; -1 when the signature cannot be read.
		internal static int ParameterCount(string sig)
		{
			if (string.IsNullOrEmpty(sig) || sig[0] != '(') return -1;
			int n = 0;
			for (int i = 1; i < sig.Length && sig[i] != ')'; i++)
			{
				while (i < sig.Length && sig[i] == '[') i++;
				if (i >= sig.Length) return -1;
				if (sig[i] == 'L') i = sig.IndexOf(';', i);
				if (i < 0) return -1;
				n++;
			}
			return n;
		}

		internal static object Invoke(Type cls, string name, object[] args)
		{
			MethodInfo[] candidates = cls.GetMethods(BindingFlags.Public | BindingFlags.Static)
				.Where(m => m.Name == name && m.GetParameters().Length == args.Length).ToArray();
			if (candidates.Length == 0)
				throw new Exception("java.lang.NoSuchMethodError: no static method with name='" + name + "' and " + args.Length + " arguments in class " + cls.FullName);
			// Prefer a method whose parameters take the arguments as they are.
			MethodInfo best = candidates.FirstOrDefault(m => m.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok))
				?? candidates[0];
			return Call(best, args);
		}

		internal static object Call(MethodInfo m, object[] args)
		{
			ParameterInfo[] ps = m.GetParameters();
			object[] converted = new object[args.Length];
			for (int i = 0; i < args.Length; i++)
			{
				Type pt = ps[i].ParameterType;
				object a = args[i];
				converted[i] = a == null || pt.IsInstanceOfType(a) ? a : Convert.ChangeType(a, pt, CultureInfo.InvariantCulture);
			}
			try { return m.Invoke(null, converted); }
			catch (TargetInvocationException e)
			{
				ExceptionDispatchInfo.Capture(e.InnerException ?? e).Throw();
				throw;
			}
		}
	}
}
