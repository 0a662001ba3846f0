/*
 * Checks the account pages against the in-process backend. Helpers seed movements, prize exchanges
 * and seller tickets straight into BackendServer.Store under its lock. Each test then logs in,
 * navigates through the shell's GoTo command and reads labels or view-model state on the UI thread
 * through app.Main. WaitFor polls until asynchronous loads settle, and expected numbers are
 * formatted on the UI thread the way the app's labels are.
 */
using System.Text.Json.Nodes;
using Backend;
using Rallanix.Model.Profile;
using Rallanix.ViewModels;
using Rallanix.Views;
using Xamarin.Forms;

namespace Rallanix.Tests;

/// <summary>My account and points, movements, the seller's account and ticket movements.</summary>
[Collection(AppCollection.Name)]
public class AccountTests(AppFixture app)
{
    private const string Password = "Cuenta1234";

    /// <summary>
    /// Holds the store's lock because the backend serves the running app at the same time. The date
    /// is passed as a second-precision ISO-style string with no time zone.
    /// </summary>
    private static Movement AddMovement(Customer c, int kind, double charged, double discharged, DateTime date)
    {
        lock (BackendServer.Store.Lock)
            return BackendServer.Store.AddMovement(c, kind, charged, discharged, "prueba", date: date.ToString("yyyy-MM-ddTHH:mm:ss"));
    }

    /// <summary>A redemption of the given number of prizes for the points, as the backend records an exchange.</summary>
    private static void AddExchange(Customer c, int quantity, double points)
    {
        // A kind-7 movement discharges the points two days ago and is linked to an exchange whose
        // single item carries the per-unit points. For example, 300 points for 3 prizes gives
        // Quantity = 3 and Points = 100. The exchange code is "P" followed by the movement id.
        var m = AddMovement(c, 7, 0, points, DateTime.Now.AddDays(-2));
        lock (BackendServer.Store.Lock)
            BackendServer.Store.Data.Exchanges.Add(new Exchange { Id = BackendServer.Store.NewId(), CustomerId = c.Id, MovementId = m.Id, Date = m.Date, Code = "P" + m.Id,
                Items = { new ExchangeItem { Id = BackendServer.Store.NewId(), PrizeId = 1, CatalogId = 1, Quantity = quantity, Points = points / quantity } } });
    }

    /// <summary>
    /// Status "1" lands in the in-review tab, "6" in approved and "3" in rejected, as the
    /// ticket-movement test asserts. Every ticket is dated today and has one product line.
    /// </summary>
    private static void AddTicket(Customer seller, string status, string number)
    {
        lock (BackendServer.Store.Lock)
        {
            var st = BackendServer.Store;
            st.Data.Tickets.Add(new Ticket
            {
                Id = st.NewId(), ShopId = 1, CustomerId = seller.Id, Card = seller.Card, Number = number, File = number + ".jpg", Channel = "app",
                Status = status, Date = DateTime.Today.ToString("yyyy-MM-dd"), Kind = "general",
                Products = new JsonArray(new JsonObject { ["id"] = "15", ["name"] = "Cemento", ["amount"] = 2 })
            });
        }
    }

    private Task Open(string section) => app.Main(() => AppShellViewModel.Instance.GoToCommand.Execute(section));


    /// <summary>
    /// Returns all label texts in the page's tree, hidden ones included, unlike Row, which keeps
    /// only visible labels.
    /// </summary>
    private Task<string[]> Texts(Page page) =>
        app.Main(() => AppFixture.Tree(page).OfType<Label>().Where(l => l.Text != null).Select(l => l.Text).ToArray());

    /// <summary>The texts of a list's row for the item, made from the list's own template.</summary>
    private Task<string> Row(Page page, string list, object item) => app.Main(() =>
    {
        // Builds a row from the list's own template and binds it to the item. The check therefore
        // covers the template's bindings whether or not the list has rendered that row; the row's
        // visible texts are joined with " | ".
        var row = (Element)page.FindByName<CollectionView>(list).ItemTemplate.CreateContent();
        ((BindableObject)row).BindingContext = item;
        return string.Join(" | ", AppFixture.Tree(row).OfType<Label>().Where(l => l.IsVisible && l.Text != null).Select(l => l.Text));
    });

