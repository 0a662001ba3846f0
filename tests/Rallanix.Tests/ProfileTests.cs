/*
 * Drives the running app through the shared fixture to exercise profile editing, password change
 * and account deletion, checking both what the screens show and what lands in the in-process
 * backend's store. Each test first creates a fresh customer directly in the store under its lock
 * and logs in as that user, so tests never share an account; the fixture's LoginAsync logs out any
 * earlier session first. UI work is marshalled to the main thread through app.Main, and
 * asynchronous screen changes are awaited with WaitFor and WaitForPage, which fail the test after
 * their timeout. Backend effects are read back from the same Customer objects the store's list
 * holds.
 */
using Backend;
using Rallanix.Model.Profile;
using Rallanix.Session;
using Rallanix.Views;
using Rallanix.Views.RequestDeleteAccount;
using Rallanix.Views.Template;
using Xamarin.Forms;

namespace Rallanix.Tests;

/// <summary>Edit my profile, change my password, delete my account with the exit survey.</summary>
[Collection(AppCollection.Name)]
public class ProfileTests(AppFixture app)
{
    [Fact]
    public async Task EditProfileSavesAValidChange()
    {
        // A category "1" customer, seeded with state 1, city 101 and colony 10101, which the
        // picker assertion below expects to see loaded.
        var c = NewCustomer("1");
        await app.LoginAsync(c.IdentityCard, c.Password);
        var page = await OpenEditProfile("//home/MyAccountPage");
        var p = page.ViewModel.Profile;
        // InitEdit signals the profile has reached the form; reading the pickers earlier would see
        // empty selections.
        await app.WaitFor(() => p.InitEdit, "the profile loaded");
        // The pickers on screen show the loaded state, city and colony.
        Assert.Equal(new long[] { 1, 101, 10101 }, await app.Main(() => AppFixture.Tree(page).OfType<Views.Template.Entry.PickerSearchFormView>().Select(v => v.SelectedItem.GetSelectedId())
            .Append(AppFixture.Tree(page).OfType<Views.Template.Entry.PickerFormView>().First(v => v.Field == p.Colony).SelectedItem.GetSelectedId()).ToArray()));
        // The form shows the mobile without its first three characters: stored "50580000123" is
        // shown as "80000123".
        Assert.Equal(c.Mobile[3..], await app.Main(() => p.MobileNumber.Value));

        // Zip, mobile and email values that the form rejects, set together so the test checks that
        // saving flags every one of them and not only the first.
        await app.Main(() => { p.ZipCode.Value = "123"; p.MobileNumber.Value = "1234"; p.Email.Value = "no-mail"; p.SaveCommand.Execute(null); });
        // R reads the message from the app's own resources, so the check follows the app's culture
        // instead of a fixed text.
        await app.WaitFor(() => p.ToastModal.Text == R("AllMandatory"), "the mandatory toast");
        Assert.True(await app.Main(() => p.ZipCode.ShowRequired && p.MobileNumber.ShowRequired && p.Email.ShowRequired));

        // Another state reloads the delegations and clears the chosen one, then its colonies follow.
        var leon = await app.Main(() => p.States.First(s => s.Id == 2));
        // Setting the state starts an asynchronous reload; the wait checks that the chosen
        // delegation was cleared and that every listed delegation's parent in the store's
        // geography is state 2.
        await app.Main(() => p.State.Value = leon);
        await app.WaitFor(() => p.Delegation.Value == null && p.Delegations.Count > 0 && p.Delegations.All(d => BackendServer.Store.Data.Geo.First(g => g.Id == d.Id).Father == 2), "León's delegations");
        await app.Main(() => p.Delegation.Value = p.Delegations[0]);
        // A delegation may have no colonies, so an empty list also passes; otherwise each colony's
        // parent must be the chosen delegation.
        await app.WaitFor(() => p.Colonies.Count == 0 || p.Colonies.All(x => BackendServer.Store.Data.Geo.First(g => g.Id == x.Id).Father == p.Delegation.Value.GetSelectedId()), "the delegation's colonies");
        // The mandatory toast from the failed save must close before saving again, so the next
        // outcome is not confused with it.
        await app.WaitFor(() => !p.ToastModal.Block, "the toast to close");
        // Valid values; the eight-digit mobile is stored with "505" in front, as the assertion on
        // c.Mobile below shows.
        await app.Main(() => { p.ZipCode.Value = "22001"; p.MobileNumber.Value = "87654321"; p.Email.Value = "nuevo." + c.Id + "@correo.local"; p.SaveCommand.Execute(null); });
        // A successful save shows the success page, whose button leads back to the account page.
        var success = await app.WaitForPage<SuccessPage>();
        await app.Main(() => success.ViewModel.GoToMainCommand.Execute(null));
        await app.WaitForPage<MyAccountPage>();

        // The backend got the edit: the zip, the full mobile, and Geo1 set to state 2 picked
        // above.
        Assert.Equal("22001", c.Zip);
        Assert.Equal("50587654321", c.Mobile);
        Assert.Equal(2, c.Geo1);
        // The app's in-memory profile was refreshed as well, not only the backend record.
        Assert.Equal("nuevo." + c.Id + "@correo.local", await app.Main(() => CustomerProfile.Instance.Email));
        Assert.Equal("22001", await app.Main(() => CustomerProfile.Instance.Zip));
    }

