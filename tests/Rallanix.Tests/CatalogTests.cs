/*
 * Drives the prize catalog from search through redemption, delivery status and review, against the
 * in-process backend. LoginNew puts a fresh customer with a chosen point balance straight into
 * BackendServer.Store, logs in through the login pages and waits for the home page and the
 * PrizesHolder catalog. Later steps reach views by walking the element tree, fire tap gestures
 * through reflection and read the app's internal resource texts, so expected texts match the app's
 * own. Exchanged seeds redemptions on the backend, and the redemption tests check both the store's
 * remaining balance and the profile the app reloads.
 */
using System.Reflection;
using Backend;
using Rallanix.Model.PrizeCatalog;
using Rallanix.Model.Profile;
using Rallanix.ViewModels;
using Rallanix.ViewModels.PrizeDeliveryInfo.Nicaragua;
using Rallanix.Views;
using Rallanix.Views.Template;
using Xamarin.Forms;
using Prize = Rallanix.Model.PrizeCatalog.Prize;
using PrizeDeliveryPage = Rallanix.Views.PrizeDeliveryInfo.Nicaragua.PrizeDeliveryPage;

namespace Rallanix.Tests;

/// <summary>Prize search, catalog and categories, filter, detail, cart, redemption, prize status, review.</summary>
[Collection(AppCollection.Name)]
public class CatalogTests(AppFixture app)
{
    /// <summary>A new final-user customer with the balance, logged in through the login pages; the catalog loaded.</summary>
    private async Task<Customer> LoginNew(double points)
    {
        // Every identifier derives from a fresh store id, so each call makes a new customer. Id
        // 42, for example, gives document "0990000000042K", card "5059000000042" and mobile
        // "50580000042", built from the last seven digits of the id. Birth date, issue date and
        // dynamic fields come from seeded customer 1001. The name Rosa is what the home wait below
        // looks for.
        Customer c;
        lock (BackendServer.Store.Lock)
        {
            var st = BackendServer.Store;
            var seed = st.CustomerById(1001);
            long id = st.NewId();
            string doc = "099" + id.ToString("D10") + "K";
            c = new Customer
            {
                Id = id, Card = "5059" + id.ToString("D9"), UserName = doc, Password = "Cliente123", IdentityCard = doc, Name = "Rosa", Surname = "Canje",
                Gender = "F", Birthdate = seed.Birthdate, Mail = $"canje{id}@correo.local", Mobile = "5058" + (id % 10000000).ToString("D7"), Telephone = "",
                Address = "Casa 1", AddressNumber = "1", Zip = "11001", Notes = "", Country = 558, Geo1 = 1, Geo2 = 101, Geo3 = 10101,
                PointsCharged = points, IssuedDate = seed.IssuedDate, DynamicFields = new(seed.DynamicFields)
            };
            st.Data.Customers.Add(c);
        }
        await app.LoginAsync(c.IdentityCard, c.Password);
        var home = await Page<MainPage>();
        // The home loads 0.4 s after it appears (and ends a session gone by then): let it finish.
        await app.WaitFor(() => home.ViewModel.Name?.Contains("Rosa") == true && !home.ViewModel.Block, "the home loaded");
        await app.WaitFor(() => !PrizesHolder.Instance.IsSearching && PrizesHolder.Instance.PrizesComplete.Count > 0, "the catalog loaded");
        return c;
    }

    /// <summary>WaitForPage, telling what is shown when it times out.</summary>
    private async Task<T> Page<T>() where T : Page
    {
        // Rethrows a timeout with the launcher's description of the page on screen appended to the
        // original message.
        try { return await app.WaitForPage<T>(); }
        catch (Exception e) { throw new Exception(e.Message + "; shown: " + await app.Launcher.DescribeShownPageAsync()); }
    }

    private Task Menu(string section) => app.Main(() => AppShellViewModel.Instance.GoToCommand.Execute(section));

