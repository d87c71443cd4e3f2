/*
 * Takes a snapshot of the machine's network interfaces as plain objects holding name, MAC and IPv4
 * addresses, in the order GetAllNetworkInterfaces returns them. A device is kept only when it has
 * at least one IPv4 address, so IPAddresses[0] exists for each returned item.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace JalvaRio {
public class NetDevice {
  public string Name;
  public PhysicalAddress MacAddress;
  public List<IPAddress> IPAddresses = new List<IPAddress>();

  // Interfaces that are up, not loopback or tunnel, with at least one IPv4 unicast address.
  public static List<NetDevice> GetAllNetDevice() {
    var list = new List<NetDevice>();
    foreach(NetworkInterface nif in NetworkInterface.GetAllNetworkInterfaces()) {
      if(nif.OperationalStatus != OperationalStatus.Up) continue;
      if(nif.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
      if(nif.NetworkInterfaceType == NetworkInterfaceType.Tunnel) continue;
      IPInterfaceProperties prop = nif.GetIPProperties();
      if(prop == null) continue;
      var dev = new NetDevice { Name = nif.Name, MacAddress = nif.GetPhysicalAddress() };
      foreach(UnicastIPAddressInformation uni in prop.UnicastAddresses) {
        // IPv6 addresses are dropped, and a device that has only those is left out below.
        if(uni.Address.AddressFamily == AddressFamily.InterNetwork) dev.IPAddresses.Add(uni.Address);
      }
      if(dev.IPAddresses.Count > 0) list.Add(dev);
    }
    return list;
  }
}
}