    /// <summary>
    /// Formats on the UI thread so the group separator follows the same culture as the app's
    /// labels; 1200 gives "1,200" where that culture's separator is a comma.
    /// </summary>
    private Task<string> Number(double value) => app.Main(() => string.Format("{0:#,##0}", value));

    [Fact]
    public async Task MyAccountShowsTheBackendsBalanceAndRefreshReloadsIt()
    {
        // Seeds 1500 charged points and an exchange of 3 prizes for 300 points. The labels should
        // then show a balance of 1200, 300 points redeemed and 3 products.
        var c = AppFixture.NewCustomer(1001, Password);
        AddMovement(c, 2, 1500, 0, DateTime.Now.AddDays(-3));
        AddExchange(c, 3, 300);
        await app.LoginAsync(c.IdentityCard, Password);
        await Open("MyAccountPage");
        var page = await app.WaitForPage<MyAccountPage>();
        var texts = await Texts(page);
        Assert.Contains(texts, t => t.Trim() == c.Name + " " + c.Surname);
        Assert.Contains(await Number(1200), texts);
        Assert.Contains(await Number(300), texts);
        Assert.Contains(await Number(3), texts);

        // After the reload, 2300 charged less 800 discharged (300 + 500) gives a balance of 1500,
        // with 800 redeemed and 3 + 1 = 4 products.
        AddMovement(c, 2, 800, 0, DateTime.Now.AddDays(-1));
        AddExchange(c, 1, 500);
        await app.Main(() => page.ViewModel.ReloadCommand.Execute(null));
        await app.WaitFor(() => CustomerProfile.Instance.Points == 1500, "the refreshed balance");
        Assert.Equal(new[] { 1500, 800, 4 }, await app.Main(() => new[] { CustomerProfile.Instance.Points, CustomerProfile.Instance.PointsRedeemed, CustomerProfile.Instance.RedeemedProdutcs }));
        texts = await Texts(page);
        Assert.Contains(await Number(1500), texts);
        Assert.Contains(await Number(800), texts);
    }

    [Fact]
    public async Task MovementsListNewestFirstPagedByTwentyWithRedemptionsApart()
    {
        var c = AppFixture.NewCustomer(1001, Password);
        // Charges run from 10 to 32, and the last one is the newest at 18 days ago. The two kind-7
        // movements are redemptions, listed apart with the newer one (70) first. The first page
        // holds the 20 newest charges, 32 down to 13.
        for (int i = 0; i < 23; i++) AddMovement(c, 2, 10 + i, 0, DateTime.Now.AddDays(-40 + i));
        AddMovement(c, 7, 0, 50, DateTime.Now.AddDays(-60));
        AddMovement(c, 7, 0, 70, DateTime.Now.AddDays(-50));
        await app.LoginAsync(c.IdentityCard, Password);
        await Open("MyAccountPage");
        var account = await app.WaitForPage<MyAccountPage>();
        await app.Main(() => account.ViewModel.GoToMovementsCommand.Execute(null));
        var page = await app.WaitForPage<TransasctionsPage>();
        var vm = page.ViewModel;
        await app.WaitFor(() => vm.Transactions.Count == 20 && vm.PointsRedeemed.Count == 2, "the first pages");
        Assert.Equal(32, await app.Main(() => vm.Transactions[0].PointCharge));
        Assert.Equal(new[] { 70, 50 }, await app.Main(() => vm.PointsRedeemed.Select(p => p.Points).ToArray()));
        // each row shows its points, as its template binds them
        Assert.Contains(await Number(32), await Row(page, "transactions", vm.Transactions[0]));
        Assert.Contains(await Number(70), await Row(page, "pointsRedeemed", vm.PointsRedeemed[0]));

        // The next page is requested only once the first load has released Block, so the two loads
        // don't overlap.
        await app.WaitFor(() => !vm.Block, "the page's first load");
        await app.Main(() => vm.ItemTresholdReachedTransCommand.Execute(null));
        await app.WaitFor(() => vm.Transactions.Count == 23, "the next page at the end of the list");
        // The second page brings the three oldest charges, 12, 11 and 10, so the last row is 10
        // and the list is not empty.
        Assert.Equal(10, await app.Main(() => vm.Transactions[22].PointCharge));
        Assert.False(await app.Main(() => vm.ShowNoTransactionsMessage));
    }

