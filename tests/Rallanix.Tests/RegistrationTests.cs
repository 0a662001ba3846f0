/*
 * Runs the app's sign-up flows end to end against the in-process backend: registering an unknown
 * document, activating a customer the backend already holds, recovering a forgotten password, and
 * filling the verification code from an SMS. Each flow starts at the login page, where the typed
 * document opens either registration or the password page, and verification codes are read from
 * the backend store's outbox for the mobile they were sent to. Helpers create customers or random
 * documents and mobiles so runs don't share accounts, and BackToLogin with LogoutAsync brings the
 * app back to the login page in case an earlier test stopped midway. Results are checked in the
 * store under its lock and by logging in with the new password.
 */
using Android.Gms.Auth.Api.Phone;
using Backend;
using Rallanix.ViewModels;
using Rallanix.Views;
using Rallanix.Views.Login;
using Rallanix.Views.Template.Entry;
using VerifyCodePage = Rallanix.Views.Login.Mexico.VerifyCodePage;

namespace Rallanix.Tests;

/// <summary>Self sign-up, activation of a pre-loaded account, password recovery, SMS code auto-fill.</summary>
[Collection(AppCollection.Name)]
public class RegistrationTests(AppFixture app)
{
    /// <summary>
    /// An eight-character password with letters and digits that the form accepts, unlike the
    /// six-character "corta1" used below.
    /// </summary>
    const string NewPassword = "Nueva1234";

    [Fact]
    public async Task NewCustomerRegistersWithTheSentCodeAndLogsIn()
    {
        // Gives the verify page after a valid form was saved, with the document and the full
        // mobile including "505".
        var (page, document, mobile) = await OpenVerifyPageForNewCustomer();
        await app.Main(() =>
        {
            // The code the backend sent to that mobile, taken from its outbox.
            page.ViewModel.Code.Value = LastCode(mobile);
            page.ViewModel.VerifyCodeCommand.Execute(null);
        });
        // Verification ends on the success page, which returns to login because no session exists
        // yet.
        await LeaveSuccessPage();
        // The saved customer keeps what FillForm entered: the name, city 201 and option 121 of the
        // second dynamic field, stored under key "11".
        var customer = Customer(document);
        Assert.Equal("Rosa", customer.Name);
        Assert.Equal(201, customer.Geo2);
        Assert.Equal("121", customer.DynamicFields["11"]);
        // Logging in with the chosen password proves the account was created and is usable.
        await app.LoginAsync(document, NewPassword);
    }

    [Fact]
    public async Task RegistrationFormShowsTheCodesMessages()
    {
        var (page, _, _) = await OpenRegistration(NewDocument());
        var vm = page.ViewModel;
        // Starts from a form that would save, then breaks one field at a time.
        await FillForm(vm, NewMobile());
        // An empty name gives the mandatory toast and flags the name field.
        await app.Main(() => { vm.CustomerData.Name.Value = ""; vm.SaveCommand.Execute(null); });
        await WaitForToast(vm, "Fields marked with (*) mandatory");
        Assert.True(await app.Main(() => vm.CustomerData.Name.ShowRequired));

        // A six-character password is refused like a missing field and flags the password field.
        await app.Main(() => { vm.CustomerData.Name.Value = "Rosa"; vm.CustomerData.Password.Value = vm.CustomerData.ConfirmPassword.Value = "corta1"; vm.SaveCommand.Execute(null); });
        await WaitForToast(vm, "Fields marked with (*) mandatory");
        Assert.True(await app.Main(() => vm.CustomerData.Password.ShowRequired));

        // Valid but differing passwords give the confirmation toast instead.
        await app.Main(() => { vm.CustomerData.Password.Value = NewPassword; vm.CustomerData.ConfirmPassword.Value = "Otra12345"; vm.SaveCommand.Execute(null); });
        await WaitForToast(vm, "Invalid confirmation password");
        // Nothing was saved: the registration page is still on screen.
        Assert.IsType<Views.Login.Nicaragua.RegistrationPage>(await app.Shown());
        await app.Main(() => vm.ReturnCommand.Execute(null));
        await app.WaitForPage<EntryPage>();
    }

