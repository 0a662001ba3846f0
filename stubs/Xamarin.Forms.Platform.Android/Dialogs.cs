// Stand-in for the Xamarin.Forms.Platform.Android package: the platform side of Page.DisplayAlert,
// DisplayActionSheet and DisplayPromptAsync. Each dialog shown is kept in Dialogs.Shown and answered
// on the main thread: with the next queued answer, else accept / the first button / the initial value.
using System.Collections.Generic;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class ShownDialog
    {
        public string Kind { get; internal set; }
        public Page Page { get; internal set; }
        public string Title { get; internal set; }
        public string Message { get; internal set; }
        public string Accept { get; internal set; }
        public string Cancel { get; internal set; }
        public string Destruction { get; internal set; }
        public IList<string> Buttons { get; internal set; }
        /// <summary>The button or text chosen ("accept"/"cancel" text for an alert).</summary>
        public string Answer { get; internal set; }
    }

    public static class Dialogs
    {
        private static readonly object gate = new object();
        private static readonly object subscriber = new object();
        private static readonly List<ShownDialog> shown = new List<ShownDialog>();
        private static readonly Queue<bool> alertAnswers = new Queue<bool>();
        private static readonly Queue<string> sheetAnswers = new Queue<string>();
        private static readonly Queue<string> promptAnswers = new Queue<string>();
        private static bool installed;

        public static IReadOnlyList<ShownDialog> Shown
        {
            get { lock (gate) { return shown.ToArray(); } }
        }

        public static void Clear()
        {
            lock (gate)
            {
                shown.Clear();
                alertAnswers.Clear();
                sheetAnswers.Clear();
                promptAnswers.Clear();
            }
        }

        /// <summary>The next alert is answered with accept (true) or cancel (false).</summary>
        public static void QueueAlertAnswer(bool accept)
        {
            lock (gate) { alertAnswers.Enqueue(accept); }
        }

        /// <summary>The next action sheet is answered with this button (or cancel/destruction text).</summary>
        public static void QueueActionSheetAnswer(string button)
        {
            lock (gate) { sheetAnswers.Enqueue(button); }
        }

        /// <summary>The next prompt is answered with this text (null = cancelled).</summary>
        public static void QueuePromptAnswer(string text)
        {
            lock (gate) { promptAnswers.Enqueue(text); }
        }

        internal static void Install()
        {
            if (installed)
            {
                return;
            }
            installed = true;
            MessagingCenter.Subscribe<Page, AlertArguments>(subscriber, Page.AlertSignalName, OnAlert);
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(subscriber, Page.ActionSheetSignalName, OnActionSheet);
            MessagingCenter.Subscribe<Page, PromptArguments>(subscriber, Page.PromptSignalName, OnPrompt);
        }

        private static void OnAlert(Page page, AlertArguments args)
        {
            bool accept;
            lock (gate)
            {
                // With no queued answer, an alert that has an accept button is accepted at once.
                // Xamarin.Forms on Android instead shows a native dialog and waits for the user's
                // tap.
                accept = alertAnswers.Count > 0 ? alertAnswers.Dequeue() : args.Accept != null;
                shown.Add(new ShownDialog
                {
                    Kind = "Alert", Page = page, Title = args.Title, Message = args.Message,
                    Accept = args.Accept, Cancel = args.Cancel, Answer = accept ? args.Accept : args.Cancel
                });
            }
            new Handler(Looper.MainLooper).Post(() => args.SetResult(accept));
        }

        private static void OnActionSheet(Page page, ActionSheetArguments args)
        {
            string choice;
            var buttons = new List<string>(args.Buttons ?? new string[0]);
            lock (gate)
            {
                // With no queued answer, the choice is the first button, else the destruction
                // text, else the cancel text. The Android platform shows the sheet and waits for
                // the user to pick.
                choice = sheetAnswers.Count > 0 ? sheetAnswers.Dequeue()
                    : buttons.Count > 0 ? buttons[0] : args.Destruction ?? args.Cancel;
                shown.Add(new ShownDialog
                {
                    Kind = "ActionSheet", Page = page, Title = args.Title, Cancel = args.Cancel,
                    Destruction = args.Destruction, Buttons = buttons, Answer = choice
                });
            }
            new Handler(Looper.MainLooper).Post(() => args.SetResult(choice));
        }

        private static void OnPrompt(Page page, PromptArguments args)
        {
            string text;
            lock (gate)
            {
                // With no queued answer, the prompt is answered with its initial value, or with an
                // empty string, without any input dialog being shown.
                text = promptAnswers.Count > 0 ? promptAnswers.Dequeue() : args.InitialValue ?? string.Empty;
                shown.Add(new ShownDialog
                {
                    Kind = "Prompt", Page = page, Title = args.Title, Message = args.Message,
                    Accept = args.Accept, Cancel = args.Cancel, Answer = text
                });
            }
            new Handler(Looper.MainLooper).Post(() => args.SetResult(text));
        }
    }
}
