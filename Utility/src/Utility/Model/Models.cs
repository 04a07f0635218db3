using System;
using System.Collections.Generic;
using Utility.Enums;

namespace Utility.Model
{
    /// <summary>
    /// A named, selectable item.
    /// </summary>
    public class IDModel : ModelBase
    {
        private bool _IsSelected;

        public string Name { get; set; }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }

    public class VolumeKeyProtectorModel
    {
        public string ProtectorID { get; set; }

        public string NumericalPassword { get; set; }
    }

    public class TimeFenceRow
    {
    }

    public class BaseFenceModel
    {
    }

    public class ApplicationInfoModel
    {
    }

    /// <summary>
    /// A job of the job queue; the agent hands it to the service.
    /// </summary>
    [Serializable]
    public class JobInfo
    {
        public string jobId { get; set; } = Guid.NewGuid().ToString();

        public JobName jobName { get; set; }

        public JobType jobType { get; set; }

        public JobStatus jobStatus { get; set; }

        public string jobXml { get; set; }
    }

    /// <summary>
    /// A certificate to install (base64 PKCS#12 data and password) or one read back from the history.
    /// </summary>
    public class CertificateModel
    {
        public string Data { get; set; }

        public string Password { get; set; }

        public string StoreLocation { get; set; }

        public bool scep { get; set; }

        public string GUID { get; set; }

        public string SerialNumber { get; set; }
    }

    /// <summary>
    /// IsBlacklist: 0 blocks the domain names, 1 allows only them.
    /// </summary>
    public class FirewallPolicyModel
    {
        public bool PolicyEnabled { get; set; }

        public int IsBlacklist { get; set; }

        public List<string> DomainNames { get; set; }
    }
}