    [Fact]
    public async Task PreloadedCustomerActivatesTheAccountAndLogsIn()
    {
        // Area status 0 and no password describe a customer the backend holds but who has not
        // activated the account yet.
        var pre = AddCustomer(areaStatus: 0, password: null);
        // A stored third level (colony) that the form has no list for.
        lock (BackendServer.Store.Lock) { pre.Promotions = false; pre.Geo3 = 20101; }
        // Its document opens the registration form filled in from the backend record.
        var (page, _, _) = await OpenRegistration(pre.IdentityCard);
        var vm = page.ViewModel;
        // The stored name and the mobile without its first three characters are filled in.
        Assert.Equal("Rosa", await app.Main(() => vm.CustomerData.Name.Value));
        Assert.Equal(pre.Mobile[3..], await app.Main(() => vm.CustomerData.MobileNumber.Value));
        // The form's boxes show the stored state and birth date.
        await app.WaitFor(() => AppFixture.Box(page, vm.CustomerData.State).SelectedItem?.PickerDescription == "León"
            && AppFixture.Tree(page).OfType<DateFormView>().First(v => v.Field == vm.CustomerData.DateOfBirth).Date == new DateTime(1990, 5, 5), "León and the birth date in the boxes");
        // Only the password is typed; every other field comes from the stored record.
        await app.Main(() => { vm.CustomerData.Password.Value = vm.CustomerData.ConfirmPassword.Value = NewPassword; vm.SaveCommand.Execute(null); });
        var verify = await app.WaitForPage<VerifyCodePage>();

        // A wrong code shows the invalid-code toast and keeps the verify page.
        await app.Main(() => { verify.ViewModel.Code.Value = "000000"; verify.ViewModel.VerifyCodeCommand.Execute(null); });
        await WaitForToast(verify.ViewModel, "El código de verificación no es válido");

        // The real code from the outbox activates the account.
        await app.Main(() => { verify.ViewModel.Code.Value = LastCode(pre.Mobile); verify.ViewModel.VerifyCodeCommand.Execute(null); });
        await LeaveSuccessPage();
        // AreaStatus 1 is the value AddCustomer gives an active customer.
        Assert.Equal(1, Customer(pre.IdentityCard).AreaStatus);
        // The refused promotions consent stays refused.
        Assert.False(Customer(pre.IdentityCard).Promotions);
        await app.LoginAsync(pre.IdentityCard, NewPassword);
    }

    [Fact]
    public async Task ForgottenPasswordIsReplacedWithTheSentCode()
    {
        // An active customer with a known old password.
        var c = AddCustomer(areaStatus: 1, password: "Vieja1234");
        // BackToLogin clears a leftover login-flow page, then LogoutAsync closes any open session.
        await BackToLogin();
        await app.LogoutAsync();
        var entry = await app.WaitForPage<EntryPage>();
        await app.Main(() => { entry.ViewModel.Username.Value = c.IdentityCard; entry.ViewModel.LoginCommand.Execute(null); });
        var passwordPage = await app.WaitForPage<PasswordPage>();
        // The password page's recovery command opens the request page.
        await app.Main(() => passwordPage.ModelView.RecoverPasswordCommand.Execute(null));
        var request = await app.WaitForPage<RequestRecoverPasswordPage>();
        await app.Main(() =>
        {
            // Mail and mobile are typed as stored, the mobile without its first three characters.
            request.ViewModel.Email.Value = c.Mail;
            request.ViewModel.MobileNumber.Value = c.Mobile[3..];
            request.ViewModel.RequestPasswordCommand.Execute(null);
        });
        var change = await app.WaitForPage<ChangeRecoverPasswordPage>();
        await app.Main(() =>
        {
            // The request sent a code to the mobile; it goes to the change page together with the
            // new password.
            change.ViewModel.Code.Value = LastCode(c.Mobile);
            change.ViewModel.Password.Value = change.ViewModel.ConfirmPassword.Value = NewPassword;
            change.ViewModel.RequestNewPasswordCommand.Execute(null);
        });
        var success = await app.WaitForPage<ChangePasswordSuccessPage>();
        await app.Main(() => success.ViewModel.FinishCommand.Execute(null));
        await app.WaitForPage<EntryPage>();
        // The backend now holds the new password, and the login below confirms it works.
        Assert.Equal(NewPassword, Customer(c.IdentityCard).Password);
        await app.LoginAsync(c.IdentityCard, NewPassword);
    }

