/*
 * Defines a component that can be placed on a designer surface, whose public methods all have
 * empty bodies, so each call returns at once without reading its arguments or changing any state.
 * It has no fields, so no state is shared and no call order is required.
 */
namespace Intermec.Communication.Bluetooth
{
    using Intermec.Communication.Bluetooth;
    using System.ComponentModel;

    /// <summary>
    /// The attribute names the image the Compact Framework designer shows for this component in its
    /// toolbox, and deriving from Component lets a designer host it and gives it Dispose.
    /// </summary>
    [Microsoft.CompactFramework.Design.ToolboxBitmap("DeviceUtility")]
    public class DeviceUtility : Component
    {
        // Methods
        public static void ControlPanel(string address)
        {
        }

        public void AddDevice(string address, string radioStack, string btSocketFactoryAssembly)
        {
        }

        public void AutoSelectDevice(string filePath, string btSocketFactoryAssembly)
        {
        }

        public void BondWithDevice(string address)
        {
        }

        public void CheckDevice(string address)
        {
        }

        /// <summary>
        /// Dispose comes from Component and is separate from this method.
        /// </summary>
        public void Close()
        {
        }

        public void DiscoverDevices(string deviceNickname, string btSocketFactoryAssembly)
        {
        }

        public void Initialize(string radioStack)
        {
        }

        public void ReadDeviceProperties(string address)
        {
        }

        public void RemoveDevice(string address, string radioStack, string btSocketFactoryAssembly)
        {
        }

        public void SaveChanges()
        {
        }

        public void SendDeviceProperties(string address)
        {
        }

        public void SetActiveDevice(string address, string radioStack, string btSocketFactoryAssembly)
        {
        }

        public void SetDefaultDevice(string address, string radioStack, string btSocketFactoryAssembly)
        {
        }

        public void SetDeviceProperty(string address, PropertyName propertyName, string propertyValue)
        {
        }

        public void TestDevice(string address, string authPassword, string btSocketFactoryAssembly)
        {
        }

    }
}
