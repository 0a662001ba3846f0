/*
 * Tests the session-level flows: logging in as a customer or a seller, the home page and side menu
 * built from CMS menus, the login validation branches, keeping or dropping the session across
 * restarts, renewing an expired session, and the terms and pending-reviews modals. Expected
 * buttons and menu titles come from CmsMenu, which reads the menu data the backend serves, so the
 * tests follow the store rather than fixed lists. Home waits for the home page to fill and
 * collects what is on screen in a single main-thread pass. The tests share one AppFixture, so each
 * one logs in or out first to reach its own starting state.
 */
using Backend;
using Rallanix.Model.Profile;
using Rallanix.Model.Session;
using Rallanix.Session;
using Rallanix.ViewModels;
using Rallanix.Views.Login;
using Xamarin.Forms;

namespace Rallanix.Tests;

/// <summary>Log in, home, side menu, log out, the session kept across starts.</summary>
[Collection(AppCollection.Name)]
public class SessionTests(AppFixture app)
{
    /// <summary>
    /// Exactly one CMS menu must match the category and type (Single throws otherwise); its items'
    /// MenuSection values are returned in menu order, and the tests use category 1 for the customer
    /// and 2 for the seller.
    /// </summary>
    private static string[] CmsMenu(string category, string type) => BackendServer.Store.Data.Menus
        .Single(m => (string)m["category"] == category && (string)m["type"] == type)["items"].AsArray()
        .Select(i => (string)i["MenuSection"]).ToArray();

    /// <summary>The home (greeting, banners, buttons) and the side menu, as on screen.</summary>
    private async Task<(string greeting, int banners, string[] buttons, string[] menu, string version)> Home(string firstName)
    {
        var home = await app.WaitForPage<Views.MainPage>();
        // The home fills in asynchronously after it appears, so the wait runs until the greeting
        // has the first name and at least one option button exists.
        await app.WaitFor(() => home.ViewModel.Name.Contains(firstName) && home.FindByName<StackLayout>("options").Children.Count > 0, "the home loaded");
        return await app.Main(() =>
        {
            var shell = (AppShell)app.Launcher.App.MainPage;
            // Flattening the generated flyout groups gives every side-menu row in display order,
            // including the logout item at the end.
            var menu = ((IShellController)shell).GenerateFlyoutGrouping().SelectMany(g => g)
                .Select(e => ((BaseShellItem)e).Title).ToArray();
            return (home.ViewModel.Name, home.ViewModel.Banners.Count,
                home.FindByName<StackLayout>("options").Children.OfType<Button>().Select(b => b.Text).ToArray(), menu, shell.ViewModel.Version);
        });
    }

    [Fact]
    public async Task CustomerLogsInAndSeesHomeAndSideMenu()
    {
        await app.LoginAsync(AppFixture.CustomerDocument, AppFixture.CustomerPassword);
        var (greeting, banners, buttons, menu, version) = await Home("María");
        Assert.Contains("María", greeting);
        Assert.Equal(2, banners);
        Assert.Equal(CmsMenu("1", "home"), buttons);
        // The side menu is the CMS lateral sections followed by the logout row titled Close
        // session.
        Assert.Equal(CmsMenu("1", "lateral").Append("Close session"), menu);
        Assert.StartsWith("Versión: ", version);
        Assert.Equal(4600, await app.Main(() => CustomerProfile.Instance.Points));

        // A tap on the side menu's "Mi cuenta" (CMS my_account) opens //home/MyAccountPage.
        await app.Main(() =>
        {
            // The row is found by its title; its MenuItem is read by reflection and activated, as
            // a tap on the row does.
            var shown = ((IShellController)Shell.Current).GenerateFlyoutGrouping().SelectMany(g => g)
                .First(e => e is BaseShellItem { Title: "Mi cuenta" }); // the flyout row of a MenuItem
            ((IMenuItemController)shown.GetType().GetProperty("MenuItem").GetValue(shown)).Activate();
        });
        await app.WaitForPage<Views.MyAccountPage>();
    }