    [Fact]
    public async Task ChangePasswordKeepsTheNewCredentials()
    {
        // A fresh customer, so changing its password cannot break the logins of other tests.
        var c = NewCustomer("1");
        await app.LoginAsync(c.IdentityCard, c.Password);
        var page = await OpenEditProfile("//home/MyAccountPage");
        var p = page.ViewModel.Password;
        // Index 1 selects the edit page's password view, whose view model is p.
        await app.Main(() => page.ViewModel.SelectedViewModelIndex = 1);

        // Save awaits the view model's save itself on the main thread, so the checks right after
        // it see its finished result.
        await Save(p, "Wrong1234", "Nueva1234", "Nueva1234");
        await app.WaitFor(() => p.ToastModal.Text == R("CurrentPasswordInvalid"), "the wrong current password toast");
        await app.WaitFor(() => !p.ToastModal.Block, "the toast to close");
        // A too-short new password is refused by the field's validation and marks that field.
        await Save(p, c.Password, "corta", "corta");
        Assert.True(await app.Main(() => p.NewPassword.ShowRequired));
        // Both new values pass the field rules but differ, so the app raises the mismatch toast.
        await Save(p, c.Password, "Nueva1234", "Nueva4321");
        await app.WaitFor(() => p.ToastModal.Text == R("InvalidConfirmPassword"), "the mismatch toast");
        // None of the three refused attempts changed the stored password.
        Assert.Equal("Cliente123", c.Password);

        await Save(p, c.Password, "Nueva1234", "Nueva1234");
        await app.WaitForPage<SuccessPage>();
        // Only the fully valid save reached the backend's record.
        Assert.Equal("Nueva1234", c.Password);
        // The next start logs the kept credentials in.
        Assert.True(await Principal.InitSession(true));
        Assert.Equal(c.Id, await app.Main(() => CustomerProfile.Instance.Id));
    }

    [Fact]
    public async Task DeleteAccountSendsTheSurveyAndLocksTheCard()
    {
        var c = NewCustomer("1");
        await app.LoginAsync(c.IdentityCard, c.Password);
        await app.Main(() => Shell.Current.GoToAsync("//home/MyAccountPage"));
        var account = await app.WaitForPage<MyAccountPage>();
        // ConfirmDelete presses through the three confirmation steps and returns the exit survey
        // once it is ready.
        var survey = await ConfirmDelete(() => account.ViewModel.DeleteAccountCommand.Execute(null));
        var vm = survey.ViewModel;

        // Submitting with nothing chosen marks the first question as required.
        await app.Main(() => vm.SubmitCommand.Execute(null));
        Assert.True(await app.Main(() => vm.Error && vm.Questions[0].Entry.ShowRequired));
        // Choosing "Otro" makes the free-text second question required, so a submit without text
        // still errors.
        await app.Main(() => { Tap(survey, "Otro"); vm.SubmitCommand.Execute(null); });
        Assert.True(await app.Main(() => vm.Error && vm.Questions[1].Entry.ShowRequired));
        // With the text filled in, the survey is sent and the finish panel appears.
        await app.Main(() => { vm.Questions[1].Entry.Value = "Me mudo"; vm.SubmitCommand.Execute(null); });
        await app.WaitFor(() => vm.ShowFinishModal, "the finish panel");

        // The test expects the backend to hold these dynamic fields for this customer kind, both
        // answers (option 4 and the typed text), and a locked card.
        Assert.Equal("22", c.DynamicFields["21"]);
        Assert.True(c.DynamicFields.ContainsKey("24"));
        Assert.Contains(BackendServer.Store.PollAnswers, a => a.CustomerId == c.Id && a.Choices.Contains(4));
        Assert.Contains(BackendServer.Store.PollAnswers, a => a.CustomerId == c.Id && a.Text == "Me mudo");
        Assert.True(c.CardLocked);
        // Finishing ends the session and returns to the login page.
        await app.Main(() => vm.FinishCommand.Execute(null));
        await app.WaitForPage<Views.Login.EntryPage>();
    }

