/*
 * Builds the newline-separated request message and verifies that its signature is a Base64
 * HMAC-SHA256 keyed by the fixed shared prefix plus the uppercased token.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using TorneVik.Common;
using Xunit;

public class RequestSigningUtilityTests
{
    [Fact]
    public void SignsTheMessageWithHmacOfTheUppercasedKey()
    {
        var message = RequestSigningUtility.BuildMessageString("get", "users", "?a=1", false, new byte[] { 1, 2, 9 }, 2);
        // The method is uppercased, a leading slash is added to the path, the "?" is dropped from
        // the query, and only the first 2 body bytes are written as dashed hex.
        Assert.Equal("GET\n/users\na=1\n01-02", message);

        var signature = RequestSigningUtility.ComputeSignature(RequestSigningUtility.DeriveSigningKey("token"), message);

        // Recomputes the expected signature independently from the prefix and the uppercased
        // token.
        using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes("YOUR_SHARED_SECRETTOKEN")))
            Assert.Equal(Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(message))), signature);
        // Because the token is uppercased when the key is derived, "token" and "TOKEN" produce the
        // same signature.
        Assert.Equal(signature, RequestSigningUtility.ComputeSignature(RequestSigningUtility.DeriveSigningKey("TOKEN"), message));
    }

    [Fact]
    public void MarksObfuscatedPayloadsAndSignsNoBodyWhenThereIsNone()
    {
        // A null query gives an empty line, and with the flag set a fixed marker word replaces the
        // body, so the body bytes are never read.
        Assert.Equal("POST\n/a\n\nobfuscated", RequestSigningUtility.BuildMessageString("post", "/a", null, true, null, 5));
    }
}
