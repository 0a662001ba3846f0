// Stand-in for the Java.Lang part of the Mono.Android package: the base object that listeners and
// bundle values derive from, its string conversion, and the Java exception type.
namespace Java.Lang
{
    public class Object : System.IDisposable
    {
        public static explicit operator string(Object value)
        {
            return value?.ToString();
        }

        public static implicit operator Object(string value)
        {
            return value == null ? null : new String(value);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>A Java string held by a bundle.</summary>
    public sealed class String : Object
    {
        private readonly string value;

        public String(string value)
        {
            this.value = value;
        }

        public override string ToString()
        {
            return value;
        }
    }

    public class Exception : System.Exception
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }
    }
}
