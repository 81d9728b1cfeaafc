// Stand-in for the Java runtime that Xamarin.Android binds (Java.Lang, Java.Lang.Reflect, Java.IO):
// Java objects are plain .NET objects here, and Java reflection names are mapped onto .NET members.
using System;
using System.Linq;
using System.Reflection;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        public Class Class => new Class(GetType());
        /// <summary>
        /// Dispose does nothing in this stub, where Xamarin.Android's Java.Lang.Object.Dispose
        /// releases the object's Java reference.
        /// </summary>
        public virtual void Dispose() { }

        public static implicit operator Object(bool v) => new Boxed(v);
        public static implicit operator Object(int v) => new Boxed(v);
        public static implicit operator Object(long v) => new Boxed(v);
        public static implicit operator Object(double v) => new Boxed(v);
        public static implicit operator Object(float v) => new Boxed(v);
        public static implicit operator Object(string v) => v == null ? null : new Boxed(v);
        public static explicit operator bool(Object o) => Convert.ToBoolean(Unbox(o));
        public static explicit operator int(Object o) => Convert.ToInt32(Unbox(o));
        public static explicit operator long(Object o) => Convert.ToInt64(Unbox(o));
        public static explicit operator double(Object o) => Convert.ToDouble(Unbox(o));
        public static explicit operator string(Object o) => o?.ToString();

        /// <summary>The .NET value behind a Java object (a boxed primitive or string, or the object itself).</summary>
        public static object Unbox(object o) => o is Boxed b ? b.Value : o;
        public static Object Box(object o) => o == null ? null : o as Object ?? new Boxed(o);
    }

    /// <summary>A Java wrapper of a .NET value (java.lang.Integer, String, ...).</summary>
    public class Boxed : Object
    {
        public readonly object Value;
        public Boxed(object value) { Value = value; }
        /// <summary>
        /// Formats with the current culture, so a double can print with a decimal comma, unlike
        /// Java's toString, which always uses a point.
        /// </summary>
        public override string ToString() => Convert.ToString(Value, System.Globalization.CultureInfo.CurrentCulture);
        public override bool Equals(object obj) => obj is Boxed b ? Equals(Value, b.Value) : Equals(Value, obj);
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception inner) : base(message, inner) { }
        public void PrintStackTrace() => Console.Error.WriteLine(ToString());
    }
    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(string message, System.Exception inner) : base(message, inner) { }
    }
    public class RuntimeException : Exception { public RuntimeException() { } public RuntimeException(string m) : base(m) { } }
    public class ClassNotFoundException : Exception { public ClassNotFoundException(string m) : base(m) { } }
    public class SecurityException : RuntimeException { }
    public class NoSuchMethodException : Exception { public NoSuchMethodException(string m) : base(m) { } }
    public class NoSuchFieldException : Exception { public NoSuchFieldException(string m) : base(m) { } }
    public class IllegalArgumentException : RuntimeException { public IllegalArgumentException(string m) : base(m) { } }
    public class IllegalAccessException : Exception { }

    public sealed class Class : Object
    {
        internal readonly Type Type;
        internal Class(Type type) { Type = type; }

        // java.lang and android names that the app asks for, mapped onto the stand-in's types
        public static Class ForName(string name)
        {
            // Matches .NET full names of this assembly and ignores case, unlike Java's
            // Class.forName, which takes exact Java class names.
            var t = typeof(Class).Assembly.GetTypes().FirstOrDefault(x => string.Equals(x.FullName, name, StringComparison.OrdinalIgnoreCase));
            if (t == null) throw new ClassNotFoundException(name);
            return new Class(t);
        }

        const BindingFlags Wszystkie = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase;

        public Reflect.Method GetDeclaredMethod(string name, params Class[] parameterTypes)
        {
            // Matches the name ignoring case and checks only the parameter count, not the types,
            // and also finds inherited public methods, unlike Java's getDeclaredMethod.
            var m = Type.GetMethods(Wszystkie).FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase)
                && x.GetParameters().Length == (parameterTypes?.Length ?? 0));
            if (m == null) throw new NoSuchMethodException(name);
            return new Reflect.Method(m);
        }

        public Reflect.Field GetDeclaredField(string name)
        {
            // Ignores case and also returns a property of that name, where Java's getDeclaredField
            // finds only fields.
            MemberInfo f = (MemberInfo)Type.GetField(name, Wszystkie) ?? Type.GetProperty(name, Wszystkie);
            if (f == null) throw new NoSuchFieldException(name);
            return new Reflect.Field(f);
        }
        public string Name => Type.FullName;
        public override string ToString() => "class " + Type.FullName;
    }

    public sealed class Boolean : Object
    {
        public static Class Type => new Class(typeof(bool));
    }

    public static class Character
    {
        public static int Digit(char c, int radix)
        {
            int v = char.IsDigit(c) ? c - '0' : char.IsLetter(c) ? char.ToLower(c) - 'a' + 10 : -1;
            return v < radix ? v : -1;
        }
    }

    public class Thread : Object
    {
        readonly System.Threading.Thread watek;
        [ThreadStatic] static Thread biezacy;
        static int dzialajace;
        Thread(System.Threading.Thread t) { watek = t; }
        public Thread(Action action)
        {
            watek = new System.Threading.Thread(() => { try { action(); } finally { System.Threading.Interlocked.Decrement(ref dzialajace); } }) { IsBackground = true };
        }
        public void Start() { System.Threading.Interlocked.Increment(ref dzialajace); watek.Start(); }
        /// <summary>Threads the app started are still running (the host waits for them as for its other background work).</summary>
        internal static bool Dzialaja => System.Threading.Volatile.Read(ref dzialajace) > 0;
        public static void Sleep(long ms) => System.Threading.Thread.Sleep((int)ms);
        public static Thread CurrentThread() => biezacy ?? (biezacy = new Thread(System.Threading.Thread.CurrentThread));
        internal System.Threading.Thread Watek => watek;
        public override bool Equals(object obj) => obj is Thread t && t.watek == watek;
        public override int GetHashCode() => watek.GetHashCode();
        public static bool operator ==(Thread a, Thread b) => ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));
        public static bool operator !=(Thread a, Thread b) => !(a == b);
    }

}

