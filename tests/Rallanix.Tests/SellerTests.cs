/*
 * Runs the seller's flows end to end through the running app and checks each one against the
 * in-process backend store. Each test logs in as the seller and opens a shell section by route
 * through OpenAsSeller. It then drives the view models and, where the app reacts to its controls,
 * the page's own views, waiting on conditions with app.WaitFor rather than fixed delays. Each
 * result is checked twice: on screen (toasts, success pages, lists) and in
 * BackendServer.Store.Data, read under its lock. Random documents and ticket numbers keep these
 * tests from colliding with data left by other tests sharing the same fixture.
 */
using System.Reflection;
using Backend;
using Rallanix.DynamicResources;
using Rallanix.Model.Entry;
using Rallanix.ViewModels;
using Rallanix.ViewModels.SaleRegistration;
using Rallanix.Views;
using Rallanix.Views.Template.Entry;
using Rallanix.WSClient.Terminal.Request;
using Xamarin.Forms;

namespace Rallanix.Tests;

/// <summary>The seller registers a customer, a sale, a purchase ticket and a ticket with products.</summary>
[Collection(AppCollection.Name)]
public class SellerTests(AppFixture app)
{
    [Fact]
    public async Task SellerRegistersACustomerFoundThenByTheTerminal()
    {
        // The form's field definitions are shared with the sign-up page and kept for the process;
        // start from a fresh process's state, as a seller's device is.
        await app.Main(() => Rallanix.DynamicResources.CustomerDataResource.Instance.CustomerData = new Rallanix.Model.CustomerData());
        var page = await OpenAsSeller<CustomerRegistrationPage>("customer_registration");
        var vm = page.ViewModel;
        // The form is ready only once the view is shown, no request is blocking and the states
        // have arrived; only then is the branch list complete, and three branches are expected.
        await app.WaitFor(() => vm.ShowView && !vm.Block && vm.States.Count > 0, "the registration form");
        Assert.Equal(3, await app.Main(() => vm.Branches.Count));

        // A fresh random document means the customer created here is new, so Customer(document),
        // which uses Single, finds exactly this one.
        string document = NewDocument();
        await app.Main(() =>
        {
            var d = vm.CustomerData;
            d.Branch.Value = vm.Branches.First(b => b.Id == 2);
            d.DNI.Value = document;
            d.Name.Value = "Julio";
            d.Lastname.Value = "Sequeira";
            d.TermsAndContitions.Value = true;
            // the birth date picked in the form's own field
            AppFixture.Tree(AppFixture.Tree(page).OfType<DateFormView>().Single()).OfType<DatePicker>().Single().Date = new DateTime(1988, 2, 3);
            d.Address.Value = "Calle Real 5";
            d.State.Value = vm.States.First(s => s.Id == 2);
            // The mobile number is 8 followed by the first seven characters of the document; for
            // example, document 4123456789012S gives 84123456.
            d.MobileNumber.Value = "8" + document[..7];
            // Both dynamic fields are chosen by the id their option reports, not by position in
            // the option list, so a reordering of options does not change the choice.
            d.DynamicFields[0].Value = d.DynamicFields[0].Options.First(o => o.GetSelectedId() == 102);
            d.DynamicFields[1].Value = d.DynamicFields[1].Options.First(o => o.GetSelectedId() == 121);
        });
        // Picking a state loads its cities asynchronously, so the city can be chosen only after
        // Delegations fills and Block clears; choosing city 201 then starts the neighbourhood
        // load, which must finish before saving.
        await app.WaitFor(() => !vm.Block && vm.Delegations.Count > 0, "the cities of the state");
        await app.Main(() => vm.CustomerData.Delegation.Value = vm.Delegations.First(s => s.Id == 201));
        await app.WaitFor(() => !vm.Block, "the neighbourhoods");
        await app.Main(() => vm.SaveCommand.Execute(null));
        var success = await app.WaitForPage<SuccessPage>();
        // R reads the text in the invariant culture, so this comparison does not depend on the
        // culture of the machine running the tests.
        Assert.Equal(R("RegisterSuccess"), await app.Main(() => ((SuccessViewModel)success.BindingContext).Title));

        // The store must hold the new customer with a card starting with 505, shop 2 (the branch
        // picked) as registration shop, and the birth date set through the DatePicker rather than
        // the view model.
        var created = Customer(document);
        Assert.StartsWith("505", created.Card);
        Assert.Equal(2, created.RegistrationShopId);
        Assert.StartsWith("1988-02-03", created.Birthdate);
        // A fresh terminal session searches the document through the terminal service; exactly one
        // match with the same card shows that the customer can be found outside the app as well.
        var found = await new SearchCustomerByIdentityCardRQ { SessionID = await TokenResource.Instance.Terminal(), IdentityCard = document }.Send();
        Assert.Equal(created.Card, Assert.Single(found.CustomerList).Card);
    }


