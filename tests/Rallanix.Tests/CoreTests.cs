/*
 * Checks the rules the app's classes keep without going through its pages. These cover validation
 * of password, document and email entries, the cart's counts and point totals, the answer codes a
 * request returns when there is no network or nothing listens, and loading configuration with no
 * file. The cart test runs on the main thread through the fixture. The two network tests change
 * process-wide state (connectivity, the backend server) and restore it in finally, so later tests
 * in the shared collection see the normal setup.
 */
using bravovan.CustomerArea.Request;
using Rallanix.Exceptions;
using Rallanix.Model.Entry;
using Rallanix.Model.PrizeCatalog;
using Xamarin.Essentials;

namespace Rallanix.Tests;

/// <summary>The rules the jobs rest on: field validation, cart totals, the answer codes of a failed call.</summary>
[Collection(AppCollection.Name)]
public class CoreTests(AppFixture app)
{
    /// <summary>
    /// Each failing case breaks exactly one rule, so a failure points to that rule. ShowRequired
    /// must be true exactly when the value is invalid.
    /// </summary>
    [Theory]
    [InlineData("Abcdefg1", true)]
    [InlineData("Abcdef1", false)]   // shorter than 8
    [InlineData("abcdefg1", false)]  // no upper case
    [InlineData("ABCDEFG1", false)]  // no lower case
    [InlineData("Abcdefgh", false)]  // no digit
    [InlineData("", false)]          // required
    public void PasswordRules(string value, bool valid)
    {
        var entry = new PasswordEntry { Required = true, Value = value };
        Assert.Equal(valid, entry.Validate());
        Assert.Equal(!valid, entry.ShowRequired);
    }

    /// <summary>
    /// Both a 14-character document without dashes and a 7-digit payer id pass. The dashed form
    /// fails, and so does a 14-character one ending in a digit instead of a letter.
    /// </summary>
    [Theory]
    [InlineData("0011505900001A", true)]
    [InlineData("1234567", true)]          // payer id
    [InlineData("001-150590-0001A", false)]
    [InlineData("00115059000012", false)]
    public void NicaraguaDocument(string value, bool valid)
    {
        var entry = new DocumentEntry { Required = true, Type = DocumentEntry.DocumentType.NICARAGUA_DOCUMENT, Value = value };
        Assert.Equal(valid, entry.Validate());
    }

    [Theory]
    [InlineData("maria@example.com", true)]
    [InlineData("maria@example", false)]
    [InlineData("maria example.com", false)]
    public void EmailFormat(string value, bool valid)
    {
        var entry = new EmailEntry { Required = true, Value = value };
        Assert.Equal(valid, entry.Validate());
    }

    [Fact]
    public async Task CartTotalsFollowQuantitiesAndPromotions()
    {
        // Cart.Current is shared by the whole app, so the test clears it at the start and again at
        // the end.
        await app.Main(() =>
        {
            var cart = Cart.Current;
            cart.CleanCart();
            var plain = new Prize { Id = 1, Points = 300, Stock = 10 };
            // A promotion of 0.2 takes 20% off, so 1000 points count as 800 in the totals below.
            var promoted = new Prize { Id = 2, Points = 1000, Stock = 10, HasPromotion = true, Kind = 33, Promotion = 0.2 };
            cart.Add(new PrizeCart { Prize = plain, Quantity = 1 });
            // Adding the same prize again merges into its line: 2 lines, 3 units, and 300 * 2 +
            // 800 = 1400 points.
            cart.Add(new PrizeCart { Prize = plain, Quantity = 1 });
            cart.Add(new PrizeCart { Prize = promoted, Quantity = 1 });
            Assert.Equal(2, cart.Items.Count);
            Assert.Equal(3, cart.ItemsInKart);
            Assert.Equal(300 * 2 + 800, cart.TotalPointsInKart);
            // Removing by prize drops the whole line, both units, leaving only the promoted 800.
            cart.Remove(plain);
            Assert.Equal(800, cart.TotalPointsInKart);
            Assert.True(cart.CanCheckout);
            cart.CleanCart();
            Assert.False(cart.CanCheckout);
        });
    }

    [Fact]
    public async Task NoInternetAnswers4444()
    {
        // This switches off network access for the whole process. The finally block turns it back
        // on so other tests still reach the backend.
        Connectivity.SetNetworkAccess(NetworkAccess.None);
        try
        {
            var response = await new SynchroRQ { Kind = "1", CampaignId = 1 }.Send();
            Assert.Equal(4444, response.AnswerCode);
            Assert.Equal("No hay conexión a internet", response.Message);
        }
        finally
        {
            Connectivity.SetNetworkAccess(NetworkAccess.Internet);
        }
    }

    [Fact]
    public async Task NothingListeningAnswers666()
    {
        // The network still counts as up, so the request fails when it tries to connect. That
        // gives 666 rather than the 4444 of the test above. StartBackendAsync in finally starts a
        // new server because StopBackendAsync cleared the field.
        await app.StopBackendAsync();
        try
        {
            var response = await new SynchroRQ { Kind = "1", CampaignId = 1 }.Send();
            Assert.Equal(666, response.AnswerCode);
        }
        finally
        {
            await app.StartBackendAsync();
        }
    }

    [Fact]
    public void MissingSettingsFileIsNoConfiguration()
    {
        // Passing null stands for having no settings file.
        Assert.Throws<NoConfigurationException>(() => Rallanix.Configuration.Configuration.Load(null));
    }
}
