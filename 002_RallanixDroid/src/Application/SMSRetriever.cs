/*
 * Receives the broadcast Google Play services sends when the SMS Retriever finds a matching
 * message. It takes the first run of digits from the text and passes it through MessagingCenter,
 * with the view model stored by PhoneService as sender, so PhoneService.StartSMSRetriever must
 * have run first.
 */
using System;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Gms.Common.Apis;
using Android.OS;
using Android.Telephony;
using Rallanix.Droid.Service;
using Xamarin.Forms;

namespace Rallanix.Droid.Application
{
    [BroadcastReceiver(Enabled = true), IntentFilter(new[] { "com.google.android.gms.auth.api.phone.SMS_RETRIEVED" })]
    public class SMSRetriever : BroadcastReceiver
    {
        public SMSRetriever()
        {
           
        }

        public override void OnReceive(Context context, Intent intent)
        {
            var action = intent.Action;
            // Other actions are ignored, since only the SMS Retriever result carries the status
            // and message extras read below.
            if (action != "com.google.android.gms.auth.api.phone.SMS_RETRIEVED")
            {
                return;
            }

            var extras = intent.Extras;
            if (extras == null)
            {
                return;
            }
            var status = (Statuses)extras.Get("com.google.android.gms.auth.api.phone.EXTRA_STATUS");

            switch (status.StatusCode)
            {
                case (CommonStatusCodes.Success):
                    {

                        var message = (string)extras.Get("com.google.android.gms.auth.api.phone.EXTRA_SMS_MESSAGE");
                        // Sends the code found in the message, with PhoneService.ViewModel as sender, so
                        // subscribers must match that sender and "ReceiveMessage".
                        MessagingCenter.Send(PhoneService.ViewModel, "ReceiveMessage", GetCode(message));
                        break;
                    }

                default:
                    break;
            }
        }
        string GetCode(string message)
        {
            // Only the first digit run is kept: "Your code is 482913, valid 5 min" yields
            // "482913", and text without digits yields an empty string.
            var code = Regex.Match(message, @"\d+").Value;
            return code;
        }

    }
}
