using System;
using System.Xml.Serialization;

namespace Utility.Model
{
    /// <summary>
    /// Model for managing proxy settings
    /// </summary>
    [Serializable]
    [XmlRoot("ProxySettings")]
    public class ProxySettingsModel
    {
        /// <summary>
        /// Proxy asEnabled string used for windows serialization 
        /// </summary>
        [XmlElement("ProxyEnabled")]
        public string ProxyEnabledString
        {
            get
            {
                return this.ProxyEnabled.ToString();
            }
            set
            {
                bool enabled = false;
                if (bool.TryParse(value.ToLower(), out enabled))
                {
                    this.ProxyEnabled = enabled;
                }
            }
        }

        private bool _ProxyEnabled;
        /// <summary>
        /// Proxy Enabled bool used for C# UI
        /// </summary>
        [XmlIgnore]
        public bool ProxyEnabled
        {
            get
            {
                return this._ProxyEnabled;
            }
            set
            {
                this._ProxyEnabled = value;
            }
        }

        private string _ProxyType;
        /// <summary>
        /// Gets or sets the type of the proxy.
        /// </summary>
        /// <value>
        /// The type of the proxy.
        /// </value>
        public string ProxyType
        {
            get
            {
                return _ProxyType;
            }
            set
            {
                _ProxyType = value;
            }
        }

        private string _ProxyServer;
        /// <summary>
        /// Gets or sets the proxy server.
        /// </summary>
        /// <value>
        /// The proxy server.
        /// </value>
        public string ProxyServer
        {
            get
            {
                return _ProxyServer;
            }
            set
            {
                _ProxyServer = value;
            }
        }

        private string _ProxyPort;
        /// <summary>
        /// Gets or sets the proxy port.
        /// </summary>
        /// <value>
        /// The proxy port.
        /// </value>
        public string ProxyPort
        {
            get
            {
                return _ProxyPort;
            }
            set
            {
                _ProxyPort = value;
            }
        }
    }
}