    [Fact]
    public async Task SmsRetrieverFillsTheVerificationCode()
    {
        // A freshly registered customer's verify page, so a code has already been sent.
        var (page, _, mobile) = await OpenVerifyPageForNewCustomer();
        string code = LastCode(mobile);
        // The message is handed to the SMS retriever and must be accepted; the code sits among
        // other words, so the app has to pick it out of the text.
        Assert.True(SmsRetriever.DeliverSms("<#> Su código de verificación es " + code + " FA+9qCX9VSu"));
        await app.WaitFor(() => page.ViewModel.Code.Value == code, "the code filled from the SMS");
        // The filled code also passes the field's own validation.
        Assert.True(await app.Main(() => page.ViewModel.Code.Validate()));
        // Cancel leaves verification without finishing the sign-up and returns to login.
        await app.Main(() => page.ViewModel.CancelCommand.Execute(null));
        await app.WaitForPage<EntryPage>();
    }

    // --- helpers ---

    /// <summary>The success page's button goes back to the login page (no session yet).</summary>
    async Task LeaveSuccessPage()
    {
        var success = await app.WaitForPage<SuccessPage>();
        await app.Main(() => success.ViewModel.GoToMainCommand.Execute(null));
        await app.WaitForPage<EntryPage>();
    }

    async Task<(VerifyCodePage page, string document, string mobile)> OpenVerifyPageForNewCustomer()
    {
        // Random document and mobile, so each run signs up a customer the backend does not know.
        string document = NewDocument(), mobile = NewMobile();
        var (page, _, _) = await OpenRegistration(document);
        // The typed document is carried into the form's DNI field.
        Assert.Equal(document, await app.Main(() => page.ViewModel.CustomerData.DNI.Value));
        await FillForm(page.ViewModel, mobile);
        await app.Main(() => page.ViewModel.SaveCommand.Execute(null));
        var verify = await app.WaitForPage<VerifyCodePage>();
        // The full number with "505" in front, the form stored mobiles and outbox lookups use.
        return (verify, document, "505" + mobile);
    }

    /// <summary>A test that failed midway may have left the login flow open: back to its first page.</summary>
    Task BackToLogin() => app.Main(async () =>
    {
        // Nothing to do unless a navigation page is shown and it is not already on the login page.
        if (app.Launcher.App.MainPage is not Xamarin.Forms.NavigationPage nav || nav.CurrentPage is EntryPage) return;
        // A registration page on the stack is left through its Return, as its back button would,
        // before popping to the root.
        if (nav.Navigation.NavigationStack.OfType<RegistrationPage>().FirstOrDefault() is { } r) await r.ViewModel.Return();
        // Without animation, so the next wait finds the login page at once.
        await nav.PopToRootAsync(false);
    });

    /// <summary>An unknown or pre-loaded document typed on the login page opens the registration page, loaded.</summary>
    async Task<(RegistrationPage page, string, string)> OpenRegistration(string document)
    {
        await BackToLogin();
        await app.LogoutAsync();
        // The form's field definitions are shared with the seller's customer registration and
        // kept for the process; start from a fresh process's state, as a new user's device is.
        await app.Main(() => Rallanix.DynamicResources.CustomerDataResource.Instance.CustomerData = new Rallanix.Model.CustomerData());
        // Up to three tries: a form not loaded within ten seconds is left and opened again; the
        // third try returns the page whatever its state, so the test's own checks report the
        // failure.
        for (int attempt = 1; ; attempt++)
        {
            var entry = await app.WaitForPage<EntryPage>();
            await app.Main(() => { entry.ViewModel.Username.Value = document; entry.ViewModel.LoginCommand.Execute(null); });
            var page = await app.WaitForPage<RegistrationPage>();
            // A form that didn't load is left and opened again, as a user would.
            if (await app.Launcher.WaitUntilAsync(() => !page.ViewModel.Block && page.ViewModel.ShowView && page.ViewModel.States.Count > 0, TimeSpan.FromSeconds(10)) || attempt == 3)
                return (page, document, null);
            await BackToLogin();
        }
    }