namespace Java.Lang.Reflect
{
    public class InvocationTargetException : Java.Lang.Exception { public InvocationTargetException(System.Exception inner) : base(inner.Message, inner) { } }

    public sealed class Method : Java.Lang.Object
    {
        readonly MethodInfo metoda;
        internal Method(MethodInfo m) { metoda = m; }
        /// <summary>
        /// Accessible is stored but never read, and .NET reflection here reaches private members
        /// without it, unlike Java, which throws IllegalAccessException.
        /// </summary>
        public bool Accessible { get; set; }
        public Java.Lang.Object Invoke(Java.Lang.Object obj, params Java.Lang.Object[] args)
        {
            var pars = metoda.GetParameters();
            var values = (args ?? new Java.Lang.Object[0]).Select((a, i) =>
            {
                var v = Java.Lang.Object.Unbox(a);
                // Arguments of another type are converted with Convert.ChangeType, where Java only
                // widens primitives and otherwise throws IllegalArgumentException.
                return v != null && !pars[i].ParameterType.IsInstanceOfType(v) ? Convert.ChangeType(v, pars[i].ParameterType) : v;
            }).ToArray();
            try { return Java.Lang.Object.Box(metoda.Invoke(metoda.IsStatic ? null : obj, values)); }
            catch (TargetInvocationException e) { throw new InvocationTargetException(e.InnerException); }
        }
    }

    public sealed class Field : Java.Lang.Object
    {
        readonly MemberInfo pole;
        internal Field(MemberInfo m) { pole = m; }
        public bool Accessible { get; set; }
        public Java.Lang.Object Get(Java.Lang.Object obj) =>
            Java.Lang.Object.Box(pole is FieldInfo f ? f.GetValue(obj) : ((PropertyInfo)pole).GetValue(obj));
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = path; }
        public File(File parent, string child) { AbsolutePath = System.IO.Path.Combine(parent.AbsolutePath, child); }
        public string AbsolutePath { get; }
        public string Path => AbsolutePath;
        public bool Exists() => System.IO.File.Exists(AbsolutePath) || System.IO.Directory.Exists(AbsolutePath);
        public override string ToString() => AbsolutePath;
    }
}
