/*
 * Gathers local network details for display. GetLocalIPv4Addresses resolves the machine's own host
 * name through DNS and keeps the IPv4 results as strings. GetNetworkReport walks every network
 * interface and builds one text report with labels from the string table. It lists hardware data,
 * DNS servers, anycast, multicast and unicast addresses with their lifetimes, and, for
 * non-loopback adapters, DNS and MTU settings. The two methods share no state and can be called in
 * any order.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Runtime.Versioning;

namespace Transport
{
    public class NetworkInfo
    {
        public static string[] GetLocalIPv4Addresses()
        {
            List<string> addresses = new List<string>();
            // The host's own name is resolved with Dns.GetHostEntry, so the result depends on the
            // resolver and may mix address families. A resolution failure throws to the caller.
            string hostName = Dns.GetHostName();
            IPHostEntry ips = Dns.GetHostEntry(hostName);
            foreach (IPAddress ip in ips.AddressList)
            {
                // Only InterNetwork (IPv4) entries are kept, in the order the resolver returned
                // them. With none, the result is an empty array, not null.
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    addresses.Add(ip.ToString());
                }
            }
            return addresses.ToArray();
        }

        /// <summary>
        /// Marked Windows-only with SupportedOSPlatform, so the platform analyzer warns on calls
        /// made for other platforms.
        /// </summary>
        [SupportedOSPlatform("windows")]
        public static string GetNetworkReport()
        {
            string report = App.Text.StringTable.LookupString2();
            NetworkInterface[] adapters = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface adapter in adapters)
            {
                IPInterfaceProperties properties = adapter.GetIPProperties();
                string crlf = System.Environment.NewLine;
                // Each adapter's section opens with a line break, a header line from the table and
                // another line break. Sections therefore stay apart even when the previous one
                // ended without a blank line.
                report = (report + crlf + App.Text.StringTable.LookupString328() + crlf);
                report += (App.Text.StringTable.LookupString329() + adapter.Description + crlf);
                report += (App.Text.StringTable.LookupString330() + adapter.NetworkInterfaceType.ToString() + crlf);
                report += (App.Text.StringTable.LookupString331() + adapter.GetPhysicalAddress().ToString() + crlf);
                report += (App.Text.StringTable.LookupString332() + adapter.OperationalStatus.ToString() + crlf);
                string ipType = App.Text.StringTable.LookupString2();
                // ipType starts from LookupString2, takes the IPv4 label when supported, then the
                // IPv6 label. The LookupString15 separator goes before the IPv6 label only when
                // ipType is not empty at that point.
                if (adapter.Supports(NetworkInterfaceComponent.IPv4))
                {
                    ipType = App.Text.StringTable.LookupString333();
                }
                if (adapter.Supports(NetworkInterfaceComponent.IPv6))
                {
                    if (ipType.Length > 0) { ipType += App.Text.StringTable.LookupString15(); }
                    ipType += App.Text.StringTable.LookupString334();
                }
                report += (App.Text.StringTable.LookupString335() + ipType + crlf);
                IPAddressCollection dnsAddresses = properties.DnsAddresses;
                // The null checks on DnsAddresses and on the later address collections skip a
                // missing collection instead of throwing.
                if (dnsAddresses != null)
                {
                    foreach (IPAddress dnsAddress in dnsAddresses)
                    {
                        report = (report + App.Text.StringTable.LookupString336() + dnsAddress.ToString() + crlf);
                    }
                }
                IPAddressInformationCollection anycastAddresses = properties.AnycastAddresses;
                if (anycastAddresses != null)
                {
                    foreach (IPAddressInformation anycastAddress in anycastAddresses)
                    {
                        string transient = App.Text.StringTable.LookupString2();
                        // IsTransient and IsDnsEligible each choose between the LookupString2 text
                        // and their own label. The line joins the address, the transient text and
                        // the DNS-eligible text with the LookupString15 separator.
                        if (anycastAddress.IsTransient)
                        {
                            transient = App.Text.StringTable.LookupString337();
                        }
                        string dnsEligible = App.Text.StringTable.LookupString2();
                        if (anycastAddress.IsDnsEligible)
                        {
                            dnsEligible = App.Text.StringTable.LookupString338();
                        }
                        report += (App.Text.StringTable.LookupString339() + anycastAddress.Address.ToString()
                            + App.Text.StringTable.LookupString15() + transient + App.Text.StringTable.LookupString15() + dnsEligible + crlf);
                    }
                    // A trailing line break follows the anycast list whenever the collection is
                    // not null, even when it is empty; the multicast list below does the same.
                    report += crlf;
                }
                MulticastIPAddressInformationCollection multicastAddresses = properties.MulticastAddresses;
                if (multicastAddresses != null)
                {
                    foreach (IPAddressInformation multicastAddress in multicastAddresses)
                    {
                        string transient = App.Text.StringTable.LookupString2();
                        if (multicastAddress.IsTransient)
                        {
                            transient = App.Text.StringTable.LookupString337();
                        }
                        string dnsEligible = App.Text.StringTable.LookupString2();
                        if (multicastAddress.IsDnsEligible)
                        {
                            dnsEligible = App.Text.StringTable.LookupString338();
                        }
                        report += (App.Text.StringTable.LookupString340() + multicastAddress.Address.ToString()
                            + App.Text.StringTable.LookupString15() + transient + App.Text.StringTable.LookupString15() + dnsEligible + crlf);
                    }
                    report += crlf;
                }
                UnicastIPAddressInformationCollection unicastAddresses = properties.UnicastAddresses;
                if (unicastAddresses != null)
                {
                    string dateFormat = App.Text.StringTable.LookupString341();
                    foreach (UnicastIPAddressInformation unicastAddress in unicastAddresses)
                    {
                        report += (App.Text.StringTable.LookupString342() + unicastAddress.Address?.ToString() + crlf);
                        report += (App.Text.StringTable.LookupString343() + unicastAddress.PrefixOrigin.ToString() + crlf);
                        report += (App.Text.StringTable.LookupString344() + unicastAddress.SuffixOrigin.ToString() + crlf);
                        report += (App.Text.StringTable.LookupString345() + unicastAddress.DuplicateAddressDetectionState.ToString() + crlf);
                        // Lifetimes are seconds from now. Each value is added to the current UTC
                        // time, converted to local time and formatted with the LookupString341
                        // pattern in the current culture. For example, a valid lifetime of 3600
                        // read at 10:00 UTC gives 11:00 UTC, shown in the machine's time zone.
                        DateTime dt = DateTime.UtcNow + TimeSpan.FromSeconds(unicastAddress.AddressValidLifetime);
                        dt = dt.ToLocalTime();
                        report += (App.Text.StringTable.LookupString346() + dt.ToString(dateFormat, System.Globalization.CultureInfo.CurrentCulture) + crlf);
                        dt = DateTime.UtcNow + TimeSpan.FromSeconds(unicastAddress.AddressPreferredLifetime);
                        dt = dt.ToLocalTime();
                        report += (App.Text.StringTable.LookupString347() + dt.ToString(dateFormat, System.Globalization.CultureInfo.CurrentCulture) + crlf);
                        dt = DateTime.UtcNow + TimeSpan.FromSeconds(unicastAddress.DhcpLeaseLifetime);
                        dt = dt.ToLocalTime();
                        report += (App.Text.StringTable.LookupString348() + dt.ToString(dateFormat, System.Globalization.CultureInfo.CurrentCulture) + crlf);
                    }

                    // This block sits inside the unicast null check, so the DNS suffix, MTU and
                    // flag lines appear only for non-loopback adapters whose UnicastAddresses is
                    // not null.
                    if (adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                    {
                        report += (App.Text.StringTable.LookupString349() + properties.DnsSuffix + crlf);
                        // GetIPv4Properties is called only for adapters that report IPv4 support,
                        // and the MTU line is left out for the rest.
                        if (adapter.Supports(NetworkInterfaceComponent.IPv4))
                        {
                            IPv4InterfaceProperties ip4 = properties.GetIPv4Properties();
                            report += (App.Text.StringTable.LookupString350() + ip4.Mtu.ToString() + crlf);
                        }
                        report += (App.Text.StringTable.LookupString351() + properties.IsDnsEnabled.ToString() + crlf);
                        report += (App.Text.StringTable.LookupString352() + properties.IsDynamicDnsEnabled.ToString() + crlf);
                        report += (App.Text.StringTable.LookupString353() + adapter.IsReceiveOnly.ToString() + crlf);
                        report += (App.Text.StringTable.GetString354() + adapter.SupportsMulticast.ToString() + crlf);
                        report += crlf;
                    }
                }
            }

            return report;
        }
    }
}
