using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using LoggerdotNET;
using Utility;
using Utility.Model;
using System.Net;
using System.Net.NetworkInformation;
using Utility.Settings;

public sealed class FirewallManager
{
    public static void ApplyFirewallPolicy(FirewallPolicyModel model)
    {
        try
        {
            DeleteDomainNamesFromHosts();

            //delete existing firewall policy first
            UtilityClass.RemoveFirewallPolicy();
            
            if (model != null && model.PolicyEnabled)
            {
                CreateFirewallPolicy(model);
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    private static void CreateFirewallPolicy(FirewallPolicyModel model)
    {
        if (model != null && model.DomainNames != null && model.DomainNames.Count > 0)
        {
            // If no domain resolves to an IPv4 address the result is empty and neither hosts
            // entries nor firewall rules are created.
            string ipAddresses = GetDomainIPs(model.DomainNames, model.IsBlacklist);
            if (!string.IsNullOrWhiteSpace(ipAddresses))
            {
                // IsBlacklist 0 means blacklist and 1 means whitelist; any other value creates
                // nothing.
                if (model.IsBlacklist == 0)//blacklist settings
                {
                    AddDomainNametoHosts(model.DomainNames);
                    //block the domain names using remote IP addresses configured in Windows Firewall
                    UtilityClass.BlacklistDomains(ipAddresses);
                }
                else if (model.IsBlacklist == 1) //whitelist settings
                {
                    //allow only the domain names specified in the whitelist policy
                    UtilityClass.WhitelistDomains(ipAddresses);
                }
            }
        }
    }

    private static string GetDomainIPs(List<string> domainNames, int isBlacklist)
    {
        string ipAddresses = string.Empty;

        if (domainNames != null && domainNames.Count > 0)
        {
            //logic to whitelist the portal domain
            if (isBlacklist == 1) //whitelisting only
            {
                // Adds the server address to the caller's own list, so it is allowed together with
                // the whitelisted domains; the trailing '/' is trimmed before it is parsed as a
                // URL.
                domainNames.Add(AgentContext.NixSettingsObj.ServerPath.TrimEnd('/'));
            }

            try
            {
                // Evaluated lazily inside the Join below; each entry may expand to several
                // comma-separated addresses, and entries that fail to resolve drop out as empty
                // strings.
                var domainIPs = domainNames.Select(d => GetIP(GetDomain(d)));
                ipAddresses = string.Join(",", domainIPs.Where(s => { return !string.IsNullOrWhiteSpace(s); }));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        return ipAddresses;
    }
    
    #region Functions

    /// <summary>Resolves a host name or IPAddress to the IP address.</summary>
    /// <returns>IPAddress in the string format</returns>
    private static string GetIP(string strDomainName)
    {
        string ip = string.Empty;
        try
        {
            var ipHostEntries = Dns.GetHostAddresses(strDomainName);
            // Only IPv4 addresses are kept; IPv6 results become empty strings and are filtered out
            // by the Join below.
            var ipv4addresses = ipHostEntries.Select(ipAddress => {
                if (ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    return ipAddress.ToString();

                return string.Empty;
            });

            ip = string.Join(",", ipv4addresses.Where(s => { return !string.IsNullOrWhiteSpace(s); }));
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        return ip;
    }

    /// <summary>Extracts the domain name from a URL</summary>
    /// <returns>DnsSafeHost of the URL</returns>
    private static string GetDomain(string url)
    {
        string domainName = string.Empty;
        try
        {
            if (!string.IsNullOrEmpty(url))
            {
                var uriAddress = new UriBuilder(url).Uri;
                domainName = uriAddress.DnsSafeHost;
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
        return domainName;
    }

    #endregion

    #region Hosts

    internal static void CheckFirewallRuleState()
    {
        UtilityClass.CheckFirewallRule(AgentContext.NixSettingsObj.EnableFirewallPolicy);
    }

    static void AddDomainNametoHosts(List<string> domainNames)
    {
        try
        {
            string filepath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), Settings.Utility_HOSTS_FILE_PATH);
            using (StreamWriter sw = File.AppendText(filepath))
            {
                sw.WriteLine(Settings.Utility_GENERATED_BY_NIX);
                domainNames.ForEach(d => sw.WriteLine(string.Format(@"127.0.0.1       {0}", GetDomain(d))));
                sw.WriteLine(Settings.Utility_ENDOF_GENERATED_BY_NIX);
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    static void DeleteDomainNamesFromHosts()
    {
        try
        {
            string filepath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), Settings.Utility_HOSTS_FILE_PATH);
            if (filepath != null && File.Exists(filepath))
            {
                string contents = File.ReadAllText(filepath);
                // Uses the first occurrence of each marker.
                int startIndex = contents.IndexOf(Settings.Utility_GENERATED_BY_NIX);
                int endIndex = contents.IndexOf(Settings.Utility_ENDOF_GENERATED_BY_NIX);

                if (startIndex != -1 && endIndex != -1)
                {
                    // The cut runs from the start marker through the end of the end marker, e.g.
                    // start 100, end 180, marker length 20 gives Substring(100, 100); Replace then
                    // removes every identical copy of that text.
                    string contentToBeReplaced = contents.Substring(startIndex, endIndex - startIndex + Settings.Utility_ENDOF_GENERATED_BY_NIX.Length);
                    contents = contents.Replace(contentToBeReplaced, string.Empty);
                    File.WriteAllText(filepath, contents);
                }
            }
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    #endregion     
}