    [Fact]
    public async Task SellerLogsInAndSeesTheSellerMenus()
    {
        await app.LoginAsync(AppFixture.SellerDocument, AppFixture.SellerPassword);
        var (greeting, _, buttons, menu, _) = await Home("Carlos");
        Assert.Contains("Carlos", greeting);
        Assert.Equal(CmsMenu("2", "home"), buttons);
        Assert.Equal(CmsMenu("2", "lateral").Append("Close session"), menu);

        // A tap on the first home button (CMS my_account_seller) opens the seller's account.
        var home = (Views.MainPage)await app.Shown();
        // The first home button runs its own command with its own parameter, exactly as a tap
        // would.
        await app.Main(() => { var b = home.FindByName<StackLayout>("options").Children.OfType<Button>().First(); b.Command.Execute(b.CommandParameter); });
        await app.WaitForPage<Views.MyAccountSellerPage>();
    }

    [Fact]
    public async Task LoginBranches_RequiredFields_UnknownDocument_WrongPassword()
    {
        // Logging out first guarantees the entry page, whatever state the previous test left
        // behind.
        await app.LogoutAsync();
        var entry = await app.WaitForPage<EntryPage>();
        // An empty document must be flagged as required, with no navigation.
        await app.Main(() => { entry.ViewModel.Username.Value = ""; entry.ViewModel.LoginCommand.Execute(null); });
        Assert.Equal((true, "Field required"), await app.Main(() => (entry.ViewModel.Username.ShowRequired, entry.ViewModel.Username.Message)));

        // An unknown document leads to registration, carrying the typed document along.
        await app.Main(() => { entry.ViewModel.Username.Value = "0019999990009Z"; entry.ViewModel.LoginCommand.Execute(null); });
        var registration = await app.WaitForPage<RegistrationPage>();
        Assert.Equal("0019999990009Z", await app.Main(() => registration.ViewModel.Document));
        await app.Main(() => registration.Navigation.PopAsync());

        entry = await app.WaitForPage<EntryPage>();
        await app.Main(() => { entry.ViewModel.Username.Value = AppFixture.CustomerDocument; entry.ViewModel.LoginCommand.Execute(null); });
        var password = await app.WaitForPage<PasswordPage>();
        // An empty password is flagged as required in the same way as the document.
        await app.Main(() => { password.ModelView.Password.Value = ""; password.ModelView.LoginCommand.Execute(null); });
        Assert.Equal((true, "Field required"), await app.Main(() => (password.ModelView.Password.ShowRequired, password.ModelView.Password.Message)));
        await app.Main(() => { password.ModelView.Password.Value = "Wrong12345"; password.ModelView.LoginCommand.Execute(null); });
        // A wrong password shows the message stored at index 1 of Soap.Codes, stays on the
        // password page and opens no session.
        await app.WaitFor(() => password.ModelView.ToastModal.Text == Soap.Codes[1], "the wrong-password message");
        Assert.IsType<Views.Login.Nicaragua.PasswordPage>(await app.Shown());
        Assert.False(Principal.Session);
        await app.Main(() => password.Navigation.PopAsync());
    }

    [Fact]
    public async Task SessionIsKeptWhenTheProgramStartsAgain()
    {
        await app.LoginAsync(AppFixture.CustomerDocument, AppFixture.CustomerPassword);
        // After a restart the kept session goes straight to AppShell, not to the login navigation
        // page, with the same home, menus and points.
        await app.RestartAsync();
        Assert.IsType<AppShell>(await app.Main(() => app.Launcher.App.MainPage));
        var (greeting, _, buttons, menu, _) = await Home("María");
        Assert.Contains("María", greeting);
        Assert.Equal(CmsMenu("1", "home"), buttons);
        Assert.Equal(CmsMenu("1", "lateral").Append("Close session"), menu);
        Assert.Equal(4600, await app.Main(() => CustomerProfile.Instance.Points));
    }

    [Fact]
    public async Task ExpiredSessionIsRenewedWithTheKeptCredentials()
    {
        await app.LoginAsync(AppFixture.SellerDocument, AppFixture.SellerPassword);
        var home = await app.WaitForPage<Views.MainPage>();
        lock (BackendServer.Store.Lock) // the server drops the customer-area sessions (expiry)
            foreach (var id in BackendServer.Store.Sessions.Where(s => s.Value.Service == "CA").Select(s => s.Key).ToList())
                BackendServer.Store.Sessions.Remove(id);
        // Retry must open a new CA session from the kept credentials; the new session for customer
        // id 1002 proves the renewal.
        await app.Main(() => home.ViewModel.Retry());
        Assert.Contains("Carlos", await app.Main(() => home.ViewModel.Name));
        lock (BackendServer.Store.Lock)
            Assert.Contains(BackendServer.Store.Sessions.Values, s => s.Service == "CA" && s.CustomerId == 1002);
    }

