namespace Utility.Enums {
    /// <summary>
    /// Implicit values run 0 to 5; reordering changes any stored number.
    /// </summary>
    public enum CertificateType {
        CERT_ALL,
        CERT_SCEP,
        CERT_GUID,
        ProfileCert,
        ScriptCert,
        Discovery
    }
}
