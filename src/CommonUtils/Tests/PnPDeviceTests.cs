/*
 * Checks that the PnPDevice singleton lists exactly two expected device instance IDs, in order,
 * and that its existence lookup accepts one ID fragment and rejects another.
 */
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CommonUtils.Tests
{
    /// <summary>
    /// Runs through the CfgMgr32 stand-in: the test command points CFGMGR32_DEVICES at PnPDevices.txt.
    /// </summary>
    [TestClass]
    public class PnPDeviceTests
    {
        [TestMethod]
        public void PnPDevices_HoldsTheIntelDevicesOnly()
        {
            CollectionAssert.AreEqual(new[] {
                @"PCI\VEN_8086&DEV_A0A3&SUBSYS_72708086&REV_20\3&11583659&0&FC",
                @"PCI\VEN_8086&DEV_9A49&SUBSYS_72708086&REV_01\3&11583659&0&10" }, PnPDevice.Instance.PnPDevices);
            // Only part of an instance ID is passed, so the lookup must match a fragment, not just
            // a whole ID.
            Assert.IsTrue(PnPDevice.Instance.IsPnPDeviceExists("DEV_9A49"));
            Assert.IsFalse(PnPDevice.Instance.IsPnPDeviceExists("VEN_10DE&DEV_1F95"));
        }
    }
}
