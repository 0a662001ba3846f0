/*
 * Starts Google's SMS Retriever for a view model waiting on a verification code. StartSMSRetriever
 * stores the view model in the static ViewModel field, which SMSRetriever later uses as its
 * MessagingCenter sender, then asks Play services to listen for the next matching SMS.
 */
using Rallanix.ViewModels;
using Android.Content;
using Android.Gms.Tasks;
using Firebase.Analytics;
using Xamarin.Forms;
using Android.Runtime;
using Android.OS;
using Android.Gms.Common.Apis;
using Rallanix.Service;
using Rallanix.Droid.Application;
using Android.Gms.Auth.Api.Phone;


namespace Rallanix.Droid.Service
{
    public class PhoneService : IPhoneService
    {
        /// <summary>
        /// Static so the broadcast receiver, which Android creates on its own, can reach it; each
        /// call replaces the previous view model.
        /// </summary>
        public static BaseViewModel ViewModel;
        public PhoneService()
        {

        }
        public void StartSMSRetriever(BaseViewModel viewModel)
        {
            ViewModel = viewModel;
            var task = SmsRetriever.GetClient(AnalyticsSingleton.GetInstance.Activity.ApplicationContext).StartSmsRetriever();
            task.AddOnSuccessListener(new SuccessListener());
            task.AddOnFailureListener(new FailureListener());
        }
        internal class SuccessListener : Java.Lang.Object, Android.Gms.Tasks.IOnSuccessListener
        {
            public void OnSuccess(Java.Lang.Object result)
            {

            }
        }
        internal class FailureListener : Java.Lang.Object, Android.Gms.Tasks.IOnFailureListener
        {
            public void OnFailure(Java.Lang.Exception e)
            {

            }
        }
    }
}
