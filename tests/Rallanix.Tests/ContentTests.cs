/*
 * Runs the app against an in-process backend and checks the content screens: notifications with
 * their bell and badge, news, promotions, terms and privacy, and the contact form. Each test logs
 * in through the shared fixture and opens a section from the side menu. It drives the view models
 * on the UI thread through app.Main and then polls app state or backend records with app.WaitFor.
 * Data is seeded by writing straight into BackendServer.Store under its lock. Each test ends with
 * a short delay so the home page's pending load finishes inside its own session.
 */
using Backend;
using Com.OneSignal;
using Rallanix.Model.Notifications;
using Rallanix.ViewModels;
using Rallanix.Views;
using Xamarin.Forms;

namespace Rallanix.Tests;

/// <summary>Notifications and push, news, promotions, terms and privacy, contact form.</summary>
[Collection(AppCollection.Name)]
public class ContentTests(AppFixture app)
{
    /// <summary>
    /// Pushes created and counted here belong to this id, so the bell and badge checks only agree
    /// if it is the account that LoginAsync signs in.
    /// </summary>
    private const long CustomerId = 1001;

    /// <summary>Taps the side-menu entry of the section (the menu item runs the shell's GoToCommand).</summary>
    private async Task OpenMenu(string section)
    {
        // The home page's own load (MainPage.OnAppearing: 400 ms of delays, then a session check that
        // logs out when none) must end inside this session, or it closes the next test's session.
        await Task.Delay(600);
        // The command has to run on the UI thread; the section string selects the menu target.
        await app.Main(() => AppShellViewModel.Instance.GoToCommand.Execute(section));
    }

    private static Push NewPush(string subject)
    {
        // The backend serves requests on its own threads from this same store, so every read and
        // write of it here takes the store lock.
        lock (BackendServer.Store.Lock)
        {
            // The body is derived from the subject: "Aviso" gives "Aviso (cuerpo)". Store.Now
            // stamps the date, which the detail test later checks against the current year.
            var p = new Push { Id = BackendServer.Store.NewId(), CustomerId = CustomerId, Subject = subject, Body = subject + " (cuerpo)", Date = Store.Now() };
            BackendServer.Store.Data.Pushes.Add(p);
            return p;
        }
    }

    private static int Unread()
    {
        // Status 5 is the state the tests wait for once a push has been read, so anything else for
        // this customer counts as unread.
        lock (BackendServer.Store.Lock)
            return BackendServer.Store.Data.Pushes.Count(p => p.CustomerId == CustomerId && p.Status != 5);
    }

    [Fact]
    public async Task NotificationsListDetailAndPushes()
    {
        // Created before login so the home page's first count already includes at least one unread
        // push.
        NewPush("Aviso pendiente");
        await app.LoginAsync(AppFixture.CustomerDocument, AppFixture.CustomerPassword);
        // the bell shows the user's unread count as the home appears
        var bell = await app.Main(() => ((MainPage)Shell.Current.CurrentPage).FindByName<BaseLayout>("baseLayout").FindByName<Label>("notificationLabel"));
        // The badge's container must be visible and its text must equal the backend count; for
        // example, 3 unread pushes give "3".
        Assert.Equal((true, Unread().ToString()), await app.Main(() => (((VisualElement)bell.Parent).IsVisible, bell.Text)));

        // The six-hex-digit suffix keeps this push apart from same-subject pushes left by earlier
        // runs.
        var received = NewPush("Aviso recibido " + Guid.NewGuid().ToString("N")[..6]);
        // A delivered, not opened notification with an empty payload; the list is expected to
        // refresh from the backend on its own.
        Assert.True(OneSignal.DeliverNotification(false, new Dictionary<string, object>()));
        await app.WaitFor(() => NotificationsList.Current.Notifications.Any(n => n.Message.Id == received.Id), "the received push in the list");
        // The count is captured before reading so the later check can require a drop of exactly
        // one.
        int unread = await app.Main(() => NotificationsList.Current.NumberNotifications);
        Assert.Equal(Unread(), unread);

        await OpenMenu("notifications");
        var page = await app.WaitForPage<NotificationsPage>();
        var vm = (NotificationViewModel)page.BindingContext;
        await app.WaitFor(() => vm.Notifications.Any(n => n.Message.Id == received.Id), "the list on the page");
        await app.Main(() => vm.ShowDetailCommand.Execute(vm.Notifications.First(n => n.Message.Id == received.Id)));
        var detail = await app.WaitForPage<NotificationDetailPage>();
        Assert.Equal(received.Subject, await app.Main(() => detail.ViewModel.Notification?.Message.Subject));
        // The "yyyy-MMM-dd" format starts with the year, so a date from Store.Now must start with
        // the current year.
        var date = await app.Main(() => string.Format("{0:yyyy-MMM-dd}", detail.ViewModel.Notification.Message.SendingDate));
        Assert.StartsWith(DateTime.Now.Year.ToString(), date);
        Assert.Contains(date, await app.Main(() => AppFixture.Tree(detail).OfType<Label>().Select(l => l.Text).ToArray()));
        // received is the same object the store holds, so the backend's read marking becomes
        // visible on it directly.
        await app.WaitFor(() => received.Status == 5, "ReadPush on the backend");
        await app.WaitFor(() => NotificationsList.Current.NumberNotifications == unread - 1, "the badge lowered");

        await app.Main(() => detail.ViewModel.BackCommand.Execute(null));
        await app.WaitForPage<NotificationsPage>();
        var opened = NewPush("Aviso abierto");
        // Opened with a messageId, the notification is expected to navigate straight to that
        // push's detail and mark it read.
        Assert.True(OneSignal.DeliverNotification(true, new Dictionary<string, object> { ["messageId"] = opened.Id }));
        await app.WaitFor(() => Shell.Current.CurrentPage is NotificationDetailPage d && d.ViewModel.Notification?.Message.Id == opened.Id, "the opened push's detail");
        await app.WaitFor(() => opened.Status == 5, "the opened push read");
        await Task.Delay(600); // lets a pending home-page load end inside this session
    }