    [Fact]
    public async Task SellerDeletesFromTheHubAndACustomerWhoAskedIsTold()
    {
        // Category "2" makes a seller, whose account hub is a different page from the customer's.
        var s = NewCustomer("2");
        await app.LoginAsync(s.IdentityCard, s.Password);
        await app.Main(() => Shell.Current.GoToAsync("//home/my_account_seller"));
        var hub = await app.WaitForPage<MyAccountSellerPage>();
        var survey = await ConfirmDelete(() => hub.ViewModel.DeleteAccountCommand.Execute(null));
        var vm = survey.ViewModel;
        // The second tap replaces "Otro", so no free text is needed and the survey sends "N/A" as
        // its text, as asserted below.
        await app.Main(() => { Tap(survey, "Otro"); Tap(survey, "No uso la aplicación"); vm.SubmitCommand.Execute(null); });
        await app.WaitFor(() => vm.ShowFinishModal, "the finish panel");
        Assert.Equal("32", s.DynamicFields["31"]);
        Assert.Contains(BackendServer.Store.PollAnswers, a => a.CustomerId == s.Id && a.Text == "N/A");
        await app.Main(() => vm.FinishCommand.Execute(null));
        await app.WaitForPage<Views.Login.EntryPage>();

        // A customer whose dynamic field already holds the value a deletion sets is treated as
        // having asked already.
        var c = NewCustomer("1");
        c.DynamicFields["21"] = "22";
        await app.LoginAsync(c.IdentityCard, c.Password);
        await app.Main(() => Shell.Current.GoToAsync("//home/MyAccountPage"));
        var account = await app.WaitForPage<MyAccountPage>();
        // Wait until the profile has worked out the user kind before pressing delete.
        await app.WaitFor(() => CustomerProfile.Instance.DeleteAccountId == 21, "the user kind");
        await app.Main(() => account.ViewModel.DeleteAccountCommand.Execute(null));
        // Instead of opening the confirmation, the app shows this toast and stays on the account
        // page.
        await app.WaitFor(() => account.ViewModel.ToastModal.Text == "Ya has iniciado un proceso de baja de cuenta.", "the already requested toast");
        Assert.IsType<MyAccountPage>(await app.Shown());
    }

    [Fact]
    public async Task ACustomerOfNoKnownCategoryOrCountryGetsTheFinalUsersIds()
    {
        // No session is needed: the test calls the profile object directly.
        await app.LogoutAsync();
        // Category "9" is unknown and null is missing; both must fall back to the final user's
        // ids.
        foreach (var category in new[] { "9", null })
        {
            var customer = new bravovan.Model.Customer { Category = category, Privacy = new Rallanix.WSClient.Model.CustomerLoginPrivacy() };
            // DeleteAccountId is set to 31 first, so the wait proves SetInfoFromCustomer changed
            // it to 21 rather than finding it already there.
            await app.Main(() => { CustomerProfile.Instance.DeleteAccountId = 31; CustomerProfile.Instance.SetInfoFromCustomer(customer); });
            await app.WaitFor(() => CustomerProfile.Instance.DeleteAccountId == 21, "the final user's ids for category " + category, 10);
        }
        // Clears the made-up customer from the profile so it does not carry into later tests.
        await app.Main(() => CustomerProfile.Instance.CleanCustomer());
    }

