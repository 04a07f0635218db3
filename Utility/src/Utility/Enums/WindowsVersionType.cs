namespace Utility.Enums {
    /// <summary>
    /// Unknown is 0 and therefore the value of an unset field.
    /// </summary>
    public enum WindowsVersionType {
        Unknown,
        Windows_10,
        Windows_8,
        Windows_7
    }
}
