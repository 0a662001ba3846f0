// Stand-in for the Xamarin.GooglePlayServices packages (Auth.Api.Phone, Tasks, Common.Apis): the
// SMS retriever client and its task with success/failure listeners. A started retriever waits five
// minutes for one message; SmsRetriever.DeliverSms hands a message to it, which broadcasts the
// SMS_RETRIEVED intent to the receiver the app declared, as Play Services does on a device.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.Gms.Tasks;
using Android.OS;

namespace Android.Gms.Common.Apis
{
    public static class CommonStatusCodes
    {
        public const int Success = 0;
        public const int Timeout = 15;
    }

    public class Statuses : Java.Lang.Object, IParcelable
    {
        public Statuses(int statusCode)
        {
            StatusCode = statusCode;
        }

        public int StatusCode { get; }

        public bool IsSuccess => StatusCode == CommonStatusCodes.Success;
    }
}

namespace Android.Gms.Tasks
{
    public interface IOnSuccessListener
    {
        void OnSuccess(Java.Lang.Object result);
    }

    public interface IOnFailureListener
    {
        void OnFailure(Java.Lang.Exception e);
    }

    public abstract class Task : Java.Lang.Object
    {
        public abstract Task AddOnSuccessListener(IOnSuccessListener listener);

        public abstract Task AddOnFailureListener(IOnFailureListener listener);
    }

    /// <summary>A task that is already complete (successfully or with an exception) when handed out.</summary>
    internal sealed class CompletedTask : Task
    {
        private readonly Java.Lang.Object result;
        private readonly Java.Lang.Exception exception;

        public CompletedTask(Java.Lang.Object result, Java.Lang.Exception exception)
        {
            this.result = result;
            this.exception = exception;
        }

        public override Task AddOnSuccessListener(IOnSuccessListener listener)
        {
            if (exception == null)
            {
                new Handler(Looper.MainLooper).Post(() => listener.OnSuccess(result));
            }
            return this;
        }

        public override Task AddOnFailureListener(IOnFailureListener listener)
        {
            if (exception != null)
            {
                new Handler(Looper.MainLooper).Post(() => listener.OnFailure(exception));
            }
            return this;
        }
    }
}

namespace Android.Gms.Auth.Api.Phone
{
    public static class SmsRetriever
    {
        public const string SmsRetrievedAction = "com.google.android.gms.auth.api.phone.SMS_RETRIEVED";
        public const string ExtraStatus = "com.google.android.gms.auth.api.phone.EXTRA_STATUS";
        public const string ExtraSmsMessage = "com.google.android.gms.auth.api.phone.EXTRA_SMS_MESSAGE";

        internal static readonly TimeSpan Wait = TimeSpan.FromMinutes(5);
        private static readonly object gate = new object();
        private static readonly List<(Context Context, DateTime Until)> waiting = new List<(Context, DateTime)>();

        public static SmsRetrieverClient GetClient(Context context)
        {
            return new SmsRetrieverClient(context);
        }

        internal static void Listen(Context context)
        {
            lock (gate)
            {
                waiting.Add((context, DateTime.UtcNow + Wait));
            }
        }

        /// <summary>
        /// An SMS arrives on the device. Each retriever started within the last five minutes takes
        /// it once and broadcasts SMS_RETRIEVED with the message; returns false when none waits.
        /// </summary>
        public static bool DeliverSms(string message)
        {
            List<Context> targets = new List<Context>();
            lock (gate)
            {
                foreach (var entry in waiting)
                {
                    if (entry.Until >= DateTime.UtcNow)
                    {
                        targets.Add(entry.Context);
                    }
                }
                waiting.Clear();
            }
            foreach (var context in targets)
            {
                var extras = new Bundle();
                extras.PutParcelable(ExtraStatus, new Statuses(CommonStatusCodes.Success));
                extras.PutString(ExtraSmsMessage, message);
                context.SendBroadcast(new Intent(SmsRetrievedAction).PutExtras(extras));
            }
            return targets.Count > 0;
        }
    }

    public class SmsRetrieverClient : Java.Lang.Object
    {
        private readonly Context context;

        internal SmsRetrieverClient(Context context)
        {
            this.context = context;
        }

        public Task StartSmsRetriever()
        {
            if (context == null)
            {
                return new CompletedTask(null, new Java.Lang.Exception("No context."));
            }
            SmsRetriever.Listen(context);
            return new CompletedTask(null, null);
        }
    }
}
