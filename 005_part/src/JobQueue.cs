using System;
using LoggerdotNET;
using SQLiteUtility;
using Utility.Enums;
using Utility.Model;

/// <summary>
/// Keeps jobs in the jobs table; sends the jobs of type Sending to the server.
/// </summary>
public sealed class JobQueue
{
    /// <summary>
    /// isStored: the job is in the table already.
    /// </summary>
    public static void AddJob(JobInfo job, bool isStored)
    {
        try
        {
            if (!isStored)
            {
                DBUtility.ExecuteQueryForUpdate(SQLStatement.InsertJob,
                    new[] { "@jobName", "@jobType", "@jobXml", "@jobStatus", "@jobId" },
                    new[] { job.jobName.ToString(), job.jobType.ToString(), job.jobXml, job.jobStatus.ToString(), job.jobId });
            }

            if (job.jobType == JobType.Sending && ReportClient.Post(job.jobXml))
            {
                job.jobStatus = JobStatus.DISPATCHED;
                DBUtility.ExecuteQueryForUpdate(SQLStatement.UpdateJobStatus, new[] { "@jobStatus", "@jobId" }, new[] { job.jobStatus.ToString(), job.jobId });
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }
}
