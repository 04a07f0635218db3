// Stand-in for the hidden-string store of the product: it decodes nothing and returns null for
// every id, so code that needs a hidden string stops short of it.
public static class StringDecryptor
{
    public static string GetString(int id) => null;
}
