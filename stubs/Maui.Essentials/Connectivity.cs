// Stands in for the phone's network state (MAUI Essentials): read from the machine's network interfaces.
using System.Net.NetworkInformation;

namespace Microsoft.Maui.Networking
{
    public enum NetworkAccess
    {
        None,
        Internet
    }

    public class Connectivity
    {
        public static Connectivity Current { get; } = new Connectivity();

        /// <summary>
        /// Internet when the machine has a network interface up, loopback aside.
        /// </summary>
        public NetworkAccess NetworkAccess
        {
            get { return NetworkInterface.GetIsNetworkAvailable() ? NetworkAccess.Internet : NetworkAccess.None; }
        }
    }
}
