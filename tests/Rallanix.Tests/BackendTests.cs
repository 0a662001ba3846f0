/*
 * Runs the app's request classes against the in-process backend that the shared fixture starts.
 * Each token lookup must return a value. The login request must tell a wrong password from the
 * right one by answer code and message. A request sent with a session the backend never issued
 * must still succeed once a user has logged in through the app.
 */
using bravovan.CustomerArea.Request;
using Rallanix.DynamicResources;

namespace Rallanix.Tests;

/// <summary>The token flow of each service against the backend replacement, and the session renewal.</summary>
[Collection(AppCollection.Name)]
public class BackendTests(AppFixture app)
{
    [Fact]
    public async Task EveryServiceGivesAToken()
    {
        // Each service gets its own token lookup, so a failure names the service whose token flow
        // broke.
        Assert.NotNull(await TokenResource.Instance.SearchCustomerAreaToken());
        Assert.NotNull(await TokenResource.Instance.SearchTerminalTokens());
        Assert.NotNull(await TokenResource.Instance.SearchBackOfficeToken());
        Assert.NotNull(await TokenResource.Instance.SearchAlianzasToken());
    }

    [Fact]
    public async Task LoginChecksThePassword()
    {
        var session = await TokenResource.Instance.SearchCustomerAreaToken();
        // Both attempts share one session token, so only the password differs. A nonzero answer
        // code means failure and 0 means success.
        var wrong = await new LoginRQ { Session = session, Username = AppFixture.CustomerDocument, Password = "Nope1234" }.Send();
        Assert.NotEqual(0, wrong.AnswerCode);
        Assert.Equal("La contraseña es incorrecta", wrong.Message);
        var right = await new LoginRQ { Session = session, Username = AppFixture.CustomerDocument, Password = AppFixture.CustomerPassword }.Send();
        Assert.Equal(0, right.AnswerCode);
        Assert.Equal(AppFixture.CustomerDocument, right.Customer.IdentityCard);
    }

    [Fact]
    public async Task AnInvalidSessionIsRenewedOnceWithTheKeptCredentials()
    {
        await app.LoginAsync(AppFixture.CustomerDocument, AppFixture.CustomerPassword);
        // "expired" is not a session the backend issued. The call answers 0 with the logged-in
        // customer only if the request layer gets a new session with the credentials kept from the
        // login above.
        var response = await new GetCustomerRQ { Session = "expired" }.Send();
        Assert.Equal(0, response.AnswerCode);
        Assert.Equal(AppFixture.CustomerDocument, response.Customer.IdentityCard);
    }
}
