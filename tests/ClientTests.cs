using System;
using Utility.Common;
using Xunit;

public class ClientTests
{
    [Fact]
    public void AdminPasswordDecryptsOnlyWithItsKey()
    {
        string cipher = UIUtility.Controls.MD5.EncryptString("s3cret", AppConst.PwdKey);
        Assert.DoesNotContain("s3cret", cipher);
        Assert.Equal("s3cret", UIUtility.Controls.MD5.DecryptString(cipher, AppConst.PwdKey));
        string wrong;
        try { wrong = UIUtility.Controls.MD5.DecryptString(cipher, "other key"); }
        catch (Exception) { wrong = null; }
        Assert.NotEqual("s3cret", wrong);
    }
}
