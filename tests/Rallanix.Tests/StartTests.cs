/*
 * After a logout, the app must show a navigation stack whose visible page is the Nicaragua login
 * entry page.
 */
using Rallanix.Views.Login;
using Xamarin.Forms;

namespace Rallanix.Tests;

[Collection(AppCollection.Name)]
public class StartTests(AppFixture app)
{
    [Fact]
    public async Task LauncherShowsTheCountrysLoginPage()
    {
        await app.LogoutAsync();
        Assert.IsType<NavigationPage>(await app.Main(() => app.Launcher.App.MainPage));
        Assert.IsType<Views.Login.Nicaragua.EntryPage>(await app.Shown());
    }
}
