// Stand-in for the Android.Runtime and Android.Telephony parts of the Mono.Android package: the
// resource id hook the generated Resource class calls, and the telephony namespace the head imports.
namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>Resource ids are the constants compiled into Resource; nothing to renumber here.</summary>
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android.Telephony
{
    /// <summary>Only the namespace is imported by the head (SMS codes come through the Play Services retriever).</summary>
    public sealed class SmsMessage : Java.Lang.Object
    {
        private SmsMessage()
        {
        }
    }
}
