// Stand-in for the Acr.UserDialogs package: UserDialogs.Instance with the loading overlay the app
// shows and hides. Nothing is drawn; the state (IsLoading, LoadingTitle, LoadingMaskType and the
// show/hide counts) is kept on the instance (a UserDialogsImplementation) for the device stand-in
// and tests to read. Works with or without Init.
using System;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        None,
        Clear,
        Black,
        Gradient
    }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);

        void HideLoading();
    }

    public static class UserDialogs
    {
        static readonly Lazy<IUserDialogs> instance = new Lazy<IUserDialogs>(() => new UserDialogsImplementation());

        /// <summary>The activity (or other host object) given by the Android head, if any.</summary>
        public static object Host { get; private set; }

        public static void Init(object activity) => Host = activity;

        public static IUserDialogs Instance => instance.Value;
    }

    public class UserDialogsImplementation : IUserDialogs
    {
        readonly object gate = new object();

        public bool IsLoading { get; private set; }

        public string LoadingTitle { get; private set; }

        public MaskType? LoadingMaskType { get; private set; }

        public int ShowLoadingCount { get; private set; }

        public int HideLoadingCount { get; private set; }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            lock (gate)
            {
                IsLoading = true;
                LoadingTitle = title;
                LoadingMaskType = maskType;
                ShowLoadingCount++;
            }
        }

        /// <summary>Idempotent: hiding with nothing shown is allowed.</summary>
        public void HideLoading()
        {
            lock (gate)
            {
                IsLoading = false;
                HideLoadingCount++;
            }
        }
    }
}
