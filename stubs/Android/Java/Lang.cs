// Stand-in for the Java interop base types of Mono.Android (Java.Lang.Object, Class, String, Exception,
// ICharSequence, Reflect.Method): plain .NET objects. Class.GetMethod finds a Java-style getter ("getToken")
// as the .NET property it names (Token) or a method of that name, the way the head reads the instance-id result.
using System;
using System.Linq;
using System.Reflection;

namespace Java.Lang
{
    public interface ICharSequence
    {
    }

    public class Object : IDisposable
    {
        public Class Class => new Class(GetType());

        public void Dispose()
        {
        }
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string value;

        public String(string value) => this.value = value;

        public override string ToString() => value;
    }

    public class Exception : System.Exception
    {
        public Exception(string message) : base(message)
        {
        }
    }

    public sealed class Class : Object
    {
        private readonly Type type;

        internal Class(Type type) => this.type = type;

        public Reflect.Method GetMethod(string name, params Class[] parameterTypes)
        {
            var method = type.GetMethods().FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterTypes.Length);
            if (method == null && name.StartsWith("get") && parameterTypes.Length == 0)
                method = type.GetProperty(name.Substring(3))?.GetMethod;
            if (method == null)
                throw new Exception($"NoSuchMethodException: {type.Name}.{name}");
            return new Reflect.Method(method);
        }
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Method : Java.Lang.Object
    {
        private readonly MethodInfo method;

        internal Method(MethodInfo method) => this.method = method;

        public Java.Lang.Object Invoke(Java.Lang.Object obj, params Java.Lang.Object[] args)
        {
            var result = method.Invoke(obj, args);
            return result as Java.Lang.Object ?? (result == null ? null : new Java.Lang.String(result.ToString()));
        }
    }
}
