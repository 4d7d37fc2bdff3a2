/*
 * Runs DeviceUtility against two XML files that each test writes into a StandIn directory: a
 * catalogue of configured devices grouped by type and subtype, and a list of devices in range.
 * Every test builds a fresh utility through Open and then drives one area of it: the session,
 * listing, discovery, default and active choice, properties, or bonding. Results are checked by
 * reading the files back, or through the Method and ErrorCode of the DeviceUtilityException that a
 * call throws.
 */
using System.IO;
using Intermec.Communication.Bluetooth;
using Xunit;
using P = Intermec.Communication.Bluetooth.DeviceUtility.PropertyName;

namespace Tests
{
    public class BluetoothTests
    {
        /// <summary>
        /// PR2 is the catalogue's default device and carries an address and an Authentication
        /// property. PR3 has only a Protocol. Printer/Bluetooth and Scanner/SPP are empty subtypes.
        /// </summary>
        const string Catalogue =
            "<Devices><Type Name=\"Printer\"><Subtype Name=\"Serial\">" +
            "<Device Name=\"PR2\" Default=\"1\"><Property Name=\"DeviceAddress\">00:11:22:33:44:02</Property>" +
            "<Property Name=\"Authentication\">1</Property></Device>" +
            "<Device Name=\"PR3\"><Property Name=\"Protocol\">BTC</Property></Device></Subtype><Subtype Name=\"Bluetooth\"/></Type>" +
            "<Type Name=\"Scanner\"><Subtype Name=\"SPP\"/></Type></Devices>";

        /// <summary>
        /// These are the devices the tests treat as found: PR3, with a different protocol from its
        /// catalogue entry, and PR7, which the catalogue lacks. PR2 is missing, so calls that must
        /// reach PR2 fail.
        /// </summary>
        const string InRange =
            "<Devices><Type Name=\"Printer\"><Subtype Name=\"Serial\">" +
            "<Device Name=\"PR3\"><Property Name=\"DeviceAddress\">00:11:22:33:44:03</Property>" +
            "<Property Name=\"Protocol\">BTM</Property></Device>" +
            "<Device Name=\"PR7\"><Property Name=\"DeviceAddress\">00:11:22:33:44:07</Property></Device>" +
            "</Subtype></Type></Devices>";

        static DeviceUtility Open(StandIn s)
        {
            // Both files are written before Initialize. Initialize gets only the catalogue path,
            // and the tests expect discovered.xml to be found beside it under that fixed name.
            s.Write("devices.xml", Catalogue).Write("discovered.xml", InRange);
            var utility = new DeviceUtility();
            // The path as the device would write it; the stand-in turns backslashes into slashes.
            utility.Initialize(Path.Combine(s.Dir, "devices.xml").Replace('/', '\\'));
            return utility;
        }

        [Fact]
        public void OpenSaveAndCloseASession()
        {
            using (var s = new StandIn())
            {
                var utility = Open(s);
                utility.AddDevice("Printer", "Serial", "PR7");
                // Only this save puts PR7 into devices.xml; Close itself is not shown writing
                // anything.
                utility.SaveChanges();
                utility.Close();
                Assert.Contains("PR7", s.Read("devices.xml"));
                // Once closed, the utility refuses further work, and the exception names the
                // method that was called.
                var e = Assert.Throws<DeviceUtilityException>(() => utility.SaveChanges());
                Assert.Equal(DeviceUtilityException.MethodName.SaveChanges, e.Method);
            }
        }

        [Fact]
        public void ControlPanelGetsTheCommandLine()
        {
            using (var s = new StandIn())
            {
                // ControlPanel is static and works without an initialized utility; its command
                // line ends up in controlpanel.txt.
                DeviceUtility.ControlPanel("/devices");
                Assert.Equal("/devices", s.Read("controlpanel.txt"));
            }
        }

        [Fact]
        public void ListTypesSubtypesAndDevices()
        {
            using (var s = new StandIn())
            {
                var utility = Open(s);
                // Names come back in the catalogue's document order, and empty subtypes are
                // included.
                Assert.Equal(new[] { "Printer", "Scanner" }, utility.GetDeviceTypes());
                Assert.Equal(new[] { "Serial", "Bluetooth" }, utility.GetDeviceSubtypes("Printer"));
                Assert.Equal(new[] { "PR2", "PR3" }, utility.GetDevices("Printer", "Serial"));
                // An empty subtype gives an empty list, not an exception.
                Assert.Empty(utility.GetDevices("Printer", "Bluetooth"));
            }
        }

        [Fact]
        public void DiscoverDevices()
        {
            using (var s = new StandIn())
            {
                var utility = Open(s);
                // Before DiscoverDevices nothing is reported; afterwards every in-range name is
                // listed, whether or not it is in the catalogue.
                Assert.Empty(utility.GetDiscoveredDevices());
                utility.DiscoverDevices("Printer", "Serial");
                Assert.Equal(new[] { "PR3", "PR7" }, utility.GetDiscoveredDevices());
            }
        }

