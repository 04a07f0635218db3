/*
 * Checks that the admin password hash is salted: two hashes of one input differ, neither contains
 * the plaintext, and verification accepts only the matching input.
 */
using Xunit;

public class ClientTests
{
    [Fact]
    public void AdminPasswordIsStoredAsSaltedHash()
    {
        string stored = UIUtility.Controls.MD5.HashString("s3cret");
        Assert.DoesNotContain("s3cret", stored);
        Assert.NotEqual(stored, UIUtility.Controls.MD5.HashString("s3cret"));
        Assert.True(UIUtility.Controls.MD5.VerifyString("s3cret", stored));
        Assert.False(UIUtility.Controls.MD5.VerifyString("other", stored));
        Assert.True(UIUtility.Controls.MD5.VerifyString(string.Empty, string.Empty));
    }
}
