/*
 * Tests conversion of strings and lists to a target type, including nullable types, enums and
 * generic lists, and checks the error raised when a conversion fails.
 */
using System;
using System.Collections.Generic;
using TorneVik.Common;
using Xunit;

public class TypeUtilityTests
{
    [Fact]
    public void ChangesStringsAndListsToTheTargetType()
    {
        Assert.Equal(5, TypeUtility.ChangeType("5", typeof(int?)));
        // An empty string becomes null for a nullable target instead of failing.
        Assert.Null(TypeUtility.ChangeType("", typeof(int?)));
        Assert.Equal(SsoType.Google, TypeUtility.ChangeType("Google", typeof(SsoType)));
        // Each element is converted on its own, so an int and a string both become long.
        Assert.Equal(new List<long> { 1, 2 }, TypeUtility.ChangeType(new object[] { 1, "2" }, typeof(List<long>)));
    }

    [Fact]
    public void AFailedChangeNamesTheValueAndTypes()
    {
        // The failure is wrapped in a plain Exception whose message quotes the value, and the
        // FormatException is kept as InnerException.
        var e = Assert.Throws<Exception>(() => TypeUtility.ChangeType("abc", typeof(int)));
        Assert.Contains("'abc'", e.Message);
        Assert.IsType<FormatException>(e.InnerException);
    }
}
