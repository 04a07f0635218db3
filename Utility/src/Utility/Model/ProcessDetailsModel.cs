using System;

namespace Utility.Model
{
    /// <summary>
    /// Model for managing process details
    /// </summary>
    [Serializable]
    public class ProcessDetailsModel 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProcessDetailsModel"/> class.
        /// </summary>
        /// <param name="_name">Name of the process.</param>
        /// <param name="_packageName">Name of the package.</param>
        /// <param name="_type">Type of the process.</param>
        /// <param name="_pid">Process Id</param>
        /// <param name="_uid">UId</param>
        public ProcessDetailsModel(string _name, string _packageName, string _type, int _pid, String _uid)
        {
            this.pid = _pid;
            this.uid = _uid;
            this.name = _name;
            this.packageName = _packageName;
            this.type = _type;
        }

        /// <summary>
        /// Gets or sets the pid.
        /// </summary>
        public int pid { get; set; }

        /// <summary>
        /// Gets or sets the uid.
        /// </summary>
        public string uid { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// Gets or sets the name of the package.
        /// </summary>
        public string packageName { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public string type { get; set; }
        
    }
}
