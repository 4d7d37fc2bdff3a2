using System.Text;
using Intermec.Communication.WLAN;
using Xunit;
using C = Intermec.Communication.WLAN.WLAN80211api.CONST;

namespace Tests
{
    public class WlanTests
    {
        const string Radio = "Radio=on\nSSID=Warehouse-North-Dock-Gate-000032\nMAC=00:10:40:aa:bb:cc\nBSSID=00:0d:0e:01:02:03\n" +
            "Association=1\nAuthMode=8\nLinkSpeed=540\nNetworkMode=1\nPowerMode=4\nRSSI=-61\nTxPower=100\n" +
            "Wep=6\nIpAddress=10.1.2.3\nDHCP=1\nDriver=WLAGS46B1\n";

        static string Text(byte[] buffer) => Encoding.ASCII.GetString(buffer).TrimEnd('\0');

        [Fact]
        public void RadioOffFailsLinkQueriesUntilItIsOnAgain()
        {
            using (var s = new StandIn().Write("wlan.txt", Radio))
            {
                int rssi;
                // With the radio off, a link query must fail with ERR_QUERY_FAILED rather than
                // return stale data. Reconnecting makes the same query succeed again, and it then
                // reads RSSI=-61. This order also leaves the radio on for later tests.
                Assert.Equal(C.ERR_SUCCESS, WLAN80211api.RadioDisconnect());
                Assert.Equal(C.ERR_QUERY_FAILED, WLAN80211api.GetRSSI(out rssi));
                Assert.Equal(C.ERR_SUCCESS, WLAN80211api.RadioConnect());
                Assert.Equal(C.ERR_SUCCESS, WLAN80211api.GetRSSI(out rssi));
                Assert.Equal(-61, rssi);
            }
        }

        [Fact]
        public void LinkStatus()
        {
            using (new StandIn().Write("wlan.txt", Radio))
            {
                int v;
                var ssid = new byte[C.SSID_LEN];
                var mac = new byte[C.MAC_ADDR_LEN];
                var bssid = new byte[C.MAC_ADDR_LEN];
                Assert.Equal(C.ERR_SUCCESS, WLAN80211api.GetSSID(ssid));
                Assert.Equal("Warehouse-North-Dock-Gate-000032", Text(ssid));
                Assert.Equal(C.ERR_SUCCESS, WLAN80211api.GetMac(mac));
                Assert.Equal(new byte[] { 0x00, 0x10, 0x40, 0xaa, 0xbb, 0xcc }, mac);
                Assert.Equal(C.ERR_SUCCESS, WLAN80211api.GetBSSID(bssid));
                Assert.Equal(new byte[] { 0x00, 0x0d, 0x0e, 0x01, 0x02, 0x03 }, bssid);
                Assert.Equal(C.ERR_SUCCESS, WLAN80211api.GetAssociationStatus(out v)); Assert.Equal(C.NDIS_RADIO_SCANNING, v);
                Assert.Equal(C.ERR_SUCCESS, WLAN80211api.GetAuthenticationMode(out v)); Assert.Equal(C.NDIS_RADIO_AUTH_MODE_WPA2_PSK, v);
                Assert.Equal(C.ERR_SUCCESS, WLAN80211api.GetLinkSpeed(out v)); Assert.Equal(540, v);
                Assert.Equal(C.ERR_SUCCESS, WLAN80211api.GetNetworkMode(out v)); Assert.Equal(C.NDIS_NET_MODE_ESS, v);
                Assert.Equal(C.ERR_SUCCESS, WLAN80211api.GetPowerMode(out v)); Assert.Equal(C.NDIS_RADIO_POWER_MODE_FAST_PSP, v);
                Assert.Equal(C.ERR_SUCCESS, WLAN80211api.GetTXPower(out v)); Assert.Equal(100, v);
                Assert.Equal(C.ERR_SUCCESS, WLAN80211api.GetWepStatus(out v)); Assert.Equal(C.NDIS_ENCRYPTION_3_ENABLED, v);
            }
        }

