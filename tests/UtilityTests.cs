/*
 * Xunit tests that exercise the utility library end to end: unit conversion, token parsing,
 * hashing, gzip compression, a flattened XML view, enum lookup, registry and certificate-store
 * writes, settings files, the job database and the service pipe. Several tests change shared
 * machine state, including the registry, the current user's certificate store, the job table and a
 * temp settings file, which is why the assembly turns test parallelization off. The service-mode
 * test writes under HKEY_LOCAL_MACHINE, and the screen test reads the primary display, so the
 * suite needs an elevated desktop session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography.X509Certificates;
using System.Xml.Serialization;
using Microsoft.Win32;
using SQLiteUtility;
using Utility;
using Utility.Enums;
using Utility.Model;
using Utility.Settings;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class UtilityTests
{
    /// <summary>
    /// PKCS#12 bundle in Base64, passed unchanged to InstallCertificate; CertificateSerial is the
    /// hex serial that InStore and DeleteCertificate look up to find it again.
    /// </summary>
    internal const string CertificatePfx = "MIIF+QIBAzCCBb8GCSqGSIb3DQEHAaCCBbAEggWsMIIFqDCCAqcGCSqGSIb3DQEHBqCCApgwggKUAgEAMIICjQYJKoZIhvcNAQcBMBwGCiqGSIb3DQEMAQMwDgQIdcWVGzkqU0oCAggAgIICYPcMP6RPiUaBsFE5dNT3fBOQyPWdvJDBFeegQmyg97yoo0l5DeBVUaxuMj4RfQJ4G4T+nNdH6hFwJDsut3GhI1lOe11496TkEJXKf7oqlY9tim+c5doAs7VDIGb0cYCxIjICyxV4U6IThCB4bg8m6YUIY31PsvZDg2DhrCG1otbNLOdl50SL9s+UOqmfXOkIkyh07q6lxU5cwh64gPzBGHV+37rSkny2OZwoAYMii1hjaAimbJSHF9VThYW9mSD7F/uwj3AHglBP5g7kgyF/idLoohnZ4KnVRfgniJVYe6kqNUdzW7SFo4N5ckPDA/yw4tuGGE+NKWFEpsnH5vuvboDRx3TsIS57yiWCtZGCIyCsVAvChrAbLUjEo0n4wKAo8MAr0F1QRSMgiiKJMISdiisZSzpX/jeRZ2fjlA+QFD5Mqaqvz4AQvsE0+uSW8FYh0mJmJDKLyCE/eLc+HE+FmOJmikRWttOBuZhthk3JJyzfXhnaF9eTaXuppqhYRYOw+3UYhqIZO6x4Urj7+e95uw1+dqyb0OJKRGJssgnQcFy7n+5NcnBMcHMPxFzZG2J30kn6Ucz8JFOtVGRKTJZtZ1vh+PyrXCMYA7dOVd2FgfVPA+ESYjWbhlB6xTnP6AgTbj+cC8TJvjiCFwEv+/4OQXkJTKlsFOvhezHyaGqvZ61TrVG/yIgmuS3UT1U1YPmT8SjXPjUImCTAwNnOAeK34fHjCB0/huGxWnw/lUes2227sLG8qIHWXoGu0r62yhz6SPRecDJzg0MWUBkwExs8anMy3Wh1dcxzSOAmhQ2uW3+WMIIC+QYJKoZIhvcNAQcBoIIC6gSCAuYwggLiMIIC3gYLKoZIhvcNAQwKAQKgggKmMIICojAcBgoqhkiG9w0BDAEDMA4ECIKkKk4aZ/wIAgIIAASCAoDb2hH046Tn5ojHNNYAgx/VpU2XQTjXTnoWTYGaEVvtDlsGCLx01Q2TwcF0dFu3j2IjWHsFIwMPBZylF1n8go0l3B/XZk6zTW3Nkf2XirMTog2XWFtAmhlWQeJCyWflbPIjiMNpYugcQ1Qddbv08GlhKH0TMUg44g6HlEba8eUKk3ZATRgUvZBi/vLG1fosjaHQaYkAp552R+QWbn3GeFbaHAQ1HJCX8677j6Lx9n30QvKMV6mvnF2vfz00nRt4iOcOg/KDGaPOFgDjXUp8U/UZ93nzJzaaFaTAR+tdVq5uwzamOgMBQw+YRKRhUuQgkmfIBsbA6ItMZ6LEF97Kk/Bqoo80aDJGEEIj1uBbdOyVBiQuGu26tSTh6QvdIVJKfMhypSO7hDTqoZ2TAO3Hh/6r6EaNuV02NZgJy1tRiD6/tDb2+Eu30B3CwgrWxBWX4uEq5DKvkhuUVVGldhG1AMUXUvi2hwQOaKn+Y+2dZonXFygqmP0ZsYCvKE+rYGdg4hmO5hDK+wie5+tBUegZDIBnGPYU5THO1ZW45nlSZHmtFIQhSMQTwggGMbwbRX0FSUEccmx6PMiyL6n69UGv3A0iNj6L9T6YH7q3Ar4aiuhvj+oyrY28tSY+lcRt1toyC1FunizrimNvhThDHnbPgpDcY4Cfap7w24warvlWa0sYjWc6esJyaqWh1bBrtGDdYEbs3c38gai4qXkhqwBZMy+QoYHbb4vynnIkp2mDn+svvSglapViN9GOWfVplYj1OldpCpfqD3eU9q3l2GTsuIWhqugozoQIggxtDu9IJDgETgpFKWGuRWMDt8f1MnA5p7PqtEYlyNXq5H6kifZj291XMSUwIwYJKoZIhvcNAQkVMRYEFHhfvqvgYk1/4R53H7ubXlYz8VZTMDEwITAJBgUrDgMCGgUABBTBGvoCBaIU7jsYbGIJXeAa7eJEIgQIk0vdEa05pekCAggA";
    internal const string CertificateSerial = "1E6AA0428CD8020D06B07EA1E2E3862AB3D7DF9B";

    /// <summary>
    /// Reports whether the test certificate sits in the Personal (My) store at the given location;
    /// passing false for validOnly counts the certificate even if its chain does not validate.
    /// </summary>
    internal static bool InStore(StoreLocation location)
    {
        var store = new X509Store(StoreName.My, location);
        store.Open(OpenFlags.ReadOnly);
        bool found = store.Certificates.Find(X509FindType.FindBySerialNumber, CertificateSerial, false).Count > 0;
        store.Close();
        return found;
    }

    [Fact]
    public void DataUnitsConvertToBytesAndNames()
    {
        // The factor is 1024 per step: 1.5 × 1024 × 1024 = 1572864, and 2 × 1024³ = 2147483648,
        // which only fits because the result is a long.
        Assert.Equal(1572864L, UtilityClass.ConvertToBytes(1.5, DataUnit.MB));
        Assert.Equal(2147483648L, UtilityClass.ConvertToBytes(2, DataUnit.GB));
        // KB is not converted and yields 0, just as GetDataUnitType gives it no name.
        Assert.Equal(0L, UtilityClass.ConvertToBytes(5, DataUnit.KB));
        Assert.Equal("GB", UtilityClass.GetDataUnitType((int)DataUnit.GB));
        Assert.Equal(string.Empty, UtilityClass.GetDataUnitType((int)DataUnit.KB));
    }

    [Fact]
    public void ParseTokenNeedsFiveFields()
    {
        // The token is Base64 of colon-separated fields; display name is the second and device ID
        // the fifth, so a display name containing spaces survives.
        OAuthModel model = UtilityClass.ParseToken(UtilityClass.Base64Encode("user:Display Name:a@b.c:cust:dev"));
        Assert.Equal("Display Name", model.DisplayName);
        Assert.Equal("dev", model.DeviceID);
        // Four fields, text that is not Base64, and blank input each return null rather than
        // throwing.
        Assert.Null(UtilityClass.ParseToken(UtilityClass.Base64Encode("user:Display:a@b.c:cust")));
        Assert.Null(UtilityClass.ParseToken("not base64!"));
        Assert.Null(UtilityClass.ParseToken(" "));
    }

    [Fact]
    public void HashAndCompressionKeepTheData()
    {
        // Lowercase hex of the MD5 digest of "abc", the standard test value.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", UtilityClass.ComputeHash("abc"));
        byte[] data = System.Text.Encoding.UTF8.GetBytes(new string('x', 5000));
        var output = new MemoryStream();
        // Round trip: CompressData output must be a gzip stream that GZipStream can inflate back
        // to the 5000 original bytes.
        using (var gzip = new GZipStream(new MemoryStream(UtilityClass.CompressData(data)), CompressionMode.Decompress))
            gzip.CopyTo(output);
        Assert.Equal(data, output.ToArray());
    }

    [Fact]
    public void DomViewKeysNestedAndSelfClosingElements()
    {
        var values = new Dictionary<string, List<string>>();
        // Text before the XML declaration is skipped, and each key is the element names
        // concatenated from the root, so <r><c><d> becomes "rcd"; repeated elements add list
        // entries in document order.
        UtilityClass.DomView(values, "junk<?xml version=\"1.0\"?><r><a/><b>1</b><b>2</b><c><d>x</d></c><e></e></r>");
        // Self-closing <a/> and empty <e></e> both store a null entry.
        Assert.Equal(new List<string> { null }, values["ra"]);
        Assert.Equal("2", UtilityClass.GetKeyValue(values, "rb", 1));
        Assert.Equal("x", UtilityClass.GetKeyValue(values, "rcd", 0));
        // An index past the end of a key's list gives an empty string, while an unknown key gives
        // null.
        Assert.Equal(string.Empty, UtilityClass.GetKeyValue(values, "rb", 2));
        Assert.Null(values["re"][0]);
        Assert.Null(UtilityClass.GetKeyValue(values, "missing"));
        values.Clear();
        // Parsing again after Clear must produce fresh keys, so DomView keeps no state of its own
        // between calls.
        UtilityClass.DomView(values, "<r><b>3</b></r>");
        Assert.Equal("3", UtilityClass.GetKeyValue(values, "rb", 0));
    }

    [Fact]
    public void ServerPathTakesPrefixAndVerifyPage()
    {
        var settings = new NixSettings { ServerPath = "mdm.example/api" };
        Assert.Equal("http://mdm.example/api/", UtilityClass.GetServerPath(settings));
        settings.UseHttps = true;
        settings.ServerPath = "mdm.example/";
        // An existing trailing slash is not doubled before the verify page is appended.
        Assert.Equal("https://mdm.example/VerifyServer.ashx", UtilityClass.GetServerPath(settings, true));
    }

    [Fact]
    public void EnumValueOfReadsDescriptionsThenNames()
    {
        // The Description text is matched first; "WPA2" alone throws below, so a name does not
        // stand in for that member's description.
        Assert.Equal(WifiSecurityType.WPA2, UtilityClass.EnumValueOf<WifiSecurityType>("WPA/WPA2 PSK"));
        Assert.Equal(JobType.Sending, UtilityClass.EnumValueOf<JobType>("Sending"));
        Assert.Throws<ArgumentException>(() => UtilityClass.EnumValueOf<WifiSecurityType>("WPA2"));
        // A type that is not an enum throws InvalidOperationException.
        Assert.Throws<InvalidOperationException>(() => UtilityClass.EnumValueOf<string>("x"));
    }

    [Fact]
    public void ScreenSizesFollowQuality()
    {
        int width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
        // LOW quality is half the primary screen width, truncated to int.
        Assert.Equal((int)(width * 0.5f), UtilityClass.GetPreferredDefaultScreenSize(ScreenQuality.LOW)[0]);
        Assert.Equal(640, UtilityClass.GetStreamingScreenSize(640)[0]);
        Assert.True(Directory.Exists(UtilityClass.GetProgramDataFolder()));
    }

    [Fact]
    public void MobilePolicyLimitsFollowLimitType()
    {
        // Limit types pick the unit: "2" gives MB, 2 × 1024² = 2097152; "3" gives GB, 1.5 × 1024³
        // = 1610612736.
        var model = new MobilePolicyModel { WarningLimit = "2", WarningLimitType = "2", ThresholdLimit = "1.5", ThresholdLimitType = "3" };
        Assert.Equal(2L * 1024 * 1024, model.WarningLimitProp);
        Assert.Equal(1610612736L, model.ThresholdLimitProp);
        // Type "1" is the KB case, which converts to 0 like ConvertToBytes.
        model.WarningLimitType = "1";
        Assert.Equal(0L, model.WarningLimitProp);
        model.DataUsageCycle = "3";
        // With cycle "3" the day string is read as yyyyMMddHHmmssfff, so the last three digits are
        // milliseconds, and the day-of-month property then reads 0.
        model.DataUsageCycleDay = "20240102030405006";
        Assert.Equal(new DateTime(2024, 1, 2, 3, 4, 5, 6), model.DataUsageCycleDayCustom);
        Assert.Equal(0, model.DataUsageCycleDayProp);
        // A model with no custom day count reports -1.
        Assert.Equal(-1, new MobilePolicyModel().CustomNoOfDaysProp);
    }

    [Fact]
    public void ChangeServiceModeWritesStartType()
    {
        const string service = @"SYSTEM\CurrentControlSet\services\SureMDM";
        // The key is created first so that ChangeServiceMode has a service entry to update.
        Registry.LocalMachine.CreateSubKey(service).Close();
        UtilityClass.ChangeServiceMode(false);
        using (var key = Registry.LocalMachine.OpenSubKey(service))
            Assert.Equal(3, key.GetValue("Start"));
        UtilityClass.ChangeServiceMode(true);
        using (var key = Registry.LocalMachine.OpenSubKey(service))
            Assert.Equal(2, key.GetValue("Start"));
    }

    [Fact]
    public void CertificateInstallsAndDeletes()
    {
        UtilityClass.InstallCertificate(CertificatePfx, "test", StoreLocation.CurrentUser);
        Assert.True(InStore(StoreLocation.CurrentUser));
        // Deleting returns true once, then false when no certificate with that serial remains.
        Assert.True(UtilityClass.DeleteCertificate(CertificateSerial, StoreLocation.CurrentUser));
        Assert.False(InStore(StoreLocation.CurrentUser));
        Assert.False(UtilityClass.DeleteCertificate(CertificateSerial, StoreLocation.CurrentUser));
        // A wrong password does not throw, but nothing is added to the store.
        UtilityClass.InstallCertificate(CertificatePfx, "wrong", StoreLocation.CurrentUser);
        Assert.False(InStore(StoreLocation.CurrentUser));
    }

    [Fact]
    public void ProxySettingsReadTheirXml()
    {
        var serializer = new XmlSerializer(typeof(ProxySettingsModel));
        // The element value "TRUE" in upper case must still read as enabled.
        var model = (ProxySettingsModel)serializer.Deserialize(new StringReader(
            "<ProxySettings><ProxyEnabled>TRUE</ProxyEnabled><ProxyServer>proxy</ProxyServer><ProxyPort>3128</ProxyPort></ProxySettings>"));
        Assert.True(model.ProxyEnabled);
        Assert.Equal("3128", model.ProxyPort);
        // Text that is neither true nor false leaves ProxyEnabled at true.
        model.ProxyEnabledString = "maybe";
        Assert.True(model.ProxyEnabled);
    }

    [Fact]
    public void SettingsSaveAndLoad()
    {
        string path = Path.GetTempFileName();
        // Save and Load round-trip through the same temp file, including the enum and bool fields.
        SettingsHelper.Save(new NixSettings { ServerPath = "host:1", DeviceName = "pc", RSPermission = RSPermission.VIEW, EnableNix = true }, path);
        NixSettings loaded = SettingsHelper.Load(path);
        Assert.Equal("host:1", loaded.ServerPath);
        Assert.Equal(RSPermission.VIEW, loaded.RSPermission);
        Assert.True(loaded.EnableNix);
        // A missing file and a file that is not XML both load as null instead of throwing.
        Assert.Null(SettingsHelper.Load(path + ".missing"));
        File.WriteAllText(path, "not xml");
        Assert.Null(SettingsHelper.Load(path));
    }

    [Fact]
    public void DatabaseBindsNamedParameters()
    {
        string id = Guid.NewGuid().ToString();
        DBUtility.ExecuteQueryForUpdate(SQLStatement.InsertJob, new[] { "jobName", "@jobType", "@jobXml", "@jobStatus", "@jobId" }, new[] { "n", "t", "<x/>", "s", id });
        // ExecuteQueryForUpdate returns the affected row count: 1 for the inserted job ID, 0 for
        // an ID that does not exist.
        Assert.Equal(1, DBUtility.ExecuteQueryForUpdate(SQLStatement.UpdateJobStatus, new[] { "@jobStatus", "@jobId" }, new[] { "DISPATCHED", id }));
        Assert.Equal(0, DBUtility.ExecuteQueryForUpdate(SQLStatement.UpdateJobStatus, new[] { "@jobStatus", "@jobId" }, new[] { "DISPATCHED", "none" }));
        DBUtility.ExecuteQueryForUpdate(SQLStatement.DelJobData);
        // The reader delegate reads COUNT(*) as a long; 0 confirms DelJobData removed the
        // dispatched row.
        object count = DBUtility.ExecuteQuery("SELECT COUNT(*) FROM JobQueueNix WHERE jobId = @id", new[] { "@id" }, new[] { id }, reader => { reader.Read(); return reader.GetInt64(0); });
        Assert.Equal(0L, count);
    }
}

public class PipeTests
{
    [Fact]
    public void UnreachableServiceReadsAsStopped()
    {
        // With no service listening on the pipe, the status reads as STOPPED and AddJob returns
        // false rather than throwing.
        Assert.Equal(ConnectionStatus.STOPPED, Utility.IPC.Pipe.GetDeviceStatus());
        Assert.False(Utility.IPC.Pipe.AddJob(new JobInfo()));
    }
}