    [Fact]
    public async Task NewsListAndDetailMarkRead()
    {
        await app.LoginAsync(AppFixture.CustomerDocument, AppFixture.CustomerPassword);
        await OpenMenu("news");
        var page = await app.WaitForPage<NewsPage>();
        // The seeded store holds three news items; the first one shown must be the title asserted
        // next.
        await app.WaitFor(() => page.ViewModel.News.Count == 3, "the news list");
        Assert.Equal("Doble puntos en julio", await app.Main(() => page.ViewModel.News[0].Title));
        // A reference to the stored item, so SeenBy can be polled after the detail opens.
        var news = BackendServer.Store.Data.News.First(n => n.Id == 3);
        await app.Main(() => page.ViewModel.ShowDetailCommand.Execute(page.ViewModel.News.First(n => n.Id == 3)));
        var detail = await app.WaitForPage<NewsDetailPage>();
        Assert.Equal("Horario de entregas", await app.Main(() => detail.ViewModel.News?.Title));
        await app.WaitFor(() => news.SeenBy.Contains(CustomerId), "ReadNews on the backend");
        await Task.Delay(600); // lets a pending home-page load end inside this session
    }

    [Fact]
    public async Task PromotionsListAndDetail()
    {
        await app.LoginAsync(AppFixture.CustomerDocument, AppFixture.CustomerPassword);
        await OpenMenu("promotions");
        var page = await app.WaitForPage<PromotionsPage>();
        var vm = (PromotionsViewModel)page.BindingContext;
        await app.WaitFor(() => vm.Promotions.Count > 0, "the promotions list");
        // Ids are sorted first, so the display order of the list does not matter.
        Assert.Equal(new long[] { 1, 2 }, await app.Main(() => vm.Promotions.Select(p => p.Id).OrderBy(i => i).ToArray()));
        await app.Main(() => vm.ShowDetailCommand.Execute(vm.Promotions.First(p => p.Id == 2)));
        var detail = await app.WaitForPage<PromotionDetailPage>();
        var shown = await app.Main(() => ((PromotionsDetailslViewModel)detail.BindingContext).Promotion);
        Assert.Equal("Refiera a un amigo", shown?.Description);
        Assert.Equal("Cada amigo registrado suma puntos.", shown?.FullText);
        await Task.Delay(600); // lets a pending home-page load end inside this session
    }

    [Fact]
    public async Task TermsAndPrivacyShowTheCmsContent()
    {
        await app.LoginAsync(AppFixture.CustomerDocument, AppFixture.CustomerPassword);
        await OpenMenu("terms");
        var terms = await app.WaitForPage<TermsPage>();
        // Content stays null until the CMS text arrives; comparing with true treats null as not
        // loaded yet.
        await app.WaitFor(() => terms.ViewModel.Content?.Contains("Los puntos se acumulan") == true, "the terms content");
        Assert.Equal("Términos y condiciones", terms.ViewModel.Title);
        await OpenMenu("privacy");
        var privacy = await app.WaitForPage<PrivacyPage>();
        await app.WaitFor(() => privacy.ViewModel.Content?.Contains("Sus datos se usan") == true, "the privacy content");
        await Task.Delay(600); // lets a pending home-page load end inside this session
    }

    [Fact]
    public async Task ContactFormSendsThroughAlliances()
    {
        await app.LoginAsync(AppFixture.CustomerDocument, AppFixture.CustomerPassword);
        await OpenMenu("contact");
        var page = await app.WaitForPage<ContactPage>();
        var vm = (ContactViewModel)page.BindingContext;
        // The email and phone are prefilled from the logged-in customer's data.
        Assert.Equal("maria@correo.local", vm.Email.Value);
        Assert.Equal("88881111", vm.Phone.Value);
        Assert.False(string.IsNullOrEmpty(vm.Name.Value));

        // An address with no dot in the domain and an empty message must both be flagged, and
        // nothing is expected to be sent.
        await app.Main(() => { vm.Email.Value = "maria@correo"; vm.Message.Value = ""; vm.SendCommand.Execute(null); });
        Assert.True(vm.Email.ShowRequired);
        Assert.True(vm.Message.ShowRequired);

        string text = "Consulta " + Guid.NewGuid().ToString("N");
        await app.Main(() => { vm.Email.Value = "maria@correo.local"; vm.Message.Value = text; vm.SendCommand.Execute(null); });
        // The cleared message field is the first sign that the send succeeded.
        await app.WaitFor(() => vm.Message.Value == "", "the message field cleared");
        await app.WaitFor(() => page.FindByName<Views.BaseLayout>("baseLayout").toastModal.IsVisible, "the success toast");
        Assert.Equal("Message sended", await app.Main(() => page.FindByName<Views.BaseLayout>("baseLayout").toastModal.Text));
        // The backend records outgoing mail in Outbox; the entry must carry both the unique text
        // and the sender's address.
        lock (BackendServer.Store.Lock)
            Assert.Contains(BackendServer.Store.Outbox, m => m.Kind == "mail-contact" && m.Text.Contains(text) && m.Text.Contains("maria@correo.local"));
        await Task.Delay(600); // lets a pending home-page load end inside this session
    }
}
