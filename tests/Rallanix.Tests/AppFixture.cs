using System.Text.Json;
using AndroidHost;
using Backend;
using Rallanix.ViewModels;
using Xamarin.Forms;

namespace Rallanix.Tests;

[CollectionDefinition(Name)]
public class AppCollection : ICollectionFixture<AppFixture>
{
    public const string Name = "app";
}

/// <summary>
/// One backend replacement (in-process, on the configured loopback port) and one app started
/// through the device stand-in's launcher, shared by every test.
/// </summary>
public sealed class AppFixture : IAsyncLifetime
{
    public const string CustomerDocument = "0011505900001A";
    public const string CustomerPassword = "Cliente123";
    public const string SellerDocument = "0012003850002B";
    public const string SellerPassword = "Vendedor123";

    private Microsoft.AspNetCore.Builder.WebApplication backend;

    public Launcher Launcher { get; private set; }

    public async Task InitializeAsync()
    {
        Environment.SetEnvironmentVariable("RALLANIX_DATA_DIR",
            Path.Combine(Path.GetTempPath(), "rallanix-tests-" + Guid.NewGuid().ToString("N")));
        await StartBackendAsync();
        Launcher = await Launcher.StartAsync();
        // The pending-reviews reminder was closed before (the shell's view model clears that mark
        // once a process); the test of that modal opens it again.
        await Main(() => { _ = AppShellViewModel.Instance; Xamarin.Essentials.Preferences.Set("ModalClosed", true); });
    }

    public async Task DisposeAsync() => await StopBackendAsync();

    public async Task StartBackendAsync() => backend ??= await BackendServer.StartAsync();

    public async Task StopBackendAsync()
    {
        if (backend == null) return;
        await backend.StopAsync();
        await backend.DisposeAsync();
        backend = null;
    }

    /// <summary>
    /// Starts the program again as after its process was killed: what it held in memory (profile,
    /// menus, customer-area token) is gone, the kept settings and files stay.
    /// </summary>
    public async Task RestartAsync()
    {
        await Main(() =>
        {
            Model.Profile.CustomerProfile.Instance.CleanCustomer();
            Model.Session.DynamicMenu.Current.CleanMenuOptions();
            DynamicResources.TokenResource.Instance.ClearCustomerAreaToken();
        });
        Launcher = await Launcher.RestartAsync();
    }

    public Task<T> Main<T>(Func<T> action) => Launcher.RunOnMainThreadAsync(action);

    public Task Main(Func<Task> action) => Launcher.RunOnMainThreadAsync(action);

    public Task Main(Action action) => Launcher.RunOnMainThreadAsync(action);

    /// <summary>Waits (bounded) until the condition holds on the main thread.</summary>
    public async Task WaitFor(Func<bool> condition, string what, int seconds = 30)
    {
        Assert.True(await Launcher.WaitUntilAsync(condition, TimeSpan.FromSeconds(seconds)), "Timed out waiting for " + what);
    }

    /// <summary>A fresh customer copied from a seeded one of the same kind, with no movements.</summary>
    public static Customer NewCustomer(long seededId, string password)
    {
        lock (BackendServer.Store.Lock)
        {
            var st = BackendServer.Store;
            var c = JsonSerializer.Deserialize<Customer>(JsonSerializer.Serialize(st.CustomerById(seededId), Store.Json), Store.Json);
            c.Id = st.NewId();
            c.IdentityCard = c.UserName = "001" + c.Id.ToString("D10") + "Z";
            c.Card = "5059" + c.Id;
            c.Password = password;
            c.Surname = "Prueba" + c.Id;
            c.PointsCharged = c.PointsUsed = 0;
            c.ChargedCount = c.UsedCount = 0;
            st.Data.Customers.Add(c);
            return c;
        }
    }

    /// <summary>The element and all its logical descendants.</summary>
    public static IEnumerable<Element> Tree(Element e) => new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(Tree));

    /// <summary>The page's search box of that field.</summary>
    public static Views.Template.Entry.PickerSearchFormView Box(Page page, object field) =>
        Tree(page).OfType<Views.Template.Entry.PickerSearchFormView>().First(v => v.Field == field);

    /// <summary>The page on screen (a modal one when open).</summary>
    public Task<Page> Shown() => Launcher.GetShownPageAsync();

    public async Task<T> WaitForPage<T>(int seconds = 30) where T : Page
    {
        await WaitFor(() => Current() is T, typeof(T).Name, seconds);
        return (T)await Shown();
    }

    private Page Current()
    {
        var app = Launcher.App;
        var modal = app.MainPage?.Navigation.ModalStack.LastOrDefault();
        if (modal != null) return Unwrap(modal);
        return Unwrap(app.MainPage);
    }

    private static Page Unwrap(Page page) => page switch
    {
        Shell shell => shell.CurrentPage,
        NavigationPage navigation => navigation.CurrentPage,
        _ => page
    };

    /// <summary>Logs out through the side menu's command when a session is open.</summary>
    public async Task LogoutAsync()
    {
        if (await Main(() => Launcher.App.MainPage is Shell))
        {
            // As a user, only once the home page has loaded.
            await Launcher.WaitUntilAsync(() => Shell.Current?.CurrentPage is not Views.MainPage home || HomeLoaded(home), TimeSpan.FromSeconds(10));
            await Main(() => AppShellViewModel.Instance.CloseSession());
            // The pages of the closed shell are let go, as on a device; a home page that was
            // still loading ends first.
            await Task.Delay(700);
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        else // a page a test left on the login stack goes back, as the user's back button does
            await Main(() => Launcher.App.MainPage is NavigationPage n && n.StackDepth > 1 ? n.PopToRootAsync(false) : Task.CompletedTask);
        await WaitForPage<Views.Login.EntryPage>();
    }

    /// <summary>Logs in as a user would: the document on the login page, then the password.</summary>
    public async Task LoginAsync(string document, string password)
    {
        await LogoutAsync();
        var entry = await WaitForPage<Views.Login.EntryPage>();
        await Main(() =>
        {
            entry.ViewModel.Username.Value = document;
            entry.ViewModel.LoginCommand.Execute(null);
        });
        var passwordPage = await WaitForPage<Views.Login.PasswordPage>();
        await Main(() =>
        {
            passwordPage.ModelView.Password.Value = password;
            passwordPage.ModelView.LoginCommand.Execute(null);
        });
        await WaitFor(() => Launcher.App.MainPage is Shell && Shell.Current?.CurrentPage is Views.MainPage home && HomeLoaded(home), "the home page");
    }

    /// <summary>The home page has loaded once its greeting is set and its busy overlay is gone.</summary>
    private static bool HomeLoaded(Views.MainPage home) => home.ViewModel.Name != null && !home.ViewModel.Block;
}
