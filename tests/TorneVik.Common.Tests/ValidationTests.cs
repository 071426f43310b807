/*
 * Checks that request validation collects every problem it finds, in a fixed order, rather than
 * stopping at the first one.
 */
using TorneVik.Common;
using Xunit;

public class ValidationTests
{
    [Fact]
    public void LoginRequestReportsEachFaultItFinds()
    {
        Assert.True(new UserLoginRequest { Email = "ann@example.com", Password = "x" }.IsValid().IsValid);

        var result = new UserLoginRequest { Email = "not-an-address", SsoType = SsoType.Facebook }.IsValid();

        Assert.False(result.IsValid);
        // The email fault comes before the SSO fault. Choosing Facebook without a token fails the
        // SSO check.
        Assert.Equal(new[] { Errors.Users.InvalidEmailAddress.Message, Errors.Sessions.SsoTokenInvalid.Message }, result.Messages);
    }

    [Fact]
    public void PurchaseCreateRequestNeedsReceiptOnlyForGoogleCheckout()
    {
        // GoogleCheckout with no receipt data and no signature gives one message for each missing
        // field.
        Assert.Equal(2, new BasePurchaseCreateRequest { Store = PlatformStore.GoogleCheckout }.IsValid().Messages.Count);
        Assert.True(new BasePurchaseCreateRequest { Store = PlatformStore.GoogleCheckout, StoreReceiptData = "d", StoreReceiptSignature = "s" }.IsValid().IsValid);
    }
}