    [Fact]
    public async Task SellerRegistersASaleAndTheCustomerEarnsThePoints()
    {
        var customer = AppFixture.NewCustomer(1001, AppFixture.CustomerPassword);
        // The balance is read before the sale, so the points it earns can be computed as a
        // difference at the end.
        double before = customer.PointsCharged;
        var page = await OpenAsSeller<SaleRegistrationPage>("sale_registration");
        var vm = (SearchUserSaleRegistrationViewModel)page.BindingContext;
        // A random document matches nobody, so this first search must end in the not-found toast;
        // WaitForToast also waits for the toast to close before the next search.
        await Type(page, 0, NewDocument());
        await app.Main(() => vm.SearchCommand.Execute(null));
        await WaitForToast(vm, R("UserForSaleNotFound"));

        // The second field is searched by full name, and exactly one radio option must come back
        // before it is chosen and sent.
        await Type(page, 1, customer.Name + " " + customer.Surname);
        await app.Main(() => vm.SearchCommand.Execute(null));
        await app.WaitFor(() => vm.SelectUser && vm.UserRadio?.Options.Count == 1, "the customers found");
        await app.Main(() => { vm.UserRadio.ChangeValue(vm.UserRadio.Options[0].Value); vm.SendCommand.Execute(null); });
        var info = (await app.WaitForPage<SaleRegistrationInfoPage>()).ViewModel;
        await app.WaitFor(() => info.Branches.Count > 0, "the hardware stores");
        Assert.Equal(customer.Card, await app.Main(() => info.UserInfo.Card));

        // The assignment yields the branch object itself, which is kept so that Assert.Same can
        // later prove the very same instance is still selected after the product page round trip.
        var store = await app.Main(() => info.HardwareStore.Value = info.Branches.First(b => b.Id == 1));
        await app.Main(() => info.AddProductCommand.Execute(null));
        var productPage = await app.WaitForPage<SaleProductPage>();
        var product = productPage.ViewModel;
        await app.Main(() => product.SelectProductCommand.Execute(null));
        var select = (await app.WaitForPage<SelectProductPage>()).ViewModel;
        await app.WaitFor(() => select.Products.Count == 5, "the products");
        // SelectCommand takes the product as its parameter, as a tap on that row would.
        await app.Main(() => select.SelectCommand.Execute(select.Products.First(p => p.CODE == "P002")));
        await app.WaitForPage<SaleProductPage>();
        await app.Main(() => productPage.SendAppearing()); // the headless Shell does not re-send Appearing after a modal closes
        await app.WaitFor(() => product.Product.Code == "P002", "the chosen product");
        await app.Main(() => { productPage.SendDisappearing(); productPage.SendAppearing(); }); // appearing again keeps the chosen product
        Assert.Equal("P002", await app.Main(() => product.Product.Code));
        await app.Main(() => { product.Amount.Value = "250"; product.AddProductCommand.Execute(null); });
        await app.WaitForPage<SaleRegistrationInfoPage>();
        // Total must equal the single amount typed, 250, once the product page has closed and the
        // product is listed.
        await app.WaitFor(() => info.Products.Count == 1 && info.Total == 250, "the product in the sale");
        // back from the product page: each store listed once, the chosen one still chosen
        Assert.Equal(BackendServer.Store.Data.Shops.Count(s => s.Enabled), await app.Main(() => info.Branches.Count));
        Assert.Same(store, await app.Main(() => info.HardwareStore.Value));

        await app.Main(() =>
        {
            info.Date.Value = DateTime.Today;
            info.Hour.Value = new TimeSpan(10, 30, 0);
            // The ticket id is built from the customer's id, so it is unique per customer created.
            info.TicketID.Value = "V-" + customer.Id;
            info.Notes.Value = "Venta de mostrador";
            info.SaveCommand.Execute(null);
        });
        var success = await app.WaitForPage<SuccessPage>();
        // The points earned are read from the store once the success page shows; they are
        // formatted on the main thread with grouping and no decimals, so the separator follows the
        // app's culture (for example, 1234 becomes 1,234 in an English culture).
        double earned = Customer(customer.IdentityCard).PointsCharged - before;
        Assert.True(earned > 0);
        Assert.Contains(await app.Main(() => earned.ToString("#,##0")), await app.Main(() => ((SuccessViewModel)success.BindingContext).PointsMessage));
    }

