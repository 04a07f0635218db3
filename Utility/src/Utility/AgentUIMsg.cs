namespace Utility
{
    /// <summary>
    /// Messages that the agent shows to the user.
    /// </summary>
    public static class AgentUIMsg
    {
        public const string PasswordIncorrect = "The password is incorrect.";
    }
}
