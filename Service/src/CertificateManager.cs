/*
 * Removes installed certificates tied to given revisions or tasks, and installs new certificates
 * while recording each one in a local SQLite history. SyncCertificates picks a query by
 * certificate type and binds the ids as generated parameters. ReadCertificateHistory turns the
 * matching rows into models, which are then split by store location. Current-user certificates go
 * to a PowerShell script. Machine certificates are deleted from the LocalMachine store and their
 * serials from CertInstallHistoryNix. ImportCertificate installs into the parsed store and then
 * writes the serial to that history table.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using LoggerdotNET;
using Utility;
using Utility.Enums;
using Utility.Model;

public sealed class CertificateManager
{
    #region CertificateHistory

    /// <summary>
    /// An unknown type yields an empty query, so nothing is read or removed; all exceptions from
    /// the database calls or store removal reach the caller.
    /// </summary>
    public static void SyncCertificates(CertificateType certType, string[] revisionIds, string[] taskIds)
    {
        string query = GetCertificateHistoryQuery(certType);
        if (!string.IsNullOrWhiteSpace(query)) // type should be valid
        {
            // Each id gets its own placeholder, so values are bound and never spliced into SQL;
            // for example two revisions become "@r0,@r1", which replaces @p1 in the query text.
            string[] revisionParameters = revisionIds.Select((s, i) => "@r" + i).ToArray();
            string[] taskParameters = taskIds.Select((s, i) => "@t" + i).ToArray();
            query = query.Replace("@p1", string.Join(",", revisionParameters)).Replace("@p2", string.Join(",", taskParameters));
            // Every revision and task parameter is bound even when the chosen query uses only @p1
            // (ProfileCert) or only @p2 (ScriptCert, Discovery); @p0 carries the numeric value of
            // the certificate type.
            var certList = SQLiteUtility.DBUtility.ExecuteQuery(query, new[] { "@p0" }.Concat(revisionParameters).Concat(taskParameters).ToArray(),
                new[] { ((int)certType).ToString() }.Concat(revisionIds).Concat(taskIds).ToArray(), ReadCertificateHistory) as List<CertificateModel>;
            if (certList != null && certList.Count > 0)
            {
                // Rows are matched on the exact text "CurrentUser"; any other stored value,
                // including one that is not a valid store name, falls into the machine group.
                var certsToRemoveUser = certList.Where(m => m.StoreLocation.Equals(StoreLocation.CurrentUser.ToString()));
                var certsToRemoveMachine = certList.Except(certsToRemoveUser).ToList();

                if(certsToRemoveUser != null && certsToRemoveUser.Count() > 0)
                    Notifier.RunPowerShellScripts(string.Join(",", certsToRemoveUser.Select(m => m.SerialNumber)), string.Empty, "PowerShell");

                if (certsToRemoveMachine != null && certsToRemoveMachine.Count() > 0)
                {
                    RemoveCertificatesFromStore(certsToRemoveMachine);
                    RemoveCertificatesBySerial(certsToRemoveMachine.Select(m => m.SerialNumber).ToList());
                }
            }
        }
    }

    /// <summary>
    /// Returns an empty string for any type other than the three handled cases, which
    /// SyncCertificates treats as nothing to do.
    /// </summary>
    static string GetCertificateHistoryQuery(CertificateType certType)
    {
        string query = string.Empty;
        switch (certType)
        {
            case CertificateType.ProfileCert:
                query = @"SELECT SerialNumber, StoreLocation FROM RemediationHistoryNIX WHERE ApplicationType=@p0 AND ApplicationID IN (SELECT TaskID FROM RemediationRevisionNix WHERE RevisionID IN (SELECT ReferenceID FROM RemediationRevisionNixReferences WHERE RevisionID IN (@p1)))";
                break;
            case CertificateType.ScriptCert:
                query = @"SELECT SerialNumber, StoreLocation FROM RemediationHistoryNIX WHERE ApplicationType=@p0 AND ApplicationID IN (SELECT ScriptID FROM NixScriptTask WHERE ScriptTaskID IN (@p2))";
                break;
            case CertificateType.Discovery:
                query = @"SELECT SerialNumber, StoreLocation FROM RemediationHistoryNIX WHERE ApplicationType=@p0 AND ApplicationID IN (SELECT BaseApplicationID FROM CustomDiscoveryTask WHERE TaskID IN (@p2))";
                break;
        }
        return query;
    }

    public static void ImportCertificate(CertificateModel model)
    {
        try
        {
            StoreLocation storeLocation;
            if (model != null && !String.IsNullOrWhiteSpace(model.Data) && Enum.TryParse<StoreLocation>(model.StoreLocation, out storeLocation))
            {
                // The certificate is built only to read its serial number; bad Base64 or a wrong
                // password throws here, before anything is installed or recorded.
                X509Certificate2 cert = new X509Certificate2(Convert.FromBase64String(model.Data), model.Password, X509KeyStorageFlags.PersistKeySet);

                if (storeLocation == StoreLocation.CurrentUser) //install in the user's profile
                {
                    //base64 string, password
                    Notifier.RunPowerShellScripts(model.Data, model.Password, "InstallCertificateCurrentUser");
                }
                else //install in the machine store
                {
                    UtilityClass.InstallCertificate(model.Data, model.Password, StoreLocation.LocalMachine);
                }

                //insert to certificates history table
                InsertToCertificateHistory(cert.SerialNumber, storeLocation.ToString(), model.scep, model.GUID);
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    internal static void RemoveCertificatesBySerial(List<string> serialNumbers)
    {
        if (serialNumbers != null && serialNumbers.Count > 0)
        {
            // Same per-value parameter scheme as SyncCertificates: three serials become
            // "@Serial0,@Serial1,@Serial2" inside the IN list.
            string[] parameters = serialNumbers.Select((s, i) => "@Serial" + i).ToArray();
            string query = string.Format(@"DELETE FROM CertInstallHistoryNix WHERE SerialNumber IN ({0})", string.Join(",", parameters));
            SQLiteUtility.DBUtility.ExecuteQueryForUpdate(query, parameters, serialNumbers.ToArray());
        }
    }

    static void RemoveCertificatesFromStore(List<CertificateModel> certificates)
    {
        if (certificates != null && certificates.Count > 0)
        {
            foreach (CertificateModel certificate in certificates)
            {
                // Always targets LocalMachine regardless of each model's StoreLocation, since only
                // machine-store certificates are passed in.
                UtilityClass.DeleteCertificate(certificate.SerialNumber, StoreLocation.LocalMachine);
            }
        }
    }

    static void InsertToCertificateHistory(string serialNumber, string storeLocation, bool scep, string GUID)
    {
        string[] parameters = new string[]
                              {
                                  "@SerialNumber",
                                  "@StoreLocation",
                                  "@SCEP",
                                  "@GUID"
                              };
        string[] parameterValues = new string[]
                              {
                                  serialNumber,
                                  storeLocation,
                                  scep.ToString(),
                                  GUID
                              };
        // The NOT EXISTS guard makes a repeated import of the same serial, store, SCEP flag and
        // GUID a no-op instead of a duplicate row.
        SQLiteUtility.DBUtility.ExecuteQueryForUpdate(@"INSERT INTO CertInstallHistoryNix (SerialNumber, StoreLocation, SCEP, GUID) SELECT @SerialNumber, @StoreLocation, @SCEP, @GUID WHERE NOT EXISTS(SELECT * FROM CertInstallHistoryNix WHERE SerialNumber = @SerialNumber AND StoreLocation = @StoreLocation AND SCEP = @SCEP AND GUID = @GUID)", parameters, parameterValues);
    }

    /// <summary>
    /// Used as the reader callback for ExecuteQuery; it returns a List&lt;CertificateModel&gt;
    /// typed as object, which SyncCertificates casts back.
    /// </summary>
    static object ReadCertificateHistory(SQLiteDataReader reader)
    {
        List<CertificateModel> certList = new List<CertificateModel>();
        try
        {
            if (reader != null)
            {
                while (reader.Read())
                {
                    // Column 0 is SerialNumber and column 1 is StoreLocation, matching the SELECT
                    // order in GetCertificateHistoryQuery.
                    string serialNumber = reader.GetValue(0).ToString();
                    string storeLocation = reader.GetValue(1).ToString();

                    certList.Add(new CertificateModel
                                 {
                                     SerialNumber = serialNumber,
                                     StoreLocation = storeLocation
                                 });
                }
            }
        }
        catch (Exception ex)
        {
            // A read error is logged and the rows read so far are still returned.
            Logger.LogException(ex);
        }

        return certList;
    }

    #endregion CertificateHistory
}
