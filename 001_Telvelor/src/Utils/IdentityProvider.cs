/*
 * Collects identity strings for the running app: its package display name, a device id built from
 * the package-specific hardware token, and the four-part package version.
 */
using System;
using System.Text;
using Windows.ApplicationModel;
using Windows.Storage.Streams;
using Windows.System.Profile;

namespace Telvelor.Utils
{
    public static class IdentityProvider
    {
        public static string GetDeviceId()
        {
            HardwareToken hwToken = HardwareIdentification.GetPackageSpecificToken(null);
            IBuffer hardwareId = hwToken.Id;
            DataReader dataReader = DataReader.FromBuffer(hardwareId);
            byte[] bytes = new byte[hardwareId.Length];
            dataReader.ReadBytes(bytes);

            StringBuilder id = new StringBuilder();
            // Each byte is written in decimal with no separator, so bytes 1, 23 and 200 give
            // "123200".
            for (int i = 0; i < bytes.Length; i++)
            {
                id.Append(bytes[i].ToString());
            }

            return id.ToString();
        }

        /// <summary>
        /// Members are bound at run time, so the object passed in must expose settable AppName,
        /// DeviceId and Version.
        /// </summary>
        internal static void Provide(dynamic identity)
        {
            identity.AppName = Package.Current.DisplayName;
            identity.DeviceId = IdentityProvider.GetDeviceId();
            identity.Version = VersionString();
        }

        private static string VersionString()
        {
            var version = Package.Current.Id.Version;
            return $"{version.Major}.{version.Minor}.{version.Build}.{version.Revision}";
        }
    }
}
