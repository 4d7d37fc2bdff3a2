// The BRI readers' assembly and the native reader's both define Intermec.DataCollection.RFID.Tag.
extern alias bri;
using System;
using System.IO;
using System.Text;
using Intermec.Communication.Bluetooth;
using Intermec.Communication.WLAN;
using Intermec.DataCollection;
using Intermec.DataCollection.RFID;
using Intermec.Multimedia;
using Intermec.Print;

/// <summary>
/// Uses the device libraries as a caller on the handheld would, on the stand-ins' input in
/// standin/ beside the program (or the folder STANDIN_DIR names).
/// </summary>
static class Program
{
    static void Main()
    {
        if (Environment.GetEnvironmentVariable("STANDIN_DIR") == null)
        {
            // A fresh copy of the input beside the program: the stand-ins change what they keep.
            string copy = Path.Combine(Path.GetTempPath(), "standin-example-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(copy);
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "standin")))
                File.Copy(file, Path.Combine(copy, Path.GetFileName(file)));
            Environment.SetEnvironmentVariable("STANDIN_DIR", copy);
        }
        // Drivers and configuration files ship beside the program, as on the device.
        Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
        string standIn = Environment.GetEnvironmentVariable("STANDIN_DIR");

        // WLAN: the radio's link and the configured profiles.
        var ssid = new byte[WLAN80211api.CONST.SSID_LEN];
        var mac = new byte[WLAN80211api.CONST.MAC_ADDR_LEN];
        WLAN80211api.GetSSID(ssid);
        WLAN80211api.GetMac(mac);
        Console.WriteLine("WLAN SSID: " + Encoding.ASCII.GetString(ssid).TrimEnd('\0'));
        Console.WriteLine("WLAN MAC: " + BitConverter.ToString(mac));
        Console.WriteLine("WLAN profiles: " + string.Join(", ", WLAN80211pm.GetProfileNames()));

        // Bluetooth: the configured printers, and those in range.
        var bluetooth = new DeviceUtility();
        bluetooth.Initialize(Path.Combine(standIn, "devices.xml"));
        Console.WriteLine("Bluetooth printers: " + string.Join(", ", bluetooth.GetDevices("Printer", "Serial")));
        bluetooth.DiscoverDevices("Printer", "Serial");
        Console.WriteLine("Bluetooth printers in range: " + string.Join(", ", bluetooth.GetDiscoveredDevices()));
        bluetooth.Close();

        // RFID through the native reader library: identify the tags in the field.
        using (var reader = new Reader())
        {
            string name = reader.FindFirstReader().TrimEnd('\0');
            reader.Open(name);
            var tags = new XMLTagReader(reader.Command("Identify"));
            Console.WriteLine("RFID " + name + " tags: " + string.Join(", ", Array.ConvertAll(tags.Tags, t => t.ID)));
            reader.Close();
        }
    

        // Printing: a line to the NPCP printer, and the line printer of ITC_CONFIG.XML.
        File.WriteAllText(Path.Combine(standIn, "LPT9"), "");
        var npcp = new NPCPPrint();
        npcp.Open();
        npcp.Write(Encoding.ASCII.GetBytes("HELLO\r\n"));
        npcp.Close();
        Console.WriteLine("NPCP printer got: " + File.ReadAllText(Path.Combine(standIn, "LPT9")).Trim());
        var linePrinter = new LinePrinter { PrinterID = "PB42" };
        linePrinter.StatusMessageEventEx += (sender, e) => Console.WriteLine("Line printer: " + e.Message);
        linePrinter.Open();
        linePrinter.ResetFont();
        linePrinter.Cancel();
    

        // Data collection: a barcode, the virtual wedge and the memory button.
        using (var scanner = new BarcodeReader())
        {
            scanner.Read();
            Console.WriteLine("Barcode: " + scanner.DataBufferToString() + " (symbology " + scanner.BCSymbology + ")");
        }
        var wedge = new VirtualWedge();
        wedge.Preamble = "<";
        Console.WriteLine("Wedge preamble: " + wedge.Preamble);
        var serial = new StringBuilder(32);
        Blink.Blink_On(1, 9600, 0);
        Blink.Blink_BtnRead(0, "", 0);
        Blink.Blink_BtnGetSerialNumStr(serial);
        Blink.Blink_Off();
        Console.WriteLine("Memory button: " + serial);
    

        // Camera: the formats it takes, and a line in its event log.
        using (var camera = new Camera(Camera.ImageResolutionType.Medium))
        {
            foreach (var resolution in camera.AvailableImageResolutions)
                Console.WriteLine("Camera format " + resolution.ResolutionID + ": " + resolution.Width + "x" + resolution.Height);
            Camera.EventLog(Path.Combine(standIn, "camera.log"), "Example", "camera opened");
            Console.WriteLine("Camera log: " + File.ReadAllText(Path.Combine(standIn, "camera.log")).Trim());
        }
    

        // RFID over BRI: the stand-in reader on this machine, read by the advanced reader.
        using (var briReader = new StandInReader(standIn))
        {
            var reader = new bri::Intermec.DataCollection.RFID.BRIReader(null, "TCP://127.0.0.1:" + briReader.Port,
                new bri::Intermec.DataCollection.RFID.BRIReader.LoggerOptionsAdv { LogEnable = false });
            reader.Read(null, "ANT");
            Console.WriteLine("BRI reader " + reader.ReaderInfo.BRI_version + " tags: " + string.Join(", ", Array.ConvertAll(reader.Tags, t => t.ToString())));
            reader.Dispose();
        }
    }
}
