// Stand-in for the Xamarin.Forms.Platform.Android package: the window that shows the application's
// MainPage and its modal pages, sending Appearing/Disappearing as the native platform does when a
// page comes on or leaves the screen.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public sealed class HeadlessWindow : INavigation
    {
        private readonly List<Page> modals = new List<Page>();
        private static readonly PropertyInfo IsPlatformEnabledProperty =
            typeof(VisualElement).GetProperty("IsPlatformEnabled", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        private readonly List<Shell> shells = new List<Shell>();
        private readonly List<NavigationPage> navigationPages = new List<NavigationPage>();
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
            application.DescendantAdded += (sender, e) =>
            {
                EnablePlatform(e.Element as Page);
                window.Track(e.Element as NavigationPage);
                Track(e.Element as ScrollView);
            };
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
            EnablePlatform(page);
            Track(page as NavigationPage);
            if (page is Shell shell && !shells.Contains(shell))
            {
                shells.Add(shell);
                shell.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(Shell.CurrentItem) || e.PropertyName == nameof(Shell.CurrentState))
                    {
                        CreateShownContent(shell);
                    }
                };
                shell.Navigated += (sender, e) => CreateShownContent(shell);
            }
            page?.SendAppearing();
            if (page is Shell shown)
            {
                CreateShownContent(shown);
            }
        }

        /// <summary>
        /// A native NavigationPage shows the page pushed or uncovered on it; only one on screen
        /// gets Appearing/Disappearing.
        /// </summary>
        private void Track(NavigationPage navigationPage)
        {
            if (navigationPage == null || navigationPages.Contains(navigationPage))
            {
                return;
            }
            navigationPages.Add(navigationPage);
            navigationPage.Pushed += (sender, e) =>
            {
                if (!IsOnScreen(navigationPage))
                {
                    return;
                }
                var stack = navigationPage.Navigation.NavigationStack;
                if (stack.Count > 1)
                {
                    stack[stack.Count - 2].SendDisappearing();
                }
                e.Page.SendAppearing();
            };
            navigationPage.Popped += (sender, e) =>
            {
                if (IsOnScreen(navigationPage))
                {
                    e.Page.SendDisappearing();
                    navigationPage.CurrentPage?.SendAppearing();
                }
            };
            navigationPage.PoppedToRoot += (sender, e) =>
            {
                var popped = (e as PoppedToRootEventArgs)?.PoppedPages?.LastOrDefault();
                if (IsOnScreen(navigationPage) && popped != null)
                {
                    popped.SendDisappearing();
                    navigationPage.CurrentPage?.SendAppearing();
                }
            };
        }

        /// <summary>A native ScrollView moves to the requested place and reports it; ScrollToAsync then completes.</summary>
        private static void Track(ScrollView scrollView)
        {
            if (scrollView == null)
            {
                return;
            }
            var controller = (IScrollViewController)scrollView;
            controller.ScrollToRequested -= OnScrollToRequested;
            controller.ScrollToRequested += OnScrollToRequested;
        }

        private static void OnScrollToRequested(object sender, ScrollToRequestedEventArgs e)
        {
            var controller = (IScrollViewController)sender;
            var target = e.Mode == ScrollToMode.Element
                ? controller.GetScrollPositionForElement((VisualElement)e.Element, e.Position)
                : new Point(e.ScrollX, e.ScrollY);
            // Only negative targets are clamped, to 0. The position is not limited by the content
            // size as a native scroll view limits it, and the animation flag is ignored.
            controller.SetScrolledPosition(Math.Max(0, target.X), Math.Max(0, target.Y));
            controller.SendScrollFinished();
        }

        private bool IsOnScreen(Page page)
        {
            return page == TopPage;
        }

        /// <summary>
        /// A native Shell builds the page of the ShellContent it shows; Shell then sends it Appearing.
        /// </summary>
        private static void CreateShownContent(Shell shell)
        {
            var content = shell.CurrentItem?.CurrentItem?.CurrentItem;
            if (content != null)
            {
                ((IShellContentController)content).GetOrCreateContent();
            }
        }

        /// <summary>A page with a native view: what it queued for the platform (alerts) goes out now.</summary>
        private static void EnablePlatform(Page page)
        {
            if (page == null)
            {
                return;
            }
            if (!page.IsPlatformEnabled)
            {
                // The flag is set by reflection because its setter is not public. On a device, the
                // renderer created for the page turns it on.
                IsPlatformEnabledProperty.SetValue(page, true);
            }
            foreach (var child in ((IElementController)page).LogicalChildren.OfType<Page>())
            {
                EnablePlatform(child);
            }
        }

        public IReadOnlyList<Page> ModalStack => modals.ToList();

        public IReadOnlyList<Page> NavigationStack => new Page[0];

        public Task PushModalAsync(Page page)
        {
            return PushModalAsync(page, true);
        }

        /// <summary>
        /// The animated flag is ignored and the returned task is already complete, so there is no
        /// transition as there is on a device.
        /// </summary>
        public Task PushModalAsync(Page page, bool animated)
        {
            var below = TopPage;
            modals.Add(page);
            EnablePlatform(page);
            if (!(Application.MainPage is Shell))
            {
                below?.SendDisappearing();
                page.SendAppearing();
            }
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
            if (!(Application.MainPage is Shell))
            {
                page.SendDisappearing();
                TopPage?.SendAppearing();
            }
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
