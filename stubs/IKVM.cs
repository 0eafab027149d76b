// Stand-in for IKVM's runtime: only the members that src/ calls, written over .NET's own classes.
namespace IKVM.Attributes
{
    // Records the checked exceptions that a Java method declares; nothing reads it here.
    [global::System.AttributeUsage(global::System.AttributeTargets.Method)]
    public sealed class ThrowsAttribute : global::System.Attribute
    {
        public ThrowsAttribute(string[] classes) { }
    }
}

namespace IKVM.Runtime
{
    public static class ByteCodeHelper
    {
        public enum MapFlags { NoRemapping, Unused }

        // A Java catch takes only Java exceptions: the exception as a T, or null where it is none.
        // The stand-in throws java.* exceptions itself, so nothing is remapped.
        public static T MapException<T>(global::System.Exception x, MapFlags mode) where T : global::System.Exception
        {
            return x as T;
        }
    }
}

namespace ikvm.runtime
{
    public static class Startup
    {
        // No Java thread runs beside the main one, so there is none to attach or to wait for.
        public static void enterMainThread() { }

        public static void exitMainThread() { }

        // Java's main gets the arguments from the given index on.
        public static string[] glob(string[] args, int index)
        {
            return args[index..];
        }
    }

    public static class Util
    {
        public static global::System.Exception mapException(global::System.Exception x)
        {
            return x;
        }
    }
}
