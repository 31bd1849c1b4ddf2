// Stand-in for the engine's Android Java bridge (no Android runtime here): every call prints with
// its arguments, and a static field reads as its class and name, so an intent can be read.
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Engine.Print("AndroidJavaObject: new " + className + Args(args));
        }

        protected AndroidJavaObject(string className, bool quiet) { this.className = className; }

        protected static string Args(object[] args) { return "(" + string.Join(", ", args.Select(a => a is string s ? "\"" + s + "\"" : a)) + ")"; }

        public void Call(string method, params object[] args) { Engine.Print("AndroidJava: " + className + "." + method + Args(args)); }

        public T Call<T>(string method, params object[] args)
        {
            Call(method, args);
            return Result<T>(className + "." + method);
        }

        public T CallStatic<T>(string method, params object[] args)
        {
            Engine.Print("AndroidJava: static " + className + "." + method + Args(args));
            return Result<T>(className + "." + method);
        }

        public T GetStatic<T>(string field) { return Result<T>(className + "." + field); }

        static T Result<T>(string name)
        {
            if (typeof(T) == typeof(string)) return (T)(object)name;
            return (T)(object)new AndroidJavaObject(name, true);
        }

        public override string ToString() { return className; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, true) { }
    }
}