    private async Task<SurveyDeleteAccountModalPage> ConfirmDelete(Action open)
    {
        await app.Main(open);
        var modal = await app.WaitForPage<DeleteAccountModalPage>();
        // Each pass waits for the next step and for Block to clear before pressing: pass 1 waits
        // for Step 2, pass 2 for Step 3, pass 3 for Step 4, giving three presses.
        for (int step = 1; step <= 3; step++)
        {
            await app.WaitFor(() => modal.Step == step + 1 && !modal.Block, "step " + step);
            // SendClicked raises the button's click as a tap would, running its handlers and
            // command.
            await app.Main(() => modal.FindByName<Button>("confirmButton").SendClicked());
        }
        var survey = await app.WaitForPage<SurveyDeleteAccountModalPage>();
        // Wait for the survey view model's Ready flag before the caller reads its questions.
        await app.WaitFor(() => survey.ViewModel.Ready, "the exit survey");
        return survey;
    }

    /// <summary>Taps the survey's radio option with the label.</summary>
    private static void Tap(Element root, string label)
    {
        // Finds the first radio button with that text in the page's logical tree (First throws
        // when none matches) and raises its first gesture recognizer's tap, as a finger would.
        var radio = AppFixture.Tree(root).OfType<Plugin.InputKit.Shared.Controls.RadioButton>().First(r => r.Text == label);
        ((TapGestureRecognizer)radio.GestureRecognizers[0]).SendTapped(radio);
    }

    /// <summary>
    /// Goes to the account page by the given route, then opens the edit page through its command.
    /// </summary>
    private async Task<EditProfilePage> OpenEditProfile(string account)
    {
        await app.Main(() => Shell.Current.GoToAsync(account));
        var page = await app.WaitForPage<MyAccountPage>();
        await app.Main(() => page.ViewModel.GoToEditProfileCommand.Execute(null));
        return await app.WaitForPage<EditProfilePage>();
    }

    /// <summary>
    /// Awaits Save itself rather than a command on the main thread, so the caller resumes only
    /// after validation and any backend call have finished.
    /// </summary>
    private Task Save(Rallanix.ViewModels.PasswordViewModel p, string current, string password, string confirm) => app.Main(async () =>
    {
        p.CurrentPassword.Value = current; p.NewPassword.Value = password; p.ConfirmNewPassword.Value = confirm;
        await p.Save();
    });

    /// <summary>A text of the app's (internal) resources, in the app's culture.</summary>
    private static string R(string name) => (string)typeof(App).Assembly.GetType("Rallanix.Resx.AppResources")
        .GetProperty(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).GetValue(null);

    /// <summary>A fresh customer of the category, a copy of the seeded customer's data.</summary>
    private static Customer NewCustomer(string category)
    {
        var st = BackendServer.Store;
        lock (st.Lock)
        {
            long id = st.NewId();
            // Document is "001", the id's last six digits, "0000" and "Z": id 1234567 gives
            // "0012345670000Z".
            var doc = "001" + (id % 1000000).ToString("D6") + "0000" + "Z";
            // Category "1" gets the customer's three dynamic fields, any other the single seller
            // field; mobile is "505" plus 80000000 plus the id's last seven digits, so id 42 gives
            // "50580000042".
            var c = new Customer
            {
                Id = id, Card = "50599" + id, Category = category, UserName = doc, IdentityCard = doc, Password = "Cliente123",
                Name = "Prueba", Surname = "Perfil", Gender = "F", Birthdate = "1990-05-15T00:00:00", Mail = "p" + id + "@correo.local",
                Mobile = "505" + (80000000 + id % 10000000), Address = "Barrio Central", AddressNumber = "1", Zip = "11001", Country = 558,
                Geo1 = 1, Geo2 = 101, Geo3 = 10101, PointsCharged = 300, Others = true,
                DynamicFields = category == "1" ? new() { ["10"] = "104", ["11"] = "141", ["20"] = "1" } : new() { ["30"] = "1" }
            };
            // Added under the store's lock, the same lock the fixture holds when reading or
            // changing the store.
            st.Data.Customers.Add(c);
            return c;
        }
    }
}
