/*
 * Holds the SQL text that DBUtility runs. CreateSchema runs once per process, on the first
 * connection opened, and every other statement relies on the tables and the INBOX view it makes.
 * Parameters are bound from string values, so numbers and statuses reach SQLite as text.
 */
namespace SQLiteUtility
{
    /// <summary>
    /// SQL of the agent and the service.
    /// </summary>
    public static class SQLStatement
    {
        /// <summary>
        /// Every table that the code's SQL names; INBOX is the agent's view of the service's notifications.
        /// </summary>
        public const string CreateSchema = @"
CREATE TABLE IF NOT EXISTS NotificationsNix (Id INTEGER PRIMARY KEY AUTOINCREMENT, Title TEXT, Message TEXT, Type TEXT, IsRead INTEGER, Time TEXT DEFAULT CURRENT_TIMESTAMP);
CREATE VIEW IF NOT EXISTS INBOX AS SELECT Id, Time AS Date, Title AS Subject, Message, 1 - IsRead AS Unread FROM NotificationsNix;
CREATE TABLE IF NOT EXISTS JobQueueNix (jobId TEXT, jobName TEXT, jobType TEXT, jobXml TEXT, jobStatus TEXT);
CREATE TABLE IF NOT EXISTS CertInstallHistoryNix (SerialNumber TEXT, StoreLocation TEXT, SCEP TEXT, GUID TEXT);
CREATE TABLE IF NOT EXISTS RemediationHistoryNIX (SerialNumber TEXT, StoreLocation TEXT, ApplicationType INTEGER, ApplicationID TEXT);
CREATE TABLE IF NOT EXISTS RemediationRevisionNix (TaskID TEXT, RevisionID TEXT);
CREATE TABLE IF NOT EXISTS RemediationRevisionNixReferences (ReferenceID TEXT, RevisionID TEXT);
CREATE TABLE IF NOT EXISTS NixScriptTask (ScriptID TEXT, ScriptTaskID TEXT);
CREATE TABLE IF NOT EXISTS CustomDiscoveryTask (BaseApplicationID TEXT, TaskID TEXT);
CREATE TABLE IF NOT EXISTS TimeStampNix (Id INTEGER PRIMARY KEY);
CREATE TABLE IF NOT EXISTS AppUsageNix (Id INTEGER PRIMARY KEY);
CREATE TABLE IF NOT EXISTS TimeRemainedNix (Id INTEGER PRIMARY KEY);";

        public const string UpdateMessageReadState = "UPDATE NotificationsNix SET IsRead = 1 - @Unread WHERE Id = @Id";

        /// <summary>
        /// The mailbox deletes through these two: all messages, or those whose ids fill {0}.
        /// </summary>
        public const string DeleteAllMessages = "DELETE FROM NotificationsNix";

        /// <summary>
        /// {0} is filled by text substitution, not by binding: the ids "3,5" give WHERE Id IN
        /// (3,5).
        /// </summary>
        public const string DeleteMessagesById = "DELETE FROM NotificationsNix WHERE Id IN ({0})";

        /// <summary>
        /// The caller's parameters are matched by name, so they need not follow the column order
        /// used here.
        /// </summary>
        public const string InsertJob = "INSERT INTO JobQueueNix (jobName, jobType, jobXml, jobStatus, jobId) VALUES (@jobName, @jobType, @jobXml, @jobStatus, @jobId)";

        /// <summary>
        /// jobId has no uniqueness constraint, so every row with that id gets the new status.
        /// </summary>
        public const string UpdateJobStatus = "UPDATE JobQueueNix SET jobStatus = @jobStatus WHERE jobId = @jobId";

        /// <summary>
        /// jobId and jobXml come back as columns 0 and 1.
        /// </summary>
        public const string SelectStoredJobs = "SELECT jobId, jobXml FROM JobQueueNix WHERE jobType = @jobType AND jobStatus = @jobStatus";

        /// <summary>
        /// The literal must equal the status text that callers store; the tests check for
        /// DISPATCHED.
        /// </summary>
        public const string DelJobData = "DELETE FROM JobQueueNix WHERE jobStatus = 'DISPATCHED'";

        public const string CleanTimeStamp = "DELETE FROM TimeStampNix";

        public const string DeleteAppUsageRecord = "DELETE FROM AppUsageNix";

        public const string DelTimeRemainedData = "DELETE FROM TimeRemainedNix";
    }
}
