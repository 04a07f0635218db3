/*
 * Holds three independent strings for a SOAP request (URL, action and XML) with no checks or
 * defaults, so each is null until set.
 */
using System;

namespace Utility.Model
{
    public class SoapRequestModel
    {
        private string _SoapUrl;
        private string _SoapAction;
        private string _SoapXml;

        /// <summary>
        /// Soap Url
        /// </summary>
        public string SoapUrl
        {
            // Returned exactly as stored; nothing here checks that it is a well-formed URL.
            get
            {
                return _SoapUrl;
            }
            set
            {
                _SoapUrl = value;
            }
        }

        /// <summary>
        /// Soap Action
        /// </summary>
        public string SoapAction
        {
            // No quoting or formatting is applied to the action value.
            get
            {
                return _SoapAction;
            }
            set
            {
                _SoapAction = value;
            }
        }

        /// <summary>
        /// Soap Xml
        /// </summary>
        public string SoapXml
        {
            // The XML is kept as a raw string and is never parsed here.
            get
            {
                return _SoapXml;
            }
            set
            {
                _SoapXml = value;
            }
        }
    }
}