    async Task FillForm(LoginRegistrationViewModel vm, string mobile)
    {
        await app.Main(() =>
        {
            var d = vm.CustomerData;
            d.Name.Value = "Rosa";
            d.Lastname.Value = "Mairena";
            d.DateOfBirth.Value = new DateTime(1990, 5, 5);
            d.Address.Value = "Calle Central 12";
            // Choosing state 2 starts loading its cities, which are awaited after this block.
            d.State.Value = vm.States.First(s => s.Id == 2);
            d.MobileNumber.Value = mobile;
            d.Email.Value = mobile + "@example.com";
            d.Password.Value = d.ConfirmPassword.Value = NewPassword;
            d.TermsAndContitions.Value = true;
            // The two dynamic fields get the options with ids 102 and 121, the values AddCustomer
            // stores under keys "10" and "11".
            d.DynamicFields[0].Value = d.DynamicFields[0].Options.First(o => o.GetSelectedId() == 102);
            d.DynamicFields[1].Value = d.DynamicFields[1].Options.First(o => o.GetSelectedId() == 121);
        });
        // Waits for the state's cities before picking city 201 from them.
        await app.WaitFor(() => !vm.Block && vm.Delegations.Count > 0, "the cities of the state");
        await app.Main(() => vm.CustomerData.Delegation.Value = vm.Delegations.First(s => s.Id == 201));
    }

    async Task WaitForToast(BaseViewModel vm, string text)
    {
        // Waits for this exact text, then for the toast to close, so the next step does not read
        // the old message.
        await app.WaitFor(() => vm.ToastModal.IsVisible && vm.ToastModal.Text == text, "the message " + text);
        await app.WaitFor(() => !vm.ToastModal.Block && !vm.ToastModal.IsVisible, "the message to close");
    }

    /// <summary>
    /// Thirteen digits and "R", such as "1234567890123R"; random so it is unlikely to match an
    /// existing customer.
    /// </summary>
    static string NewDocument() => Random.Shared.NextInt64(1_000_000_000_000, 9_999_999_999_999) + "R";

    /// <summary>
    /// An 8 and seven more digits, the eight-digit number the forms take without the prefix.
    /// </summary>
    static string NewMobile() => "8" + Random.Shared.Next(1_000_000, 9_999_999);

    /// <summary>
    /// The latest outbox message for that mobile, both numbers passed through Store.Digits before
    /// comparing; Last throws when no message matches.
    /// </summary>
    static string LastCode(string to)
    {
        lock (BackendServer.Store.Lock)
            return BackendServer.Store.Outbox.Last(m => Store.Digits(m.To) == Store.Digits(to)).Code;
    }

    /// <summary>
    /// Single throws if no customer, or more than one, holds the document.
    /// </summary>
    static Customer Customer(string document)
    {
        lock (BackendServer.Store.Lock)
            return BackendServer.Store.Data.Customers.Single(c => c.IdentityCard == document);
    }

    /// <summary>A fresh customer as the program would have loaded it (status 0) or an active one.</summary>
    static Customer AddCustomer(int areaStatus, string password)
    {
        // The mobile gets "505" in front, like the mobiles the forms save.
        string document = NewDocument(), mobile = "505" + NewMobile();
        // Card is "505" and the document's first ten characters: document "1234567890123R" gives
        // card "5051234567890".
        var c = new Customer
        {
            Id = BackendServer.Store.NewId(), Card = "505" + document[..10], AreaStatus = areaStatus, UserName = document, Password = password,
            IdentityCard = document, Name = "Rosa", Surname = "Mairena", Gender = "F", Birthdate = "1990-05-05T00:00:00", Mail = mobile + "@example.com",
            Mobile = mobile, Address = "Calle Central 12", Zip = "21001", Country = 558, Geo1 = 2, Geo2 = 201, IssuedDate = Store.Now(),
            DynamicFields = new() { ["10"] = "102", ["11"] = "121" }
        };
        // Added under the store's lock, as the other store reads in this file are.
        lock (BackendServer.Store.Lock) BackendServer.Store.Data.Customers.Add(c);
        return c;
    }
}