    [Fact]
    public async Task LogoutEmptiesTheHoldersAndShowsLoginAlsoOnTheNextStart()
    {
        await app.LoginAsync(AppFixture.CustomerDocument, AppFixture.CustomerPassword);
        // The logout item is activated as a tap would, then the session flag, profile and menu
        // holders must all be empty.
        await app.Main(() => ((IMenuItemController)app.Launcher.App.MainPage.FindByName<MenuItem>("logoutItem")).Activate());
        await app.WaitForPage<Views.Login.Nicaragua.EntryPage>();
        Assert.False(Principal.Session);
        Assert.Null(await app.Main(() => CustomerProfile.Instance.Username));
        Assert.Null(await app.Main(() => DynamicMenu.Current.MenuJSON));
        // After a restart the login NavigationPage with the entry page is shown, so nothing of the
        // session survived.
        await app.RestartAsync();
        Assert.IsType<NavigationPage>(await app.Main(() => app.Launcher.App.MainPage));
        Assert.IsType<Views.Login.Nicaragua.EntryPage>(await app.Shown());
    }

    [Fact]
    public async Task TermsModalOpensUntilTheCustomerAcceptsThem()
    {
        var c = AppFixture.NewCustomer(1003, "Terminos123"); // has not accepted the terms (no field 20)
        lock (BackendServer.Store.Lock)
            c.AreaStatus = 1; // activated
        await app.LoginAsync(c.IdentityCard, c.Password);
        var modal = await app.WaitForPage<Views.TyCModalPage>();
        // The terms text is shown as HTML in the modal's WebView.
        Assert.Contains("acepta las reglas", await app.Main(() => ((HtmlWebViewSource)modal.FindByName<WebView>("browser").Source).Html));
        await app.Main(() => modal.ViewModel.AcceptCommand.Execute(null));
        await app.WaitFor(() => app.Launcher.App.MainPage.Navigation.ModalStack.Count == 0, "the modal closed");
        // Accepting the terms writes 1 into the customer's dynamic field 20 in the store.
        lock (BackendServer.Store.Lock)
            Assert.Equal("1", c.DynamicFields["20"]);

        // the home appears again: no modal now
        var home = await app.WaitForPage<Views.MainPage>();
        // Running Init again, as the home appearing again does, must not reopen the modal.
        await app.Main(() => home.ViewModel.Init());
        Assert.Empty(await app.Main(() => app.Launcher.App.MainPage.Navigation.ModalStack.ToList()));

        // a customer who accepted them lands on the home with no modal
        await app.LoginAsync(AppFixture.SellerDocument, AppFixture.SellerPassword);
        Assert.Empty(await app.Main(() => app.Launcher.App.MainPage.Navigation.ModalStack.ToList()));
    }

    [Fact]
    public async Task PendingReviewsModalOpensOnceAndLeadsToThePrizeStatus()
    {
        await app.LogoutAsync();
        await app.Main(() => Xamarin.Essentials.Preferences.Remove("ModalClosed")); // as a new start of the program does
        await app.LoginAsync(AppFixture.CustomerDocument, AppFixture.CustomerPassword); // a delivered prize not reviewed yet
        var modal = await app.WaitForPage<Views.ModalReviewsPage>();
        // The prize list loads after the modal opens, so the wait runs until the delivered prize
        // is listed.
        await app.WaitFor(() => modal.ViewModel.DeliveredPrizesList.Any(p => p.Name == "Taladro percutor"), "the prize to review");
        await app.Main(() => modal.ViewModel.SeeMoreCommand.Execute(null));
        await app.WaitForPage<Views.PrizeStatusPage>();

        await app.Main(() => Shell.Current.GoToAsync("//home"));
        var home = await app.WaitForPage<Views.MainPage>();
        // Running Init again must leave the home on top, because the reviews modal opens only
        // once.
        await app.Main(() => home.ViewModel.Init());
        Assert.IsType<Views.MainPage>(await app.Shown());
    }
}