    /// <summary>
    /// Returns the first prize of that exact name in the loaded complete list; First throws if
    /// there is none.
    /// </summary>
    private static Prize PrizeNamed(string name) => PrizesHolder.Instance.PrizesComplete.First(p => p.Name == name);

    /// <summary>A finger on the view: its tap gestures fire.</summary>
    private static void Tap(View view)
    {
        // SendTapped is looked up with non-public flags as well and is given the view as sender.
        // The gestures are copied to a list first, so a handler that changes them can't break the
        // loop.
        var send = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        foreach (var g in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
            send.Invoke(g, [view]);
    }

    /// <summary>A text of the app's resources (their class is internal).</summary>
    private static string R(string name) => (string)typeof(AppShell).Assembly.GetType("Rallanix.Resx.AppResources")
        .GetProperty(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);

    private static string[] Names(IEnumerable<Prize> prizes) => prizes.Select(p => p.Name).ToArray();

    /// <summary>Opens the categories (side menu "catalog") and taps the category.</summary>
    private async Task<CatalogPage> OpenCategory(string category)
    {
        // Waits until the named category has arrived before applying it, then returns the catalog
        // page that the filter opens.
        await Menu("catalog");
        var page = await Page<CategoryPage>();
        var vm = (CategoryViewModel)page.BindingContext;
        await app.WaitFor(() => vm.Categories.Any(c => c.Description == category), "the categories");
        await app.Main(() => vm.ApplyFilter.Execute(vm.Categories.First(c => c.Description == category)));
        return await Page<CatalogPage>();
    }

    /// <summary>
    /// Adds the category's prize to the cart from its detail page, then checks out to the delivery
    /// page, its shops and states loaded.
    /// </summary>
    private async Task<(PrizeDeliveryPage, PrizeDeliveryDataViewModel)> Checkout(string category, string prize)
    {
        await OpenCategory(category);
        await app.Main(() => CatalogViewModel.Current.ShowDetailCommand.Execute(PrizeNamed(prize)));
        var detail = await Page<CatalogDetailPage>();
        await app.Main(() => ((CatalogDetailsViewModel)detail.BindingContext).AddToCartCommand.Execute(null));
        var kart = await Page<PrizeCartPage>();
        await app.Main(() => kart.ViewModel.CheckOutCommand.Execute(null));
        var page = await Page<PrizeDeliveryPage>();
        var vm = (PrizeDeliveryDataViewModel)page.BindingContext;
        // The delivery form needs its shop and state pickers filled, and Block released, before
        // any field is set.
        await app.WaitFor(() => !vm.Block && vm.Branch.Options.Count > 0 && vm.State.Options.Count > 0, "the shops and states");
        return (page, vm);
    }

    /// <summary>An exchange of the prize on the backend, delivered by the warehouse when asked.</summary>
    private static async Task<Exchange> Exchanged(Customer c, long prizeId, bool delivered)
    {
        Exchange ex;
        // The movement and the exchange are made under the lock. The delivery call comes after it,
        // because an await can't appear inside a lock statement. The exchange is a one-unit
        // redemption of the prize at its catalog points, with "Casa 1" as notes.
        lock (BackendServer.Store.Lock)
        {
            var st = BackendServer.Store;
            var p = st.Data.Prizes.First(x => x.Id == prizeId);
            var m = st.AddMovement(c, 7, 0, p.Points, "Canje de premios");
            ex = new Exchange { Id = st.NewId(), CustomerId = c.Id, MovementId = m.Id, Date = m.Date, Code = "P" + m.Id, Notes = "Casa 1" };
            ex.Items.Add(new ExchangeItem { Id = st.NewId(), PrizeId = p.Id, CatalogId = p.CatalogId, Quantity = 1, Points = p.Points });
            st.Data.Exchanges.Add(ex);
        }
        if (delivered)
        {
            // Delivery goes through the backend's admin deliver route; EnsureSuccessStatusCode
            // fails the test on any non-success reply.
            using var http = new HttpClient();
            (await http.PostAsync($"http://127.0.0.1:5080/admin/deliver/{ex.Id}", null)).EnsureSuccessStatusCode();
        }
        return ex;
    }

    private async Task<PrizeStatusViewModel> OpenPrizeStatus(int delivered, int inTransit)
    {
        await Menu("MyAccountPage");
        var account = await Page<MyAccountPage>();
        await app.Main(() => ((MyAccountViewModel)account.BindingContext).GoToPrizeStatusCommand.Execute(null));
        var vm = (await Page<PrizeStatusPage>()).ViewModel;
        // Waits until both tabs hold exactly the expected counts, so a partial load can't pass.
        await app.WaitFor(() => vm.DeliveredPrizes.Count == delivered && vm.InTransitPrizes.Count == inTransit, "the prize tabs");
        return vm;
    }

    [Fact]
    public async Task HeaderSearchFindsAPrizeAndAddsItToTheCart()
    {
        await LoginNew(4600);
        var home = await Page<MainPage>();
        await app.Main(() => home.ViewModel.SearchPriceCommand.Execute(null));
        var search = await Page<SearchPrizePage>();
        // Upper-case "LICUA" must find only "Licuadora", which shows the search ignores case. The
        // row is then built from the result list's template, and its first image with a gesture is
        // tapped; this puts the prize in the cart and opens the cart page.
        await app.Main(() => search.FindByName<SearchBar>("searchBar").Text = "LICUA");
        Assert.Equal(["Licuadora"], await app.Main(() => Names(search.Prizes)));
        await app.Main(() =>
        {
            var row = (View)((CollectionView)AppFixture.Tree(search).First(e => e is CollectionView)).ItemTemplate.CreateContent();
            row.BindingContext = search.Prizes[0];
            Tap(AppFixture.Tree(row).OfType<Image>().First(i => i.GestureRecognizers.Count > 0));
        });
        await Page<PrizeCartPage>();
        Assert.Equal([("Licuadora", 1)], await app.Main(() => Cart.Current.Items.Select(i => (i.Prize.Name, i.Quantity)).ToArray()));
    }

    [Fact]
    public async Task CategoriesOfTheCatalogOpenTheirPrizes()
    {
        await LoginNew(4600);
        await Menu("catalog");
        var page = await Page<CategoryPage>();
        var vm = (CategoryViewModel)page.BindingContext;
        // Four categories are expected. Of the two catalogs, choosing the second lists the
        // categories in the asserted order. Index 1 is "Herramientas", which shows only its two
        // prizes.
        await app.WaitFor(() => vm.Categories.Count == 4, "the four categories");
        Assert.Equal(["Todas", "Catálogo general"], await app.Main(() => vm.Catalogs.Select(c => c.Description).ToArray()));
        await app.Main(() => vm.Catalog.Value = vm.Catalogs[1]);
        Assert.Equal(["Hogar", "Herramientas", "Electrónica", "Bonos virtuales"], await app.Main(() => vm.Categories.Select(c => c.Description).ToArray()));
        await app.Main(() => vm.ApplyFilter.Execute(vm.Categories[1]));
        await Page<CatalogPage>();
        await app.WaitFor(() => Names(CatalogViewModel.Current.Prizes).SequenceEqual(["Taladro percutor", "Juego de llaves"]), "the tools (no out-of-stock level)");
    }

    [Fact]
    public async Task LateralFilterAndTextNarrowThePrizes()
    {
        await LoginNew(4600);
        var page = await OpenCategory("Herramientas");
        var filter = await app.Main(() => page.FindByName<LateralFilterView>("filter"));
        var fvm = (FilterViewModel)filter.BindingContext;
        // The Filter button, found by its resource text, opens the lateral filter. Choosing the
        // catalog with id 0, "Electrónica" and the second sort order shows the two prizes in
        // descending order. Cleaning the filter brings back all six prizes.
        await app.Main(() => AppFixture.Tree(page).OfType<Button>().First(b => b.Text == R("Filter")).SendClicked());
        await app.Main(() =>
        {
            fvm.Catalog.Value = fvm.Catalogs.First(c => c.Id == 0);
            fvm.Category.Value = fvm.Categories.First(c => c.Description == "Electrónica");
            fvm.Order.Value = fvm.OrderList[1];
            AppFixture.Tree(filter).OfType<Button>().First(b => b.Text == R("Apply")).SendClicked();
        });
        await app.WaitFor(() => Names(CatalogViewModel.Current.Prizes).SequenceEqual(["Parlante de fiesta", "Audífonos"]), "electronics, descending");
        await app.Main(() => AppFixture.Tree(filter).OfType<Button>().First(b => b.Text == R("CleanFilter")).SendClicked());
        await app.WaitFor(() => CatalogViewModel.Current.Prizes.Count == 6, "every prize after cleaning");

        // The text search ignores case and matches inside the name. fvm.Data holds the
        // suggestions, and tapping the view whose gesture carries a PrizeSearch opens that prize's
        // detail.
        await app.Main(() => filter.FindByName<Entry>("searchText").Text = "de LLAVES");
        await app.WaitFor(() => Names(CatalogViewModel.Current.Prizes).SequenceEqual(["Juego de llaves"]), "the text search");
        Assert.Equal(["Juego de llaves"], await app.Main(() => fvm.Data.Select(d => d.Name).ToArray()));
        await app.Main(() => Tap((View)AppFixture.Tree(filter).First(e => e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any(g => g.CommandParameter is PrizeSearch))));
        var detail = await Page<CatalogDetailPage>();
        Assert.Equal("Juego de llaves", await app.Main(() => ((CatalogDetailsViewModel)detail.BindingContext).Prize.Name));
    }

    [Fact]
    public async Task PrizeDetailShowsThePrizeAndAddsItToTheCart()
    {
        await LoginNew(4600);
        await OpenCategory("Herramientas");
        await app.Main(() => CatalogViewModel.Current.ShowDetailCommand.Execute(PrizeNamed("Taladro percutor")));
        var detail = await Page<CatalogDetailPage>();
        var vm = (CatalogDetailsViewModel)detail.BindingContext;
        // The detail shows the name, brand and 400 points of "Taladro percutor"; adding it puts
        // those 400 points in the cart.
        Assert.Equal(("Taladro percutor", "Obrero", 400), await app.Main(() => (vm.Prize.Name, vm.Prize.Brand, vm.Prize.Points)));
        await app.Main(() => vm.AddToCartCommand.Execute(null));
        await Page<PrizeCartPage>();
        Assert.Equal(400, await app.Main(() => Cart.Current.TotalPointsInKart));
    }

    [Fact]
    public async Task CartQuantitiesTotalsAndItSurvivesARestart()
    {
        await LoginNew(4600);
        await app.Main(() => Shell.Current.GoToAsync("kart"));
        var kart = await Page<PrizeCartPage>();
        // Checking out an empty cart shows the EmptyCard resource text in the cart's toast.
        await app.Main(() => kart.ViewModel.CheckOutCommand.Execute(null));
        await app.WaitFor(() => kart.ViewModel.ToastModal.Text == R("EmptyCard"), "the empty-cart message");

        await OpenCategory("Herramientas");
        await app.Main(() =>
        {
            var list = CatalogViewModel.Current.Prizes; // the tapped cards
            CatalogViewModel.Current.AddToCartCommand.Execute(list.First(p => p.Name == "Taladro percutor"));
            CatalogViewModel.Current.AddToCartCommand.Execute(list.First(p => p.Name == "Juego de llaves"));
            Cart.Current.Items.First(i => i.Prize.Name == "Taladro percutor").Quantity = 3;
        });
        // Three of "Taladro percutor" at 400 plus one "Juego de llaves" makes 1450, so the latter
        // costs 250. Removing it leaves 3 items and 1200 points, which a cart label also shows.
        Assert.Equal(1450, await app.Main(() => Cart.Current.TotalPointsInKart));
        await app.Main(() => Cart.Current.RemoveInCartCommand.Execute(PrizeNamed("Juego de llaves")));
        Assert.Equal((3, 1200), await app.Main(() => (Cart.Current.ItemsInKart, Cart.Current.TotalPointsInKart)));
        Assert.Contains(await app.Main(() => AppFixture.Tree(kart).OfType<Label>().Select(l => l.Text).ToArray()),
            t => t?.Contains(1200.ToString("#,##0")) == true);

        // The app is put to sleep, its in-memory cart is emptied as a killed process would lose
        // it, and it is restarted. The same user's cart then comes back with the 3 units. A new
        // user logged in afterwards gets an empty cart.
        await app.Launcher.SleepAsync();
        await app.Main(() => Cart.Current.CleanCart()); // the process dies with what it held
        await app.RestartAsync();
        await app.WaitFor(() => Cart.Current.ItemsInKart == 3 && Cart.Current.Items.Single().Prize.Name == "Taladro percutor", "the cart restored");
        await LoginNew(4600);
        Assert.Empty(await app.Main(() => Cart.Current.Items.ToList())); // another user's cart
    }

    [Fact]
    public async Task RedeemToAnAddressDeductsThePoints()
    {
        var c = await LoginNew(4600);
        var (page, vm) = await Checkout("Herramientas", "Taladro percutor");
        await app.Main(() =>
        {
            // Tapping the address radio picks delivery to an address, and choosing León loads its
            // cities. After saving, the balance is 4600 − 400 = 4200 and the exchange notes hold
            // the street.
            Tap(page.FindByName<Plugin.InputKit.Shared.Controls.RadioButton>("addressRadio"));
            vm.State.Value = vm.State.Options.First(s => s.PickerDescription == "León");
        });
        await app.WaitFor(() => vm.City.Options.Count > 0, "the cities of León");
        await app.Main(() =>
        {
            vm.City.Value = vm.City.Options[0];
            vm.Street.Value = "Del parque 2c al sur";
            vm.Phone.Value = "22223333";
            vm.MobileNumber.Value = "88887777";
            vm.SaveCommand.Execute(null);
        });
        await Page<SuccessPage>();
        lock (BackendServer.Store.Lock)
        {
            Assert.Equal(4200, c.Balance);
            Assert.Contains("Del parque 2c al sur", BackendServer.Store.Data.Exchanges.Single(x => x.CustomerId == c.Id).Notes);
        }
        // Closes the modal success page, then reopens My account, which shows the reloaded 4200
        // points and an emptied cart.
        await app.Main(() => Shell.Current.Navigation.PopModalAsync());
        await Menu("MyAccountPage");
        await Page<MyAccountPage>();
        Assert.Equal(4200, await app.Main(() => CustomerProfile.Instance.Points));
        Assert.Empty(await app.Main(() => Cart.Current.Items.ToList()));
    }

    [Fact] // the shop way, and not enough points
    public async Task RedeemAtAShopAndTheServersMessageWithoutPoints()
    {
        var c = await LoginNew(1000);
        var (_, vm) = await Checkout("Electrónica", "Audífonos");
        await app.Main(() =>
        {
            // The shop is chosen by "Occidente" in its description. The redemption made here later
            // records "Calle Real 20, León" in its notes and shop 2 on its movement.
            vm.Branch.Value = vm.Branch.Options.First(b => b.PickerDescription.Contains("Occidente"));
            vm.MobileNumber.Value = "88887777";
            vm.SaveCommand.Execute(null);
        });
        // With 1000 points, "Audífonos" is refused, and the toast shows the backend's own text for
        // code 5.
        await app.WaitFor(() => vm.ToastModal.Text == Soap.Codes[5], "the not-enough-points message");

        await app.Main(() =>
        {
            Cart.Current.RemoveInCartCommand.Execute(PrizeNamed("Audífonos"));
            // Two "Juego de llaves" at 250 each cost 500, leaving 1000 − 500 = 500.
            Cart.Current.Add(new PrizeCart { Prize = PrizeNamed("Juego de llaves"), Quantity = 2 });
            vm.SaveCommand.Execute(null);
        });
        await Page<SuccessPage>();
        lock (BackendServer.Store.Lock)
        {
            Assert.Equal(500, c.Balance);
            var ex = BackendServer.Store.Data.Exchanges.Single(x => x.CustomerId == c.Id);
            Assert.Contains("Calle Real 20, León", ex.Notes);
            Assert.Equal(2, BackendServer.Store.Data.Movements.Single(m => m.Id == ex.MovementId).ShopId);
        }
    }

    [Fact]
    public async Task PrizeStatusShowsDeliveredAndInTransit()
    {
        var c = await LoginNew(4600);
        // Prize 3 is expected to be "Licuadora" and delivered; prize 5, "Bono de recarga", stays
        // in transit.
        await Exchanged(c, 3, delivered: true);
        await Exchanged(c, 5, delivered: false);
        var vm = await OpenPrizeStatus(1, 1);
        Assert.Equal(("Licuadora", "Bono de recarga"), await app.Main(() => (vm.DeliveredPrizes[0].Name, vm.InTransitPrizes[0].Name)));
    }

    [Fact]
    public async Task ReviewOfADeliveredPrize()
    {
        var c = await LoginNew(4600);
        var ex = await Exchanged(c, 3, delivered: true);
        var status = await OpenPrizeStatus(1, 0);
        await app.Main(() =>
        {
            var card = OpenCard(status.DeliveredPrizes[0]);
            // The opened card shows the prize's 900 points and offers the review link.
            Assert.Contains("900 puntos", Shown(card).OfType<Label>().Select(l => l.Text));
            Tap(Shown(card).OfType<Label>().First(l => l.Text == "Evalua tu premio"));
        });
        var review = (await Page<ReviewPage>()).ViewModel;
        // Sending with no star chosen only sets ShowMessage. The fourth star (index 3) and a text
        // then reach the exchange item as StarRate 4 and its review.
        await app.Main(() => review.SendCommand.Execute(null));
        Assert.True(await app.Main(() => review.ShowMessage));
        await app.Main(() =>
        {
            review.StarSelected = review.StarList[3];
            review.Review = "Muy buena licuadora";
            review.SendCommand.Execute(null);
        });
        await Page<ReviewSuccessPage>();
        lock (BackendServer.Store.Lock)
            Assert.Equal((4, "Muy buena licuadora"), (ex.Items[0].StarRate, ex.Items[0].Review));

        // the card now shows the four stars given, and no longer asks for a review
        status = await OpenPrizeStatus(1, 0);
        // Reopened, the card drops the review link and shows exactly four active star images.
        await app.WaitFor(() => status.DeliveredPrizes[0].StarRate == 4, "the reviewed prize");
        var stars = await app.Main(() =>
        {
            var card = OpenCard(status.DeliveredPrizes[0]);
            Assert.DoesNotContain("Evalua tu premio", Shown(card).OfType<Label>().Select(l => l.Text));
            return Shown(card).OfType<Image>().Select(i => (i.Source as FileImageSource)?.File).Count(f => f == "estrella_modal_active.png");
        });
        Assert.Equal(4, stars);
    }

    /// <summary>A delivered prize's card as the user opens it: a tap on its header unfolds it.</summary>
    private static PrizeDeliveredView OpenCard(Rallanix.Model.PrizeStatus.ProductStatus prize)
    {
        // The Expander's first child is its header; tapping it unfolds the body, so the body's
        // views count as shown.
        var card = new PrizeDeliveredView { BindingContext = prize };
        Tap((View)AppFixture.Tree(card).OfType<Xamarin.CommunityToolkit.UI.Views.Expander>().Single().Children[0]);
        return card;
    }

    /// <summary>The views a user sees: each one with all its parents visible.</summary>
    private static IEnumerable<Element> Shown(Element e) =>
        e is VisualElement { IsVisible: false } ? [] : ((IElementController)e).LogicalChildren.SelectMany(Shown).Prepend(e);
}
