/*
 * Gives the version of the assembly containing VersionClass as dotted text.
 */
namespace NixUtility.Settings
{
    public static class VersionClass
    {
        public static string Version
        {
            get { return typeof(VersionClass).Assembly.GetName().Version.ToString(); }
        }
    }
}
