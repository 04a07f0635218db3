using System;
using System.Collections.Generic;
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

    /// <summary>
    /// Sends the Sending jobs that were stored while the service or the server could not be reached.
    /// </summary>
    public static void SendStoredJobs()
    {
        try
        {
            var jobs = (List<JobInfo>)DBUtility.ExecuteQuery(SQLStatement.SelectStoredJobs, new[] { "@jobType", "@jobStatus" },
                new[] { JobType.Sending.ToString(), JobStatus.SCHEDULED.ToString() }, reader =>
                {
                    var stored = new List<JobInfo>();
                    while (reader.Read())
                        stored.Add(new JobInfo { jobId = reader["jobId"] as string, jobXml = reader["jobXml"] as string, jobType = JobType.Sending });
                    return stored;
                });
            jobs.ForEach(job => AddJob(job, true));
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }
}