        [Fact]
        public void IpAddressDhcpAndDriver()
        {
            using (new StandIn().Write("wlan.txt", Radio))
            {
                var ip = new byte[16];
                var driver = new byte[C.MAX_NDIS_DEVICE_NAME_LEN];
                Assert.Equal(C.ERR_SUCCESS, WLAN80211api.GetRadioIpAddress(ip));
                Assert.Equal("10.1.2.3", Text(ip));
                // DHCP=1 in the file comes back as the unsigned value 1, not as an error code.
                Assert.Equal(1u, WLAN80211api.isDHCPEnabled());
                Assert.Equal(C.ERR_SUCCESS, WLAN80211api.GetCurrentDriverName(driver));
                Assert.Equal("WLAGS46B1", Text(driver));
            }
        }

        [Fact]
        public void ProfileNamesComeFromTheStoreElseTheDefaults()
        {
            // A key written as Name/Field defines a profile. ActiveProfile has no slash, so it is
            // a global key and not a profile name.
            using (var s = new StandIn().Write("profiles.txt", "ActiveProfile=Dock\nDock/SSID=Dock1\nYard/SSID=Yard\nDock/PSMode=On\n"))
            {
                Assert.Equal(new[] { "Dock", "Yard" }, WLAN80211pm.GetProfileNames());
                s.Write("profiles.txt", "ActiveProfile=Dock\n");
                Assert.Equal(new[] { "Profile_1", "Profile_2", "Profile_3", "Profile_4" }, WLAN80211pm.GetProfileNames());
            }
        }

        [Fact]
        public void ReadAProfileField()
        {
            using (new StandIn().Write("profiles.txt", "Dock/SSID=Dock1\n"))
            {
                // The capacity matches the 64 passed as the limit. GetField returns 0 on success
                // and sets chars to the length written.
                var value = new StringBuilder(64);
                uint chars;
                Assert.Equal(0, WLAN80211pm.GetField(WLAN80211pm.FieldNames.SSID_VALUE, "Dock", 64, value, out chars));
                Assert.Equal("Dock1", value.ToString(0, (int)chars));
                // Dock has no KEY1 entry, so the call returns nonzero.
                Assert.NotEqual(0, WLAN80211pm.GetField(WLAN80211pm.FieldNames.KEY1, "Dock", 64, value, out chars));
            }
        }

        [Fact]
        public void SetProfileAndGlobalFieldsReadBack()
        {
            using (new StandIn().Write("profiles.txt", "Dock/SSID=Dock1\n"))
            {
                Assert.Equal(0, WLAN80211pm.SetField(WLAN80211pm.FieldNames.SSID_VALUE, "Dock", "Dock2"));
                // ACTIVE_PROFILE is global: the profile argument is not used, and reading it back
                // with "" still gives Dock.
                Assert.Equal(0, WLAN80211pm.SetField(WLAN80211pm.FieldNames.ACTIVE_PROFILE, "ignored", "Dock"));
                var value = new StringBuilder(64);
                uint chars;
                WLAN80211pm.GetField(WLAN80211pm.FieldNames.SSID_VALUE, "Dock", 64, value, out chars);
                Assert.Equal("Dock2", value.ToString(0, (int)chars));
                WLAN80211pm.GetField(WLAN80211pm.FieldNames.ACTIVE_PROFILE, "", 64, value, out chars);
                Assert.Equal("Dock", value.ToString(0, (int)chars));
                // A passphrase and a profile name holding XML's special characters are sent as text.
                Assert.Equal(0, WLAN80211pm.SetField(WLAN80211pm.FieldNames.PRESHARED_KEY, "R&D \"5\"", "a<b&c>'d"));
                // The value reads back unchanged, so the special characters in both the name and
                // the passphrase survive the round trip.
                WLAN80211pm.GetField(WLAN80211pm.FieldNames.PRESHARED_KEY, "R&D \"5\"", 64, value, out chars);
                Assert.Equal("a<b&c>'d", value.ToString(0, (int)chars));
            }
        }
    }
}
