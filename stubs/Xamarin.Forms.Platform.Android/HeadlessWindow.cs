// Stand-in for the Xamarin.Forms.Platform.Android package: the window that shows the application's
// MainPage and its modal pages, sending Appearing/Disappearing as the native platform does when a
// page comes on or leaves the screen.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class HeadlessWindow : INavigation
    {
        private readonly List<Page> modals = new List<Page>();
        private Page shownMain;

        private HeadlessWindow(Application application)
        {
            Application = application;
        }

        /// <summary>The window of the application loaded last.</summary>
        public static HeadlessWindow Current { get; private set; }

        public Application Application { get; }

        /// <summary>True once the application's OnStart ran and its MainPage is shown.</summary>
        public bool Started { get; internal set; }

        /// <summary>The page on top: the last modal page, else the MainPage.</summary>
        public Page TopPage => modals.Count > 0 ? modals[modals.Count - 1] : Application.MainPage;

        internal static HeadlessWindow Attach(Application application)
        {
            var window = new HeadlessWindow(application);
            application.NavigationProxy.Inner = window;
            application.PropertyChanged += window.OnApplicationPropertyChanged;
            Current = window;
            return window;
        }

        private void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage) && Started)
            {
                ShowMainPage();
            }
        }

        internal void ShowMainPage()
        {
            var page = Application.MainPage;
            if (page == shownMain)
            {
                return;
            }
            // A new root page replaces the whole screen, modal pages included.
            foreach (var modal in modals.AsEnumerable().Reverse())
            {
                modal.SendDisappearing();
            }
            modals.Clear();
            shownMain?.SendDisappearing();
            shownMain = page;
            page?.SendAppearing();
        }

        public IReadOnlyList<Page> ModalStack => modals.ToList();

        public IReadOnlyList<Page> NavigationStack => new Page[0];

        public Task PushModalAsync(Page page)
        {
            return PushModalAsync(page, true);
        }

        public Task PushModalAsync(Page page, bool animated)
        {
            var below = TopPage;
            page.Parent = Application;
            modals.Add(page);
            below?.SendDisappearing();
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync()
        {
            return PopModalAsync(true);
        }

        public Task<Page> PopModalAsync(bool animated)
        {
            if (modals.Count == 0)
            {
                throw new InvalidOperationException("No modal page to pop.");
            }
            var page = modals[modals.Count - 1];
            modals.RemoveAt(modals.Count - 1);
            page.SendDisappearing();
            TopPage?.SendAppearing();
            page.Parent = null;
            return Task.FromResult(page);
        }

        public void InsertPageBefore(Page page, Page before)
        {
            throw new InvalidOperationException("InsertPageBefore is not supported globally on Android, please use a NavigationPage.");
        }

        public Task<Page> PopAsync()
        {
            return PopAsync(true);
        }

        public Task<Page> PopAsync(bool animated)
        {
            throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");
        }

        public Task PopToRootAsync()
        {
            return PopToRootAsync(true);
        }

        public Task PopToRootAsync(bool animated)
        {
            throw new InvalidOperationException("PopToRootAsync is not supported globally on Android, please use a NavigationPage.");
        }

        public Task PushAsync(Page page)
        {
            return PushAsync(page, true);
        }

        public Task PushAsync(Page page, bool animated)
        {
            throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
        }

        public void RemovePage(Page page)
        {
            throw new InvalidOperationException("RemovePage is not supported globally on Android, please use a NavigationPage.");
        }
    }
}
