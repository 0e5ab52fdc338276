// Stand-in for System.Management (WMI), which Mono has without a provider: the machine code
// (MAC address) of system_set's 获取机器码 and of the login's licence check. Only the members
// the pages call. "Win32_NetworkAdapterConfiguration" gives one instance per network interface
// of this machine other than loopback (System.Net.NetworkInformation), with "IPEnabled" (up and
// holding an address) and "MacAddress" as "AA:BB:CC:DD:EE:FF"; other classes give no instance.
// These types in the site assembly take precedence over System.Management's (warning CS0436).
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;

namespace System.Management
{
    public class ManagementClass : IDisposable
    {
        readonly string className;

        public ManagementClass(string path) { className = path; }

        public ManagementObjectCollection GetInstances()
        {
            var list = new List<ManagementObject>();
            if (className == "Win32_NetworkAdapterConfiguration")
                foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
                    var mo = new ManagementObject();
                    mo.values["IPEnabled"] = nic.OperationalStatus == OperationalStatus.Up && nic.GetIPProperties().UnicastAddresses.Count > 0;
                    mo.values["MacAddress"] = string.Join(":", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
                    list.Add(mo);
                }
            return new ManagementObjectCollection(list);
        }

        public void Dispose() { }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        readonly List<ManagementObject> items;

        internal ManagementObjectCollection(List<ManagementObject> items) { this.items = items; }

        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }

        public void Dispose() { }
    }

    public class ManagementObject : IDisposable
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object this[string propertyName] { get { return values[propertyName]; } }

        // default.aspx's getinfo() (never called) reads mo.Properties[name].Value
        public Dictionary<string, PropertyData> Properties
        {
            get { return values.ToDictionary(v => v.Key, v => new PropertyData { Value = v.Value }); }
        }

        public void Dispose() { }
    }

    public class PropertyData
    {
        public object Value { get; set; }
    }
}