        [Fact]
        public void AddRemoveCheckAndTestDevices()
        {
            using (var s = new StandIn())
            {
                var utility = Open(s);
                utility.AddDevice("Printer", "Serial", "PR7");
                // The catalogue has no PR7, so the address can only have come from the in-range
                // list.
                Assert.Equal("00:11:22:33:44:07", utility.GetDeviceProperty("PR7", P.DeviceAddress));
                utility.CheckDevice("PR7");
                utility.TestDevice("Printer", "Serial", "PR7");
                // PR2 is configured but not in range, so testing it fails with 1231.
                var unreachable = Assert.Throws<DeviceUtilityException>(() => utility.TestDevice("Printer", "Serial", "PR2"));
                Assert.Equal(1231, unreachable.ErrorCode);
                // A caller that catches it as an Exception sees the native code too.
                Assert.Equal("DeviceUtilityNativeErrorCode 1231", ((System.Exception)unreachable).Message);
                utility.RemoveDevice("Printer", "Serial", "PR7");
                // After RemoveDevice, PR7 is unknown to CheckDevice, which reports 1168.
                var gone = Assert.Throws<DeviceUtilityException>(() => utility.CheckDevice("PR7"));
                Assert.Equal(DeviceUtilityException.MethodName.CheckDevice, gone.Method);
                Assert.Equal(1168, gone.ErrorCode);
            }
        }

        [Fact]
        public void DefaultActiveAndAutoSelectedDevice()
        {
            using (var s = new StandIn())
            {
                var utility = Open(s);
                // The starting default comes from the Default="1" attribute.
                Assert.Equal("PR2", utility.GetDefaultDevice("Printer", "Serial"));
                utility.SetDefaultDevice("Printer", "Serial", "PR3");
                Assert.Equal("PR3", utility.GetDefaultDevice("Printer", "Serial"));
                utility.SetActiveDevice("Printer", "Serial", "PR2");
                // Active and Default are separate flags; after this pair of calls both are set on
                // PR2 and both are written on save.
                utility.SetDefaultDevice("Printer", "Serial", "PR2");
                utility.SaveChanges();
                Assert.Contains("<Device Name=\"PR2\" Default=\"1\" Active=\"1\"", s.Read("devices.xml"));
                // PR3 is the one configured printer in range; it takes the protocol it was found with.
                utility.AutoSelectDevice("Printer", "Serial");
                // AutoSelectDevice moves the default to PR3 and replaces its catalogue protocol
                // BTC with the BTM it was found with.
                Assert.Equal("PR3", utility.GetDefaultDevice("Printer", "Serial"));
                Assert.Equal("BTM", utility.GetDeviceProperty("PR3", P.Protocol));
                utility.SaveChanges();
                Assert.Contains("<Device Name=\"PR3\" Default=\"1\" Active=\"1\"", s.Read("devices.xml"));
            }
        }

        [Fact]
        public void DeviceProperties()
        {
            using (var s = new StandIn())
            {
                var utility = Open(s);
                // Passkey is not in either file, so it can be set and read on any configured
                // device.
                utility.SetDeviceProperty("PR3", P.Passkey, "1234");
                Assert.Equal("1234", utility.GetDeviceProperty("PR3", P.Passkey));
                // Without a name, the default device.
                utility.SetDefaultDevice("Printer", "Serial", "PR3");
                Assert.Equal("1234", utility.GetDeviceProperty(null, P.Passkey));
                utility.SendDeviceProperties("PR3");
                // SendDeviceProperties writes the device's properties into the in-range file.
                Assert.Contains("1234", s.Read("discovered.xml"));
                utility.SetDeviceProperty("PR3", P.DeviceAddress, "changed");
                // ReadDeviceProperties reloads from the in-range data, overwriting the local
                // "changed" address with the one found for PR3.
                utility.ReadDeviceProperties("PR3");
                Assert.Equal("00:11:22:33:44:03", utility.GetDeviceProperty("PR3", P.DeviceAddress));
                // NewDeviceName cannot be read back, and the exception names GetDeviceProperty.
                var e = Assert.Throws<DeviceUtilityException>(() => utility.GetDeviceProperty("PR3", P.NewDeviceName));
                Assert.Equal(DeviceUtilityException.MethodName.GetDeviceProperty, e.Method);
            }
        }

        [Fact]
        public void Bonding()
        {
            using (var s = new StandIn())
            {
                var utility = Open(s);
                Assert.True(utility.IsBondWithDeviceNeeded("PR2"));
                Assert.False(utility.IsBondWithDeviceNeeded("PR3"));
                // PR2 is not in range, so bonding fails with 1231 and PR2 still needs a bond
                // afterwards.
                var e = Assert.Throws<DeviceUtilityException>(() => utility.BondWithDevice("PR2"));
                Assert.Equal(1231, e.ErrorCode);
                Assert.True(utility.IsBondWithDeviceNeeded("PR2"));
                // With the full catalogue as the in-range list, PR2 becomes reachable and the bond
                // succeeds.
                s.Write("discovered.xml", Catalogue);
                utility.BondWithDevice("PR2");
                Assert.False(utility.IsBondWithDeviceNeeded("PR2"));
            }
        }

        [Fact]
        public void AMissingCatalogueFailsInitialize()
        {
            using (var s = new StandIn())
            {
                // A catalogue path that does not exist fails Initialize with code 2. The message
                // is the same "DeviceUtilityNativeErrorCode" plus code form seen in the test
                // above.
                var e = Assert.Throws<DeviceUtilityException>(() => new DeviceUtility().Initialize(Path.Combine(s.Dir, "none.xml")));
                Assert.Equal(2, e.ErrorCode);
                Assert.Equal(DeviceUtilityException.MethodName.Initialize, e.Method);
                Assert.Equal("DeviceUtilityNativeErrorCode 2", e.Message);
            }
        }
    }
}