    [Fact]
    public async Task SellerAccountHubShowsTheSellerAndOpensTicketMovements()
    {
        var seller = AppFixture.NewCustomer(1002, Password);
        await app.LoginAsync(seller.IdentityCard, Password);
        await Open("my_account_seller");
        var page = await app.WaitForPage<MyAccountSellerPage>();
        var texts = await Texts(page);
        Assert.Contains(texts, t => t.Trim() == seller.Name + " " + seller.Surname);
        Assert.Contains("Mi cuenta", texts);
        await app.Main(() => page.ViewModel.GoToMovementsCommand.Execute(null));
        var vm = (await app.WaitForPage<TransasctionsSellerPage>()).ViewModel;
        // a seller with no tickets: only the trailing warning card, and "no movements" where there is none
        await app.WaitFor(() => vm.RejectedList.Count == 1 && vm.ShowNoApprovedMessage, "the empty tabs");
        Assert.True(await app.Main(() => vm.InReviewList.Single().ShowWarning));
    }

    [Fact]
    public async Task SellerTicketMovementsInReviewApprovedAndRejectedPagedByTwenty()
    {
        var seller = AppFixture.NewCustomer(1002, Password);
        // Creates 22 tickets in review, R-0 to R-21. The first page shows 20 of them, starting at
        // R-21. After the threshold, the last two follow, ending at R-0 at index 21, with the
        // warning card appended as the 23rd entry. The rejected list likewise ends with a warning
        // card.
        for (int i = 0; i < 22; i++) AddTicket(seller, "1", "R-" + i);
        AddTicket(seller, "6", "A-1");
        AddTicket(seller, "3", "X-1");
        await app.LoginAsync(seller.IdentityCard, Password);
        await Open("my_account_seller");
        var hub = await app.WaitForPage<MyAccountSellerPage>();
        await app.Main(() => hub.ViewModel.GoToMovementsCommand.Execute(null));
        var vm = (await app.WaitForPage<TransasctionsSellerPage>()).ViewModel;
        await app.WaitFor(() => !vm.Block && vm.InReviewList.Count == 20, "the three tabs");
        Assert.Equal("R-21", await app.Main(() => vm.InReviewList[0].Ticket.V000NumTicket));
        Assert.Equal(new[] { "A-1" }, await app.Main(() => vm.ApprovedList.Select(m => m.Ticket.V000NumTicket).ToArray()));
        Assert.Equal("X-1", await app.Main(() => vm.RejectedList[0].Ticket.V000NumTicket));
        Assert.True(await app.Main(() => vm.RejectedList.Last().ShowWarning));

        await app.Main(() => vm.ItemTresholdReachedInReviewCommand.Execute(null));
        await app.WaitFor(() => vm.InReviewList.Count == 23, "the next in-review page");
        Assert.Equal("R-0", await app.Main(() => vm.InReviewList[21].Ticket.V000NumTicket));
        Assert.True(await app.Main(() => vm.InReviewList[22].ShowWarning));

        // the warning card's links
        await app.Main(() => AppFixture.Tree(new Views.Template.MovementView { BindingContext = vm.InReviewList[22] }).OfType<Label>()
            .SelectMany(l => l.FormattedText?.Spans ?? []).SelectMany(s => s.GestureRecognizers.OfType<TapGestureRecognizer>()).Single().SendTapped(null));
        await app.WaitForPage<TermsPage>();
        // The card's single button opens the contact page, just as its single tappable span opened
        // the terms page.
        await app.Main(() => AppFixture.Tree(new Views.Template.MovementView { BindingContext = vm.InReviewList[22] }).OfType<Button>().Single().SendClicked());
        await app.WaitForPage<ContactPage>();
    }
}
