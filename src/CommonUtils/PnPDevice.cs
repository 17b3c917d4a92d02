/*
 * One lazily built instance that, on first access, asks the Configuration Manager API for all
 * device instance IDs, keeps those containing VEN_8086, and answers substring lookups against that
 * cached list. The list is read once, so later device changes are seen only if PnPDevices is
 * reassigned. A failure in the constructor is cached by Lazy and rethrown on each access.
 */
using System;
using System.Linq;

namespace CommonUtils
{
    public class PnPDevice
    {
        private static readonly Lazy<PnPDevice> m_lazyInstance = new Lazy<PnPDevice>(() => new PnPDevice());
        public static PnPDevice Instance
        {
            get
            {
                return m_lazyInstance.Value;
            }
        }

        // Contains the PnP devices on the node with vendor ID 8086 (Win32Api.CM_Get_Device_ID_List List)
        public string[] PnPDevices { get; set; }

        private PnPDevice()
        {
            this.PnPDevices = this.GetPnPDevices();
        }

        private string[] GetPnPDevices()
        {
            int len = 0;
            // Gets the needed buffer length in characters for the whole list, with an empty filter
            // and zero flags.
            int ret = Win32Api.CM_Get_Device_ID_List_Size(ref len, string.Empty, 0);
            if (ret != Win32Api.CR_SUCCESS)
            {
                throw new Exception("Failed to get Device ID list size, error code: " + ret);
            }

            char[] chars = new char[len];
            ret = Win32Api.CM_Get_Device_ID_List(string.Empty, chars, chars.Length, 0);
            if (ret != Win32Api.CR_SUCCESS)
            {
                throw new Exception("Failed to get Device ID list, error code: " + ret);
            }

            string buffer = new string(chars);
            // Splitting on '\0' also yields empty entries from the terminators; the filter below
            // drops them because they cannot contain the marker.
            string[] arrPnPDevice = buffer.Split(new char[] { '\0' });

            var queryLinq = from hw in arrPnPDevice where hw.Contains("VEN_8086") select hw;
            return queryLinq.ToArray();
        }

        public bool IsPnPDeviceExists(string pnpDevice)
        {
            foreach (string d in PnPDevices)
            {
                // Case-sensitive substring match, so a partial ID matches any cached entry that
                // contains it.
                if (d.Contains(pnpDevice))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