    [Fact]
    public async Task SellerUploadsAPurchaseTicketPhoto()
    {
        var page = await OpenAsSeller<TicketRegistration>("ticket_registration");
        var vm = page.ViewModel;
        await app.WaitFor(() => !vm.Block && vm.Branches.Count == 3, "the shops");
        // Uploading without a photo must be refused with the photo-required toast before anything
        // reaches the store.
        await app.Main(() => vm.UploadFileCommand.Execute(null));
        await WaitForToast(vm, R("PhotoRequired"));

        // Two tickets in a row at the same store, picked in its box each time.
        for (int i = 0; i < 2; i++)
        {
            // A six-digit random number, so Ticket(number) finds only this upload.
            string number = Random.Shared.Next(100_000, 999_999).ToString();
            await TakePhoto(vm.TakePhotoCommand, () => vm.Source);
            // The branch is picked through its search box, as a user would, which also exercises
            // clearing that box on reset.
            await Pick(page, vm.Branch, await app.Main(() => vm.Branches.First(b => b.id == 3)));
            await app.Main(() => { vm.TicketNumber.Value = number; vm.UploadFileCommand.Execute(null); });
            // A successful upload resets the form: the photo flag is cleared and the branch and
            // number are null, so the second pass starts from an empty box.
            await app.WaitFor(() => !vm.Photo && vm.Branch.Value == null && vm.TicketNumber.Value == null && !vm.Block, "the form reset");
            Assert.Equal(R("TicketSuccess"), await app.Main(() => vm.ToastModal.Text));
            var ticket = Ticket(number);
            // The stored ticket must carry shop 3, customer 1002, kind customer, and a file named
            // after the ticket number with .jpg.
            Assert.Equal((3L, 1002L, "customer", number + ".jpg"), (ticket.ShopId, ticket.CustomerId, ticket.Kind, ticket.File));
            Assert.Null(await app.Main(() => AppFixture.Box(page, vm.Branch).SelectedItem));
            // Waiting for the toast to close before the next round lets the next success toast be
            // observed afresh.
            await app.WaitFor(() => !vm.ToastModal.Block, "the message to close");
        }
    }

    [Fact]
    public async Task SellerRecordsATicketWithProductsShownInReview()
    {
        var page = await OpenAsSeller<TicketRegistrationSeller>("ticket_registration_seller");
        var vm = page.ViewModel;
        // Both lists must be loaded before the form is filled: three branches and three products.
        await app.WaitFor(() => !vm.Block && vm.Branches.Count == 3 && vm.Products.Count == 3, "the shops and products");
        string number = Random.Shared.Next(100_000, 999_999).ToString();
        await TakePhoto(vm.TakePhotoCommand, () => vm.Source);
        await app.Main(() =>
        {
            vm.DateOfPurchase.Value = DateTime.Today;
            vm.Branch.Value = vm.Branches.First(b => b.id == 1);
            vm.TicketNumber.Value = number;
            vm.UploadFileCommand.Execute(null);
        });
        // Saving a ticket with a photo, date, branch and number but no products is refused with
        // the product-list toast.
        await WaitForToast(vm, R("ProductListRequired"));

        // Each product is picked in the box, which is emptied when the product is added.
        foreach (var (code, quantity, amount) in new[] { ("G002", "4", "120.5"), ("G001", "2", "80") })
        {
            // Each product is picked through its box; after AddProductCommand the box must show no
            // selection, ready for the next product.
            await Pick(page, vm.Product, await app.Main(() => vm.Products.First(p => p.Code == code)));
            await app.Main(() => { vm.ProductNumber.Value = quantity; vm.ProductAmount.Value = amount; vm.AddProductCommand.Execute(null); });
            Assert.Null(await app.Main(() => AppFixture.Box(page, vm.Product).SelectedItem));
        }
        // the summary's row: code, quantity and unit amount
        Assert.Contains("G002 | 4 | 120.5", await app.Main(() => AppFixture.Tree(page).OfType<Grid>()
            .Select(g => string.Join(" | ", g.Children.OfType<Label>().Select(l => l.Text))).ToArray()));
        await app.Main(() => vm.UploadFileCommand.Execute(null));
        await app.WaitForPage<SuccessPage>();
        var ticket = Ticket(number);
        // Stored products keep the order they were added in; each entry's id is the product code
        // and its amount is the quantity, not the unit amount typed.
        Assert.Equal(new[] { ("G002", 4), ("G001", 2) }, ticket.Products.Select(p => (p["id"]?.ToString(), (int)p["amount"])));

        await app.Main(() => AppShellViewModel.Instance.GoToCommand.Execute("my_account_seller"));
        var hub = await app.WaitForPage<MyAccountSellerPage>();
        await app.Main(() => hub.ViewModel.GoToMovementsCommand.Execute(null));
        var movements = (await app.WaitForPage<TransasctionsSellerPage>()).ViewModel;
        // The new ticket must show in the seller's in-review movements, matched by its ticket
        // number.
        await app.WaitFor(() => !movements.Block && movements.InReviewList.Any(m => m.Ticket?.V000NumTicket == number), "the ticket in review");
    }

