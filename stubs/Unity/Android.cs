// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass): a Java class name is
// the full name of a C# class in this assembly, reached by reflection; an object result comes back
// as an AndroidJavaObject.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal object target;
        internal Type type;
        const BindingFlags All = BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance | BindingFlags.FlattenHierarchy;

        public AndroidJavaObject(string className, params object[] args)
        {
            type = JavaType(className);
            target = Activator.CreateInstance(type, Unwrap(args));
        }

        internal AndroidJavaObject(Type type, object target) { this.type = type; this.target = target; }

        internal static Type JavaType(string className) =>
            typeof(AndroidJavaObject).Assembly.GetType(className) ?? throw new AndroidJavaException("java.lang.ClassNotFoundException: " + className);

        static object[] Unwrap(object[] args) =>
            (args ?? new object[] { null }).Select(a => a is AndroidJavaObject j ? j.target : a).ToArray();

        object Invoke(object on, string name, object[] args)
        {
            object[] a = Unwrap(args);
            MethodInfo m = type.GetMethods(All).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == a.Length)
                ?? throw new AndroidJavaException("java.lang.NoSuchMethodError: " + name);
            try { return m.Invoke(m.IsStatic ? null : on, a); }
            catch (TargetInvocationException e) { throw new AndroidJavaException(e.InnerException.Message); }
        }

        static T Result<T>(object r) =>
            typeof(T) == typeof(AndroidJavaObject) ? (T)(object)(r == null ? null : new AndroidJavaObject(r.GetType(), r)) : (T)r;

        public void Call(string methodName, params object[] args) => Invoke(target, methodName, args);
        public T Call<T>(string methodName, params object[] args) => Result<T>(Invoke(target, methodName, args));
        public void CallStatic(string methodName, params object[] args) => Invoke(null, methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Result<T>(Invoke(null, methodName, args));

        public T GetStatic<T>(string fieldName)
        {
            MemberInfo member = type.GetMember(fieldName, All).First();
            return Result<T>(member is FieldInfo f ? f.GetValue(null) : ((PropertyInfo)member).GetValue(null));
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(JavaType(className), null) { }
    }
}
