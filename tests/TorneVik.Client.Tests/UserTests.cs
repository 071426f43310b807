/*
 * Checks the client's login flow against the shared TestServer. Creating a device user must store
 * the session token that later requests carry. A sign-on login whose token has no account must go
 * on to create one. Answer routes each request by path, and Run turns a callback call into a
 * blocking result by running frames until the callback fires.
 */
using System.Linq;
using TorneVik.Client.Services;
using TorneVik.Common;
using Xunit;

public class UserTests
{
    private static readonly TestServer Server = Client.Server;

    private static UserService Users => Singleton<UserService>.Instance;

    private static Reply Answer(ServerRequest request)
    {
        switch (request.Path)
        {
            case "users":
                var create = Server.Decode<UserCreateRequest>(request.Body);
                // A create request without an email gets a guest user, and its SecretKey is the
                // session token the client should keep.
                return Server.Success(new UserLoginResponse { Id = 7, Name = "Player7", IsGuest = create.Email == null, SecretKey = "session-7" });
            case "me/sessions":
                // This path always reports that the sign-on token has no account, which forces the
                // create path.
                return Server.Failure<UserLoginResponse>(Errors.Sessions.SsoTokenHasNoAccount);
            case "device/open":
                return Server.Success(new OpenResponse { PusherKey = "key" });
            default:
                return new Reply(404, null);
        }
    }

    private static Error Run(System.Action<System.Action<Error>> call)
    {
        Error result = null;
        var finished = false;
        call(error => { result = error; finished = true; });
        Client.RunUntil(() => finished);
        return result;
    }

    [Fact]
    public void ADeviceLoginStoresTheSessionTokenThatLaterRequestsCarry()
    {
        Server.Handler = Answer;
        try
        {
            Assert.Null(Run(done => Users.Create(done)));
            Assert.Equal("session-7", Users.User.SecretKey);

            OpenResponse opened = null;
            Assert.Null(Run(done => Users.Open("push-token", null, (response, error) => { opened = response; done(error); })));

            var open = Server.Requests.Last();
            Assert.Equal("device/open", open.Path);
            // The session token header must match the stored SecretKey, and the signature must
            // check out with the key derived from it.
            Assert.Equal("session-7", open.SessionToken);
            Assert.True(open.SignatureValid);
            Assert.Equal("key", opened.PusherKey);
        }
        finally
        {
            // Logout runs even when an assertion fails, so this test's logged-in user is not left
            // behind.
            Users.Logout();
        }
    }

    [Fact]
    public void ALoginWhoseTokenHasNoAccountGoesOnToCreateOne()
    {
        Server.Handler = Answer;
        var before = Server.Requests.Length;
        try
        {
            Assert.Null(Run(done => Users.LoginOrCreate(SsoType.Facebook, "fb-token", done)));

            // The failed session request comes first, then the create request carrying the same
            // sign-on token.
            Assert.Equal(new[] { "me/sessions", "users" }, Server.Requests.Skip(before).Select(r => r.Path));
            Assert.Equal("fb-token", Server.Decode<UserCreateRequest>(Server.Requests.Last().Body).SsoToken);
            Assert.True(Users.IsLoggedIn);
        }
        finally
        {
            Users.Logout();
        }
    }
}