    // --- helpers ---


    async Task<T> OpenAsSeller<T>(string section) where T : Page
    {
        // Logging in on every call makes each test independent of the session left by the one
        // before.
        await app.LoginAsync(AppFixture.SellerDocument, AppFixture.SellerPassword);
        await app.Main(() => AppShellViewModel.Instance.GoToCommand.Execute(section));
        return await app.WaitForPage<T>();
    }

    /// <summary>Picks an item in the search box of that field, as its selection page does.</summary>
    Task Pick(Page page, object field, IPickerObjectSelected item) => app.Main(() => AppFixture.Box(page, field).SetSelected(item));

    async Task WaitForToast(BaseViewModel vm, string text)
    {
        // First the toast must be visible with exactly this text, then it must stop blocking, so
        // later steps start with the toast closed.
        await app.WaitFor(() => vm.ToastModal.IsVisible && vm.ToastModal.Text == text, "the message " + text);
        await app.WaitFor(() => !vm.ToastModal.Block, "the message to close");
    }

    /// <summary>Types into the n-th search field after focusing it, as a tap on it would.</summary>
    async Task Type(SaleRegistrationPage page, int n, string text)
    {
        await app.Main(() =>
        {
            // The n-th EntryFormView inside the dynamicsFields layout holds the entry for the n-th
            // form field.
            var entry = page.FindByName<StackLayout>("dynamicsFields").Children.OfType<EntryFormView>().ElementAt(n).entry;
            // IsFocused is read-only, so its key is taken by reflection and set through
            // SetValueFromRenderer, the path a renderer uses; focus is set before the value, as a
            // tap comes before typing.
            var focused = (BindablePropertyKey)typeof(VisualElement).GetField("IsFocusedPropertyKey", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            ((IElementController)entry).SetValueFromRenderer(focused, true);
            ((SearchUserSaleRegistrationViewModel)page.BindingContext).Form[n].Value = text;
        });
    }

    /// <summary>Takes a photo with the camera stand-in and opens its preview, as the page's image does.</summary>
    async Task TakePhoto(System.Windows.Input.ICommand take, Func<ImageSource> source)
    {
        await app.Main(() => take.Execute(null));
        // The command fills the preview source asynchronously, so the wait runs until it is
        // non-null before the source is read.
        await app.WaitFor(() => source() != null, "the photo preview");
        var preview = (StreamImageSource)await app.Main(source);
        var stream = await preview.Stream(CancellationToken.None);
        using (stream)
        {
            // The preview must start with 0xFF 0xD8, the start marker of a JPEG image, matching
            // the .jpg file the ticket is saved under.
            Assert.Equal(0xFF, stream.ReadByte());
            Assert.Equal(0xD8, stream.ReadByte());
        }
    }

    static Ticket Ticket(string number)
    {
        // The store is shared with the backend server's threads, so it is read only under its
        // lock; Single throws if the number matches no ticket or several.
        lock (BackendServer.Store.Lock)
            return BackendServer.Store.Data.Tickets.Single(t => t.Number == number);
    }

    /// <summary>The app's text of that name (the app's resources are internal).</summary>
    static string R(string name) => new System.Resources.ResourceManager("Rallanix.Resx.AppResources", typeof(App).Assembly).GetString(name, System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>
    /// NextInt64's upper bound is exclusive, so the value always has 13 digits and is followed by
    /// S; for example, 1234567890123S.
    /// </summary>
    static string NewDocument() => Random.Shared.NextInt64(1_000_000_000_000, 9_999_999_999_999) + "S";

    static Customer Customer(string document)
    {
        // Read under the store's lock; Single fails if the document is missing or duplicated.
        lock (BackendServer.Store.Lock)
            return BackendServer.Store.Data.Customers.Single(c => c.IdentityCard == document);
    }
}
