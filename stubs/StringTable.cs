// Stand-in for the hidden-string store of the product's agent: it decodes nothing and returns null
// for every id, so code that needs a hidden string stops short of it.
public static class StringTable
{
    public static string Lookup(int id) => null;
}
