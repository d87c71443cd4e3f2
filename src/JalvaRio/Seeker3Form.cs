/*
 * Finds sensors on the local network by polling them over UDP and keeps one row per sensor, keyed
 * by MAC, in the sensor table that the grid is bound to. PingTimer sends a limited broadcast on
 * each tick, and PingDirectedTimer sends one request to each address in networks. Every reply
 * callback parses the returned memory blocks and adds or updates a row, and the row's via flag
 * records how the sensor was reached. Grid clicks and menu items use that flag to pick a unicast
 * to ip_curr or a MAC-headed broadcast when they change the IP, blink, write the description,
 * transfer files or update firmware, all through the one SensorSocket. Settings are kept in three
 * places: window and tool state in application settings, the network list in the registry, and the
 * sensor list in an XML file. The constructor binds the socket and starts its task, Shown loads
 * the saved state, and FormClosed stops the task before it saves.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using OD5000Cli;
using FormLocalizeExtension;

using System.Text;

namespace JalvaRio {
public partial class Seeker3Form : Form {
  /// <summary>
  /// Stored in the row's via column. It chooses the addressing mode of later commands and the blue
  /// IP colouring in CellFormatting.
  /// </summary>
  const string LIMITED_FLAG = "b";
  const string DIRECTED_FLAG = "u";
  /// <summary>
  /// Path prefix on the sensor for the CGI paths that the settings download and upload write into
  /// EXEC_FILENAME.
  /// </summary>
  const string WEB_ROOT = "/home/od5000/www/";
  const string UPSETT_CGI = "unknown.cgi";
  const string SETT_CGI = "sett.cgi";
  /// <summary>
  /// Four-character product code that replies must match, compared with the first four bytes of the
  /// PRODUCT_CODE block. When it is empty, replies from every product are accepted.
  /// </summary>
  string vendor_product = "";
  string www_mivoto_co_jp = "www.maker.example";
  string www_sick_com = "www.partner.example";

  bool err_flag = false;
  /// <summary>
  /// Addresses polled by PingDirectedTimer, one request each per tick. They are read from the
  /// registry by LoadCommonSettings and written back after NetDialog returns OK.
  /// </summary>
  List<IPAddress> networks = new List<IPAddress>();
  int local_port = JALRAREN.DEF_PORT;
  List<IPAddress> my_ip = new List<IPAddress>();
  int err_cnt = 0;
  static readonly string [] mac_vendors = { "FC:F1:CD:", "00:06:77:" };
  /// <summary>
  /// Grid MAC cells that start with this prefix are drawn black and all others orange.
  /// </summary>
  const string mac_vendor_fa = "FC:F1:CD:";
  const string mac_vendor_sick = "00:06:77:";

  bool can_see_internet = true;
  /// <summary>
  /// A relative name, so auto-save reads and writes it in the current working directory.
  /// </summary>
  const string def_filename = "seeker.xml";
  string filename = def_filename;

  /// <summary>
  /// Created on first use by PingVendorHomePage and reused, so the completion handler is attached
  /// only once.
  /// </summary>
  Ping mainPing = null;
  /// <summary>
  /// When false, PingTimer skips the broadcast poll but still marks stale rows and refreshes the
  /// arithmetic windows.
  /// </summary>
  bool limited_broadcast = true;
  /// <summary>
  /// Index 0 holds the most recently created window, because new ones are inserted at the front.
  /// Only the first four are persisted.
  /// </summary>
  List<ArithTool> arith_list = new List<ArithTool>();

  /// <summary>
  /// The order matters: controls must exist before localisation and vendor_switch touch them, and
  /// InitUDP must run before any timer tick uses udp.
  /// </summary>
  public Seeker3Form() {
    InitializeComponent();
    // A language resource loaded by Program takes precedence. Otherwise the embedded resource for
    // the current culture is used, and it also localises tooltips.
    if(Program.lang_resource!=null)
      form_localizer.LoadLanguageResource(this, null, Program.lang_resource);
    else
      form_localizer.LoadLanguageResource(this,toolTip1,"JalvaRio.Resources.lang_??.txt", System.Windows.Forms.Application.CurrentCulture );

    vendor_switch();

    InitUDP();

    // The event arrives on a worker thread, so the handler marshals itself onto the UI thread.
    NetworkChange.NetworkAddressChanged += NetworkAddressChanged;

    // Starts the ping indicator fade from construction time instead of from tick count zero.
    last_ping_tc = Environment.TickCount;
  }

  /// <summary>
  /// Runs after the window is first shown: it restores geometry and tool windows, reloads the
  /// network list, loads the auto-saved sensor list when enabled, and then offers to add a firewall
  /// rule.
  /// </summary>
  private void Seeker3Form_Shown(object sender, EventArgs e) {
    LoadAppSettings();
    LoadCommonSettings();
    if(autoSaveItem.Checked && File.Exists(def_filename))
      LoadFromFile(def_filename);
    CheckFirewall();
  }

  /// <summary>
  /// Looks for a rule keyed by the executable's name and path. If none exists, the user is asked
  /// once per launch, with the localised text held in LblSetFirewall.
  /// </summary>
  void CheckFirewall() {
    string install = System.Windows.Forms.Application.ExecutablePath;
    string app_name = Path.GetFileNameWithoutExtension(install);
    // Without the firewall's COM objects (not on Windows) the question is skipped.
    try {
      if(FirewallEdit.IsRuleExist(app_name, install))
        return;
    }catch(Exception) {
      return;
    }
    if(MessageBox.Show(LblSetFirewall.Text, "Notice", MessageBoxButtons.OKCancel) == DialogResult.OK)
      RunSetRule(app_name, install);
  }

  void vendor_switch() {
    string app_name = Path.GetFileNameWithoutExtension(System.Windows.Forms.Application.ExecutablePath);
    // The product filter and the logo depend on the executable name: "JALRAREN" or "OD5". Any other
    // name leaves vendor_product empty, which accepts every product.
    if(app_name.IndexOf("JALRAREN")>=0) {
      MivotoLogo.Visible = true;
      // Only the first four characters of the product code constant are compared with the replies.
      vendor_product = JALRAREN.PRODUCT_CODE.Substring(0, 4);
      PingVendorHomePage(www_mivoto_co_jp);
    }else if(app_name.IndexOf("OD5") >=0){
      SickLogo.Visible = true;
      vendor_product = "OD5k";
      PingVendorHomePage(www_sick_com);
    }
    // Prefixes the title with the executable name and version. For example, version 3.5 gives
    // "name ver3.05; " followed by the designer title.
    var assembly = System.Reflection.Assembly.GetExecutingAssembly();
    Version version = assembly.GetName().Version;
    Text = app_name + string.Format(" ver{0}.{1:D2}; ", version.Major, version.Minor) + Text;
  }

  /// <summary>
  /// udp is disposed whether or not disposing is true, before the designer components are disposed.
  /// </summary>
  protected override void Dispose(bool disposing) {
    if(udp != null)
      udp.Dispose();
    if(disposing && (components != null)) {
      components.Dispose();
    }
    base.Dispose(disposing);
  }

  /// <summary>
  /// The socket task is stopped first. Events are then pumped until TaskMode turns false, so
  /// callbacks that marshal onto the UI thread can finish before settings are saved and the form
  /// goes away.
  /// </summary>
  private void Seeker3Form_FormClosed(object sender, FormClosedEventArgs e) {
    udp.TaskStop();
    if(autoSaveItem.Checked) {
      SaveToFile(def_filename);
    }
    while(udp.TaskMode)
      System.Windows.Forms.Application.DoEvents();
    SaveAppSettings();
  }

  #region preference
  /// <summary>
  /// Restores state from application settings. Any exception stops the restore part-way and leaves
  /// the rest at designer defaults.
  /// </summary>
  void LoadAppSettings() {
    try {
      // valid reads false after the settings store is replaced; Upgrade copies the previous values
      // across, and the flag is set so this runs once.
      if(!Properties.Settings.Default.valid) {
        Properties.Settings.Default.Upgrade();
        Properties.Settings.Default.valid = true;
      }

      // Width 0 means no geometry has been saved yet, so the designer size and the manual start
      // position stay.
      if(Properties.Settings.Default.Width > 0) {	// saved settings exist
        Top = Properties.Settings.Default.Top;
        Left = Properties.Settings.Default.Left;
        Width = Properties.Settings.Default.Width;
        Height = Properties.Settings.Default.Height;
        WindowState = (FormWindowState)Properties.Settings.Default.WindowState;
      }
      autoSaveItem.Checked = Properties.Settings.Default.AutoSave;
      int arith_count = Properties.Settings.Default.arith_count;
      // A negative count opens one fresh arithmetic window through the menu handler. Otherwise
      // each saved window is rebuilt from keys arith0_pos, arith0_ipA and so on.
      if(arith_count < 0)
        ArithItem_Click(null, null);
      else {
        arith_list.Clear();
        for(int i = 0; i < arith_count; i++) {
          ArithTool arith = new ArithTool(this, dataSet1);
          arith.Location = (Point)Properties.Settings.Default["arith"+i.ToString()+"_pos"];
          arith.Visible = (bool)Properties.Settings.Default["arith"+i.ToString()+"_visible"];
          arith.BringToFront();
          arith.IpA = (string)Properties.Settings.Default["arith"+i.ToString()+"_ipA"];
          arith.IpB = (string)Properties.Settings.Default["arith"+i.ToString()+"_ipB"];
          arith.OpMode = (int)Properties.Settings.Default["arith"+i.ToString()+"_op"];
          arith_list.Add(arith);
        }
      }
      // Zero or a negative value keeps the designer interval of 1000 ms.
      int ping_interval = Properties.Settings.Default.ping_interval;
      if(ping_interval > 0)
        PingTimer.Interval = ping_interval;
      shiftJisItem.Checked = Properties.Settings.Default.ja_Shift_JIS;
    }catch(Exception) {
    }
  }

  /// <summary>
  /// Window geometry is taken from RestoreBounds when the window is maximised or minimised, so the
  /// normal size comes back on the next launch.
  /// </summary>
  void SaveAppSettings() {
    Properties.Settings.Default.WindowState = (int)WindowState;
    if(WindowState == FormWindowState.Normal) {	// save current size if normal
      Properties.Settings.Default.Top = Top;
      Properties.Settings.Default.Left = Left;
      Properties.Settings.Default.Width = Width;
      Properties.Settings.Default.Height = Height;
    } else {	// save restored size if maximized or minimized
      Properties.Settings.Default.Top = RestoreBounds.Top;
      Properties.Settings.Default.Left = RestoreBounds.Left;
      Properties.Settings.Default.Width = RestoreBounds.Width;
      Properties.Settings.Default.Height = RestoreBounds.Height;
    }
    Properties.Settings.Default.AutoSave = autoSaveItem.Checked;
    // At most four windows are saved, to keys arith0 to arith3; any further windows are dropped.
    Properties.Settings.Default.arith_count = Math.Min(arith_list.Count, 4);
    for(int i = 0; i < 4 && i < arith_list.Count; i++) {
      Properties.Settings.Default["arith"+i.ToString()+"_pos"] = arith_list[i].Location;
      Properties.Settings.Default["arith"+i.ToString()+"_ipA"] = arith_list[i].IpA;
      Properties.Settings.Default["arith"+i.ToString()+"_ipB"] = arith_list[i].IpB;
      Properties.Settings.Default["arith"+i.ToString()+"_op"] = arith_list[i].OpMode;
      Properties.Settings.Default["arith"+i.ToString()+"_visible"] = arith_list[i].Visible;
    }
    Properties.Settings.Default.ping_interval = PingTimer.Interval;
    Properties.Settings.Default.ja_Shift_JIS = shiftJisItem.Checked;

    Properties.Settings.Default.valid = true;
    Properties.Settings.Default.Save();
  }
  /// <summary>
  /// Reads the registry subkey networks, which holds a count and values ip0, ip1 and so on.
  /// CreateSubKey makes the key if it is missing. Entries that fail to parse are skipped, so the
  /// list can end up shorter than count, and any exception leaves what was read so far.
  /// </summary>
  void LoadCommonSettings() {
    networks.Clear();
    try {
      using(var regkey = AppSamples.RegistryKey()) {
        using(var subkey = regkey.CreateSubKey("networks")) {
          int count = (int)subkey.GetValue("count", 0);
          for(int i = 0; i < count; i++) {
            string strIP = (string)subkey.GetValue("ip" + i, "");
            IPAddress ip = IPAddress.Any;
            if(IPAddress.TryParse(strIP, out ip))
              networks.Add(ip);
          }
        }
      }
    }catch(System.Exception){}
  }

  /// <summary>
  /// Writes count and one value per address under the same subkey that LoadCommonSettings reads.
  /// Failures are ignored.
  /// </summary>
  void SaveCommonSettings() {
    try {
      using(var regkey = AppSamples.RegistryKey()) {
        using(var subkey = regkey.CreateSubKey("networks")) {
          subkey.SetValue("count", networks.Count);
          for(int i = 0; i < networks.Count; i++)
            subkey.SetValue("ip" + i, networks[i]);
        }
      }
    }catch(System.Exception){}
  }
  #endregion preference

  /// <summary>
  /// Records the time and colour so that timer1msec can fade the message through fade_error.
  /// </summary>
  void setErrorLabel(Color color, string text) {
    err_tc = Environment.TickCount;
    err_flag = true;
    errorLabel.Text = text;
    err_color = color;
    errorLabel.ForeColor = color;
  }

  /// <summary>
  /// Blends linearly from err_color towards grey 224 over 2000 ms. For pure red at t=1000:
  /// r=(224000+255000)/2000=239, g=b=224000/2000=112. After 2000 ms the label turns silver and
  /// fading stops.
  /// </summary>
  void fade_error(int t) {
    if(t < 2000) {
      Color prev_color = errorLabel.ForeColor;
      int r = (224*t + err_color.R * (2000 - t))/2000;
      int g = (224*t + err_color.G * (2000 - t))/2000;
      int b = (224*t + err_color.B * (2000 - t))/2000;
      errorLabel.ForeColor = Color.FromArgb(r, g, b);
    }else {
      err_flag = false;
      errorLabel.ForeColor = Color.Silver;
    }
  }

  /// <summary>
  /// Tick count when the current error message was set.
  /// </summary>
  int err_tc;
  Color err_color;
  /// <summary>
  /// One socket for all traffic: polling, commands and file transfers.
  /// </summary>
  SensorSocket udp;
  EndPoint broadcast;
  /// <summary>
  /// localip and netmask drive the subnet test that colours IP cells. The adapter selection can
  /// replace localip without changing netmask.
  /// </summary>
  IPAddress localip;
  IPAddress netmask;
  /// <summary>
  /// Tick count of the last poll, which the ping indicator fades from.
  /// </summary>
  int last_ping_tc;

  void InitUDP() {
    udp = new SensorSocket();
    // ReuseAddress is set before Bind so the port can be bound even if another socket already
    // holds it.
    udp.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
    var localEP = new IPEndPoint(IPAddress.Any, local_port);
    udp.Bind(localEP);
    // Limited broadcast endpoint on the default sensor port, used for all MAC-headed commands.
    broadcast = new IPEndPoint(IPAddress.Broadcast, JALRAREN.DEF_PORT);
    hostnameLabel.Text = Dns.GetHostName();
    GetLocalIp();

    LoadAdapter();
    // Starts the socket's background task. Errors it reports are shown in the error label, and the
    // handler returns false.
    udp.TaskStart(this, (ex) => {
      setErrorLabel(Color.Fuchsia, ex.Message);
      return false; } );
  }

  void NetworkAddressChanged(object sender, EventArgs e) {
    if(InvokeRequired) {
      var x = new NetworkAddressChangedEventHandler(NetworkAddressChanged);
      Invoke(x, new object[]{sender, e});
    }else {
      // Rereads the interfaces so that localip, netmask and the label follow the new address.
      GetLocalIp();
      setErrorLabel(Color.Black, "local IP changed to " + localipLabel.Text);
    }
  }

  /// <summary>
  /// The first unicast address that passes the filters (interface up, not loopback, not a tunnel)
  /// sets netmask, localip and the label. Later addresses are only collected into the list.
  /// </summary>
  void GetLocalIp() {
    var netif_list = new List<object>();
    foreach(NetworkInterface nif in NetworkInterface.GetAllNetworkInterfaces()) {
      if(nif.OperationalStatus != OperationalStatus.Up) continue;
      if(nif.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
      if(nif.NetworkInterfaceType == NetworkInterfaceType.Tunnel) continue;
      IPInterfaceProperties prop = nif.GetIPProperties();
      if(prop == null) continue;
      foreach(UnicastIPAddressInformation uni in prop.UnicastAddresses) {
        if(uni.IPv4Mask == IPAddress.Any) continue;
        if(netif_list.Count == 0) {
          netmask = uni.IPv4Mask;
          localip = uni.Address;
          localipLabel.Text = localip.ToString();
        }
        netif_list.Add(uni);
      }
    }
    Console.WriteLine(netif_list);
  }

  /// <summary>
  /// Shows the adapter picker modally. Its close handler applies the adapter stored in settings.
  /// </summary>
  private void AdapterWindowCommandExec() {
    AdapterWindow popupWindow = new AdapterWindow();
    popupWindow.Closed += new EventHandler(AdapterWindow_FormClosed);
    popupWindow.ShowDialog();
  }

  /// <summary>
  /// Uses the first IP of the chosen adapter. If the stored adapter no longer exists, localip keeps
  /// its value.
  /// </summary>
  private void AdapterWindow_FormClosed(object sender, EventArgs e) {
    NetDevice selected = GetSelectedAdapter(Properties.Settings.Default.Adapter);
    if(selected != null) {
      Console.WriteLine("select adapter" + selected.IPAddresses[0].ToString());
      localip = selected.IPAddresses[0];
      localipLabel.Text = localip.ToString();
    }
  }

  /// <summary>
  /// The stored string is "MAC-IP". Only the part before the first '-' is compared with each
  /// device's MacAddress text, and null is returned when none matches.
  /// </summary>
  private NetDevice GetSelectedAdapter(string adapterName) {
    string[] infos = adapterName.Split('-');
    List<NetDevice> adapterlist = NetDevice.GetAllNetDevice();
    foreach(NetDevice adapter in adapterlist) {
      if(adapter.MacAddress.ToString() == infos[0]) {
        return adapter;
      }
    }
    return null;
  }

  /// <summary>
  /// With no adapters the form closes. A stored choice is looked up; with no stored choice and
  /// exactly one adapter, that adapter is chosen and stored. In every other case, including a
  /// stored adapter that is gone, the picker is shown. Exceptions are swallowed.
  /// </summary>
  private void LoadAdapter()
  {
      try
      {
          List<NetDevice> adapterlist = NetDevice.GetAllNetDevice();

          if (adapterlist.Count == 0)
          {
              MessageBox.Show(LblNoAdapter.Text, "Notice");

              this.Close();
          }
          else
          {
              NetDevice adapter = null;

              if (Properties.Settings.Default.Adapter.Length > 0)
              {
                  adapter = GetSelectedAdapter(Properties.Settings.Default.Adapter);
              }
              else
              {
                  if (adapterlist.Count == 1)
                  {
                      adapter = adapterlist[0];
                      Properties.Settings.Default.Adapter = string.Format("{0}-{1}", adapterlist[0].MacAddress.ToString(), adapterlist[0].IPAddresses[0].ToString());
                  }
              }

              if (adapter == null)
              {
                  AdapterWindowCommandExec();
              }
              else
              {
                  localip = adapter.IPAddresses[0];
                  localipLabel.Text = localip.ToString();
                  Console.WriteLine("Use the first IP address found" + adapter.IPAddresses[0].ToString());
              }
          }
      }
      catch (System.Exception)
      {
      }
  }

  /// <summary>
  /// Starts the helper executable beside the application with the runas verb, so it asks for
  /// elevation, and waits for it to exit. A Win32Exception, raised for example when elevation is
  /// declined, is ignored.
  /// </summary>
  private void RunSetRule(string exeName, string installPath) {
    var confExe = Path.GetDirectoryName(installPath) + "\\FirewallEdit.exe";
    if(File.Exists(confExe)) {
      var si = new System.Diagnostics.ProcessStartInfo();
      si.UseShellExecute = true;
      si.FileName = confExe;
      si.Verb = "runas";
      si.Arguments = string.Format("{0} {1}", exeName, installPath);
      si.ErrorDialog = false;
      try {
        var p = System.Diagnostics.Process.Start(si);
        p.WaitForExit();
      } catch(System.ComponentModel.Win32Exception) {
      }
    }
  }

  string IpStr(byte[] buffer, int index) {
    return string.Format("{0}.{1}.{2}.{3}", buffer[index], buffer[index+1], buffer[index+2], buffer[index+3] );
  }

  /// <summary>
  /// Sends one limited broadcast carrying a broadcast MAC header and several memory reads. The
  /// callback runs once per reply and fills the buffers declared here before it is called.
  /// </summary>
  void ping() {
    byte[] bc_mac = new byte[6];
    byte[] bc_sttype = new byte[12];
    byte[] bc_description = new byte[32];
    byte[] bc_netconf = new byte[46];
    int[] bc_securimode = new int[1];
    byte[] bc_language = new byte[20];
    byte[] bc_text = new byte[32];
    int[] bc_netstat = new int[1];
    // One 40-byte read from PRODUCT_CODE supplies the product (bytes 0-3), the version (bytes
    // 4-11) and the IP, netmask and gateway found at the SHM offsets.
    byte[] buf = new byte[40];
    var cmds = new Cmd[]{
      new MacHead(-1, OD5000.BroadcastMac(), bc_mac),
      new MemRead(SHM.PRODUCT_CODE, bc_sttype),
      new MemRead(SHM.NETNODE, bc_netstat),
      new MemRead(SHM.HOSTNAME, bc_netconf),
      new MemRead(SHM.DESCRIPTION_CP, bc_description),
      new MemRead(SHM.DISPLAY_TEXT, bc_language),
      new MemRead(SHM.DISPL_VALUE, bc_securimode),
      new MemRead(SHM.PRODUCT_CODE, buf),
      new MemRead(SHM.DISPLAY_TEXT, bc_text),
    };
    int tc = Environment.TickCount;
    int broadcast_timeout = 100;

    udp.TaskOnce(broadcast, cmds, broadcast_timeout, false, (x, from) => {
     string receive_product = Encoding.ASCII.GetString(buf, 0, 4);

     // Returning true skips a reply from another product while still waiting for more replies.
     if(vendor_product!="" && vendor_product != receive_product)
       return true;
     var mac = OD5000.MacToString(bc_mac);
     string receive_ver;
     // A zero byte 4 marks a numeric version: bytes 4-7 big-endian plus a four-character suffix
     // from bytes 8-11. For example, bytes 0,0,1,2 and "b" give "258b". Otherwise bytes 4-7 are
     // read as ASCII.
     if(buf[4]==0) {
       var version = (buf[4]<<24) + (buf[5]<<16) + (buf[6]<<8) + (buf[7]<<0);
       var version_letter = Encoding.ASCII.GetString(buf, 8, 4).Trim('\0');
       receive_ver = version.ToString()+version_letter;
     }else
       receive_ver = Encoding.ASCII.GetString(buf, 4, 4).Trim('\0');

     string ip_set = IpStr(buf, SHM.IP_SET);    // configured ipaddress
     string ip_curr = ((IPEndPoint)from).Address.ToString();  // last received ipaddress
     string netmask_set = IpStr(buf, SHM.NETMASK);
     string gateway_set = IpStr(buf, SHM.GATEWAY);
     string description = "";
     // The first two bytes give a big-endian code page and the next 30 bytes the text. An unknown
     // code page puts the exception message into the description.
     int codepage = (bc_description[0]<<8) + bc_description[1];
     try {
       description = Encoding.GetEncoding(codepage).GetString(bc_description, 2, 30).Trim('\0');
     }catch(Exception ex) {
       description = ex.Message;
     }
     string receive_text = Encoding.UTF8.GetString(bc_text, 0, 32).Trim('\0');
     // Rows are matched by MAC. An existing row is not updated while any grid cell is being
     // edited, so an edit in progress is not overwritten.
     var row = dataSet1.sensor.FindBymac(mac);
     if(row == null) {
       row = dataSet1.sensor.AddsensorRow(
         receive_product, receive_ver, ip_curr, mac, description,
         receive_text, DateTime.Now, netmask_set, gateway_set, ip_set,
         LIMITED_FLAG);
       notFoundLabel.Visible = false;
     }else {
       if(!sensorGrid.IsCurrentCellInEditMode) {
         row.product = receive_product;
         row.ver = receive_ver;
         row.ip_curr = ip_curr;
         row.ip_set = ip_set;
         row.description = description;
         row.display = receive_text;
         row.last_time = DateTime.Now;
         row.netmask = netmask_set;
         row.gateway = gateway_set;
         row.via = LIMITED_FLAG;
       }
     }
     // The callback accepts replies until 100 ms after the send and then returns false, which ends
     // the wait.
     return (Environment.TickCount - tc < broadcast_timeout);
     });
  }
  /// <summary>
  /// Polls one address, typically a directed broadcast, with a plain header. The MAC comes from the
  /// MAC_BASE offset of the product block, not from a MAC header. It waits up to 1000 ms and tags
  /// rows with DIRECTED_FLAG.
  /// </summary>
  void pingDirected(IPAddress network) {
    byte[] bc_description = new byte[32];
    byte[] bc_text = new byte[32];
    byte[] buf = new byte[40];
    var cmds = new Cmd[]{
      new CmdHead(),
      new MemRead(SHM.DESCRIPTION_CP, bc_description),
      new MemRead(SHM.PRODUCT_CODE, buf),
      new MemRead(SHM.DISPLAY_TEXT, bc_text),
    };
    int tc = Environment.TickCount;
    int directed_timeout = 1000;

    var network_broadcast = new IPEndPoint( network, JALRAREN.DEF_PORT);
    udp.TaskOnce(network_broadcast, cmds, directed_timeout, false, (x, from) => {
       string receive_product = Encoding.ASCII.GetString(buf, 0, 4);
       if(vendor_product!="" && vendor_product != receive_product)
         return true;
       var mac = OD5000.MacToString(buf, SHM.MAC_BASE, 6);
       string receive_ver;
       if(buf[4]==0) {
         var version = (buf[4]<<24) + (buf[5]<<16) + (buf[6]<<8) + (buf[7]<<0);
         var version_letter = Encoding.ASCII.GetString(buf, 8, 4).Trim('\0');
         receive_ver = version.ToString()+version_letter;
       }else
         receive_ver = Encoding.ASCII.GetString(buf, 4, 4).Trim('\0');

       string ip_set = IpStr(buf, SHM.IP_SET);    // configured ipaddress
       string ip_curr = ((IPEndPoint)from).Address.ToString();  // last received ipaddress
       string netmask_set = IpStr(buf, SHM.NETMASK);
       string gateway_set = IpStr(buf, SHM.GATEWAY);
       string description = "";
       int codepage = (bc_description[0]<<8) + bc_description[1];
       try {
         description = Encoding.GetEncoding(codepage).GetString(bc_description, 2, 30).Trim('\0');
       }catch(Exception ex) {
         description = ex.Message;
       }
       string receive_text = Encoding.UTF8.GetString(bc_text, 0, 32).Trim('\0');
       var row = dataSet1.sensor.FindBymac(mac);
       if(row == null) {
         row = dataSet1.sensor.AddsensorRow(
           receive_product, receive_ver, ip_curr, mac, description,
           receive_text, DateTime.Now, netmask_set, gateway_set, ip_set,
           DIRECTED_FLAG);
         notFoundLabel.Visible = false;
       }else {
         if(!sensorGrid.IsCurrentCellInEditMode) {
           row.product = receive_product;
           row.ver = receive_ver;
           row.ip_curr = ip_curr;
           row.ip_set = ip_set;
           row.description = description;
           row.display = receive_text;
           row.last_time = DateTime.Now;
           row.netmask = netmask_set;
           row.gateway = gateway_set;
           row.via = DIRECTED_FLAG;
         }
       }
       return (Environment.TickCount - tc < directed_timeout);
    });
  }

  /// <summary>
  /// Does nothing while a cell is being edited. An exception shows in the error label and
  /// increments err_cnt; a successful tick resets err_cnt to 0.
  /// </summary>
  void PingTimer_Tick(object sender, EventArgs e) {
    if(!sensorGrid.IsCurrentCellInEditMode) {
      try {
        if(limited_broadcast) {
          ping();
          last_ping_tc = Environment.TickCount;
          pingLabel.ForeColor = Color.Black;
        }
        // Rows not heard from in the last 5 s show "connection lost". A row last seen 6 s ago is
        // marked on this tick, and the next reply overwrites the text.
        var timeout = DateTime.Now.AddSeconds(-5);
        foreach(DataSet1.sensorRow row in dataSet1.sensor.Where(x => x.last_time < timeout)) {
          row.display = "connection lost";
        }
        RefreshArithAll();
        err_cnt = 0;
      } catch(System.Exception ex) {
        setErrorLabel(Color.Fuchsia, ex.Message);
        err_cnt++;
      }
    }
  }

  void PingDirectedTimer_Tick(object sender, EventArgs e) {
    if(!sensorGrid.IsCurrentCellInEditMode) {
      try {
        // All addresses are polled on each tick, and the indicator restarts after each send.
        foreach(IPAddress network in networks) {
          pingDirected(network);
          last_ping_tc = Environment.TickCount;
          pingLabel.ForeColor = Color.Black;
        }
      }catch(System.Exception ex) {
        setErrorLabel(Color.Fuchsia, ex.Message);
        err_cnt++;
      }
    }
  }

  /// <summary>
  /// Fades the indicator background from cyan to black over 1000 ms after the last poll. At 250 ms,
  /// 255*250/1000=63, so the brightness is 192. How often it actually runs is limited by the
  /// Windows Forms timer resolution.
  /// </summary>
  void timer1msec_Tick(object sender, EventArgs e) {
    try {
      var tc = Environment.TickCount;
      int brightness = 255 - 255 * (tc - last_ping_tc)/1000;
      if(brightness < 0)
        brightness = 0;
      else if(brightness > 255)
        brightness = 255;
      pingLabel.BackColor = Color.FromArgb(0, brightness, brightness);
      pingLabel.ForeColor = Color.White;
      if(err_flag)
        fade_error(tc - err_tc);
    }catch(System.Exception ex) {
      setErrorLabel(Color.Fuchsia, ex.Message);
    }
  }

  void exitMenuItem_Click(object sender, EventArgs e) {
    Close();
  }

  /// <summary>
  /// Sets cell colours from the bound text. It needs the via cell of the same row, and it uses
  /// localip and netmask for the subnet check.
  /// </summary>
  void sensorGrid_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e) {
    var dgv = sender as DataGridView;
    string s = e.Value.ToString();
    string dpname = dgv.Columns[e.ColumnIndex].DataPropertyName;
    switch(dpname) {
    case "ip_curr":
      // Directed rows are blue. Other rows are black when the IP is in the local subnet and red
      // when it is not, which marks a sensor reached by broadcast from another subnet.
      string via = (string)dgv[viaColumn.Index, e.RowIndex].Value;
      if(via.IndexOf(DIRECTED_FLAG) >= 0)
        e.CellStyle.ForeColor = Color.Blue;
      else if(OD5000.SubnetMatch(IPAddress.Parse(s), localip, netmask))
        e.CellStyle.ForeColor = Color.Black;
      else
        e.CellStyle.ForeColor = Color.Red;
      break;
    case "mac":
      if(s.IndexOf(mac_vendor_fa) == 0)
        e.CellStyle.ForeColor = Color.Black;
      else
        e.CellStyle.ForeColor = Color.Orange;
      break;
    case "display":
      // "lost" in the text (from the stale-row marking) is shown in fuchsia.
      if(s.IndexOf("lost") >= 0) {
        e.CellStyle.ForeColor = Color.Fuchsia;
      } else {
	// If character 11 is present and not a space, lowercase h and l after index 4 set the colour;
	// otherwise uppercase H and L do. An 'A' anywhere wins. For example, "+01.234 H" is 9
	// characters long, so it takes the else branch, H is at index 8 > 4, and the cell is red.
	if(s.Length > 11 && s[11] != ' ') {
	  /* status only or both */
	  if(s.IndexOf('A') >= 0)
	    e.CellStyle.ForeColor = Color.Fuchsia;
	  else if(s.LastIndexOf('h') > 4)
	    e.CellStyle.ForeColor = Color.Red;
	  else if(s.LastIndexOf('l') > 4)
	    e.CellStyle.ForeColor = Color.Orange;
	  else
	    e.CellStyle.ForeColor = Color.Black;
	} else {
	  if(s.IndexOf('A') >= 0)
	    e.CellStyle.ForeColor = Color.Fuchsia;
	  else if(s.LastIndexOf('H') > 4)
	    e.CellStyle.ForeColor = Color.Red;
	  else if(s.LastIndexOf('L') > 4)
	    e.CellStyle.ForeColor = Color.Orange;
	  else
	    e.CellStyle.ForeColor = Color.Black;
	}
        // At the designer width of 120 the column is narrow, so only the text after the first
        // space is shown. For example, "abc 1.23" is displayed as "1.23".
        int display_width = sensorGrid.Columns[e.ColumnIndex].Width;
        if(display_width <= 160) {
          int x = s.IndexOf(' ');
          if(x > 0)
            e.Value = s.Substring(x + 1);
        }
        e.FormattingApplied = true;
      }
      break;
    }
  }

  void sensorGrid_CellContentClick(object sender, DataGridViewCellEventArgs e) {
    var dgv = sender as DataGridView;
    if(e.ColumnIndex == webColumn.Index) {
      string ip = "http://" + (string)dgv[ipColumn2.Index, e.RowIndex].Value;
      OpenBrowser(ip);
    }else if(e.ColumnIndex == configColumn.Index) {
      string mac = (string)dgv[macColumn.Index, e.RowIndex].Value;
      ShowIpDlg(mac);
    }
  }

  void OpenBrowser(string url) {
    // Mono does not hand a URL on to the desktop's opener, so xdg-open is started directly there.
    if(Environment.OSVersion.Platform == PlatformID.Unix)
      System.Diagnostics.Process.Start("xdg-open", url);
    else
      System.Diagnostics.Process.Start(url);
  }

  void webMenuItem_Click(object sender, EventArgs e)
  {
    // Acts on the grid's current row, not on a row under the mouse.
    string ip = "http://" + (string)sensorGrid[ipColumn2.Index, sensorGrid.CurrentRow.Index].Value;
    OpenBrowser(ip);
  }

  /// <summary>
  /// Finds the row by MAC, shows its current settings, and on OK sends new network settings
  /// addressed as that row was discovered.
  /// </summary>
  void ShowIpDlg(string mac) {
    var row = dataSet1.sensor.FindBymac(mac);
    var dlg = new IpDialog();
    bool dhcp = row.ip_set == null || row.ip_set == "0.0.0.0";
    if(dlg.ShowDialog(mac, row.ip_curr, row.netmask, row.gateway, dhcp) == DialogResult.OK) {
      byte[] ip_set = ((dlg.DHCP)? IPAddress.Any : dlg.Ip).GetAddressBytes();
      byte[] netmask_set = dlg.Netmask.GetAddressBytes();
      byte[] gateway_set = dlg.Gateway.GetAddressBytes();
      row.display = "ip changing ...";
      Cmd[] cmds;
      IPEndPoint ep;
      // A sensor found by directed poll is sent a unicast to its current IP. Otherwise the command
      // carries a MAC header and goes out as a limited broadcast, which reaches a sensor whose IP
      // is outside this subnet. Netmask, gateway and IP are written first, then
      // CHANGE_IP is written to APP_EXEC.
      if(row.via == DIRECTED_FLAG) {
	cmds = new Cmd[]{new CmdHead(), new MemWrite(SHM.NETMASK, netmask_set), new MemWrite(SHM.GATEWAY, gateway_set), new MemWrite(SHM.IP_SET, ip_set), new MemWrite(SHM.APP_EXEC, APP_EXEC.CHANGE_IP)};
        ep = new IPEndPoint(IPAddress.Parse(row.ip_curr), JALRAREN.DEF_PORT);
      }else {
	cmds = new Cmd[]{new MacHead(-1, mac), new MemWrite(SHM.NETMASK, netmask_set), new MemWrite(SHM.GATEWAY, gateway_set), new MemWrite(SHM.IP_SET, ip_set), new MemWrite(SHM.APP_EXEC, APP_EXEC.CHANGE_IP)};
        ep = new IPEndPoint(IPAddress.Broadcast, JALRAREN.DEF_PORT);
      }
      // Waits up to 100 ms. The first reply confirms the change in the error label and returns
      // false to stop waiting.
      udp.TaskOnce(ep, cmds, 100, true, (x, from) => {
        setErrorLabel(Color.Black, "ip changed to " + (dlg.DHCP? "dynamic" : dlg.Ip.ToString()));
        return false;
      });
    }
  }

  void ipMenuItem_Click(object sender, EventArgs e)
  {
    string mac = (string)sensorGrid[macColumn.Index, sensorGrid.CurrentRow.Index].Value;
    ShowIpDlg(mac);
  }

  void highlight(string mac) {
    if(mac == "" || mac == null)
      return;
    // Writes 500 to HIGHLIGHT of the sensor matching this MAC. The reply callback returns
    // false, which ends the wait.
    var cmds = new Cmd[]{new MacHead(-1, mac), new MemWrite(SHM.HIGHLIGHT, 500)};
    udp.TaskOnce(broadcast, cmds, 100, true, (x, from) => {
      return false;
    });
  }

  /// <summary>
  /// Sends the same HIGHLIGHT write as highlight, but by unicast to the given IP with a plain
  /// header.
  /// </summary>
  void highlight_ip(string ip) {
    if(ip == "" || ip == null)
      return;
    var cmds = new Cmd[]{new CmdHead(), new MemWrite(SHM.HIGHLIGHT, 500)};
    var ep = new IPEndPoint(IPAddress.Parse(ip), JALRAREN.DEF_PORT);
    udp.TaskOnce(ep, cmds, 100, true, (x, from) => {
      return false;
    });
  }

  void blinkMenuItem_Click(object sender, EventArgs e)
  {
    // Directed rows are addressed by IP, and other rows by MAC broadcast.
    string via = (string)sensorGrid.CurrentRow.Cells[viaColumn.Index].Value;
    if(via == DIRECTED_FLAG) {
      string ip = (string)sensorGrid.CurrentRow.Cells[ipColumn2.Index].Value;
      highlight_ip(ip);
    }else {
      string mac = (string)sensorGrid.CurrentRow.Cells[macColumn.Index].Value;
      highlight(mac);
    }
  }

  void sensorGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
  {
    // Double-click highlights by MAC broadcast whatever the row's via flag.
    string mac = (string)sensorGrid.CurrentRow.Cells[macColumn.Index].Value;
    highlight(mac);
  }

  /// <summary>
  /// Shift_JIS is used only when the menu option is checked and the UI culture's language is "ja";
  /// everything else uses UTF-8, code page 65001.
  /// </summary>
  int DefaultCodePage() {
    if(shiftJisItem.Checked) {
      string twoLetterCode = Application.CurrentCulture.TwoLetterISOLanguageName;
      if(twoLetterCode == "ja")
        return Encoding.GetEncoding("shift_jis").CodePage;
    }
    return Encoding.UTF8.CodePage;
  }

  /// <summary>
  /// Builds a 34-byte block: the code page big-endian in bytes 0-1, then at most 32 encoded bytes.
  /// Longer text is cut at byte 32. For UTF-8 the header is 0xFD,0xE9 (65001).
  /// </summary>
  void WriteDescriptionMac(string mac, string description)  {
    int codepage = DefaultCodePage();
    var bc_description = new byte[34];
    var desc_bytes = Encoding.GetEncoding(codepage).GetBytes(description);
    Buffer.BlockCopy(desc_bytes, 0, bc_description, 2, (desc_bytes.Length < 32)? desc_bytes.Length : 32);
    bc_description[0] = (byte)(codepage>>8);
    bc_description[1] = (byte)(codepage);
    var cmds = new Cmd[] {
      new MacHead(-1, mac),
      new MemWrite(SHM.DESCRIPTION_CP, bc_description),
    };
    udp.TaskOnce(broadcast, cmds, 100, true, (cmds2, from) => {
      setErrorLabel(Color.Black, "write description");
      return false;
    });
  }

  /// <summary>
  /// Builds the same block as WriteDescriptionMac but sends it by unicast to the sensor's IP with a
  /// plain header.
  /// </summary>
  void WriteDescriptionIP(string ip, string description)  {
    int codepage = DefaultCodePage();
    var bc_description = new byte[34];
    var desc_bytes = Encoding.GetEncoding(codepage).GetBytes(description);
    Buffer.BlockCopy(desc_bytes, 0, bc_description, 2, (desc_bytes.Length < 32)? desc_bytes.Length : 32);
    bc_description[0] = (byte)(codepage>>8);
    bc_description[1] = (byte)(codepage);
    var cmds = new Cmd[] {
      new CmdHead(),
      new MemWrite(SHM.DESCRIPTION_CP, bc_description),
    };
   var ep = new IPEndPoint(IPAddress.Parse(ip), JALRAREN.DEF_PORT);
    udp.TaskOnce(ep, cmds, 100, true, (cmds2, from) => {
      setErrorLabel(Color.Black, "write description");
      return false;
    });
  }

  void sensorGrid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
  {
    // Only description edits are sent to the sensor; the edited value is taken from the current
    // row.
    if(e.ColumnIndex == descriptionColumn.Index) {
      string newDescription = sensorGrid.CurrentRow.Cells[descriptionColumn.Index].Value.ToString();
      string via = (string)sensorGrid.CurrentRow.Cells[viaColumn.Index].Value;
      if(via == DIRECTED_FLAG) {
	 string ip = (string)sensorGrid.CurrentRow.Cells[ipColumn2.Index].Value;
	 WriteDescriptionIP(ip, newDescription);
      }else {
	 string mac = (string)sensorGrid.CurrentRow.Cells[macColumn.Index].Value;
	 WriteDescriptionMac(mac, newDescription);
      }
    }
  }

  /// <summary>
  /// Opens the vendor site only while can_see_internet is true.
  /// </summary>
  void MivotoLogo_Click(object sender, EventArgs e) {
    if(can_see_internet)
      OpenBrowser("http://" + www_mivoto_co_jp + "/");
  }

  void SickLogo_Click(object sender, EventArgs e) {
    if(can_see_internet)
      OpenBrowser("http://" + www_sick_com + "/");
  }

  /// <summary>
  /// Replaces the whole sensor table. DTD processing is prohibited and no resolver is set, so the
  /// XML cannot pull in external content. The name is remembered as the start point for later
  /// dialogs.
  /// </summary>
  public void LoadFromFile(string filename) {
    dataSet1.Clear();
    var settings = new XmlReaderSettings();
    settings.DtdProcessing = DtdProcessing.Prohibit;
    settings.XmlResolver = null;
    using(var reader = XmlReader.Create(filename, settings))
      dataSet1.ReadXml(reader);
    notFoundLabel.Visible = dataSet1.sensor.Count <= 0;
    this.filename = filename;
  }

  public void SaveToFile(string filename) {
    dataSet1.WriteXml(filename);
    this.filename = filename;
  }

  void openMenuItem_Click(object sender, EventArgs e) {
    // Opens the dialog in the folder of the last loaded or saved file.
    if(filename != "") {
      openXmlDialog.InitialDirectory = Path.GetDirectoryName(filename);
      openXmlDialog.FileName = Path.GetFileName(filename);
    }
    if(openXmlDialog.ShowDialog() == DialogResult.OK)
      LoadFromFile(openXmlDialog.FileName);
  }

  void saveMenuItem_Click(object sender, EventArgs e) {
    if(filename != "") {
      saveXmlDialog.InitialDirectory = Path.GetDirectoryName(filename);
      saveXmlDialog.FileName = Path.GetFileName(filename);
    }
    if(saveXmlDialog.ShowDialog() == DialogResult.OK)
      SaveToFile(saveXmlDialog.FileName);
  }

  /// <summary>
  /// Toggles only the broadcast poll; directed polling keeps running.
  /// </summary>
  void pingLabel_DoubleClick(object sender, EventArgs e) {
    PingTimer.Enabled = !PingTimer.Enabled;
    setErrorLabel(Color.Black, PingTimer.Enabled? "poling start" : "poling stopped");
  }

  /// <summary>
  /// Logo cursors stay at the default until an asynchronous ping to the host succeeds and sets them
  /// to the hand cursor. The ping waits up to 10000 ms with TTL 64, don't-fragment set and a
  /// 32-byte payload.
  /// </summary>
  void PingVendorHomePage(string host) {
    MivotoLogo.Cursor = Cursors.Default;
    SickLogo.Cursor = Cursors.Default;
    if(mainPing == null) {
      mainPing = new Ping();
      mainPing.PingCompleted += (object sender, PingCompletedEventArgs e)=>{
        try {
          if(e.Reply != null && e.Reply.Status == IPStatus.Success) {
            MivotoLogo.Cursor = Cursors.Hand;
            SickLogo.Cursor = Cursors.Hand;
          }
        }catch(System.Exception ex) {
          Console.WriteLine(ex.Message);
        }
      };
    }
    PingOptions options = new PingOptions(64, true);
    byte [] data = Encoding.ASCII.GetBytes(new string('A', 32));
    mainPing.SendAsync(host, 10000, data, options, null);
  }
  /// <summary>
  /// On OK, takes the broadcast option from the dialog and saves networks to the registry.
  /// </summary>
  void NetInfoItem_Click(object sender, EventArgs e) {
    var dlg = new NetDialog();
    dlg.Networks = networks;
    dlg.EnableLimitedBroadcast = limited_broadcast;
    if(dlg.ShowDialog() == DialogResult.OK) {
      limited_broadcast = dlg.EnableLimitedBroadcast;
      SaveCommonSettings();
      setErrorLabel(Color.Black, "network information updated.");
    }
  }

  /// <summary>
  /// The checkbox shows or hides the maintenance items in the main menu and the HTTP update item in
  /// the context menu.
  /// </summary>
  void hidden_menu_CheckedChanged(object sender, EventArgs e)
  {
    updateMenuItem.Visible = hidden_menu.Checked;
    UpdateWebItem.Visible = hidden_menu.Checked;
    downloadShmMenuItem.Visible = hidden_menu.Checked;
    downloadJsonMenuItem.Visible = hidden_menu.Checked;
    uploadJsonMenuItem.Visible = hidden_menu.Checked;
    settingsMenu.Visible = hidden_menu.Checked;
    UpdateWebItem2.Visible = hidden_menu.Checked;
  }

  void getSettingsjsonToolStripMenuItem_Click(object sender, EventArgs e)
  {
  }

  void downloadShmMenuItem_Click(object sender, EventArgs e) {
    if(saveShmDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK){
      string mac = (string)sensorGrid.CurrentRow.Cells[macColumn.Index].Value;
      downloadShm(mac, saveShmDialog.FileName);
    }
  }

  /// <summary>
  /// Asks the sensor to load its file into the update area and reads it back as four 1 KB blocks.
  /// </summary>
  void downloadShm(string mac, string filename) {
    // The sensor-side path is sent null-terminated.
    byte[] filename_buf = Encoding.ASCII.GetBytes("/tmp/od5000shm\0");
    byte[][] readbuf = new byte[4][];
    bool[] flags = new bool[4];
    for(int i=0; i<4; i++) {
      readbuf[i] = new byte[1024];
      flags[i] = false;

      // Four 1 KB reads at UPDATE_ADDR + i*1024. Each reply finds its slot from its read address;
      // for example, base+2048 gives index 2.
      var cmds = new Cmd[] {new MacHead(-1, mac), new MemWrite(SHM.EXEC_FILENAME, filename_buf), new MemWrite(SHM.APP_EXEC, APP_EXEC.READ_FILE), new MemRead(SHM.UPDATE_ADDR + i*1024, readbuf[i])};
      udp.TaskOnce(broadcast, cmds, 0, true, (cmd, from) => {
        MemRead read = cmd[3] as MemRead;
        int index = (read.addr - SHM.UPDATE_ADDR)/0x400;
        flags[index] = true;
        return false;
      });
    }
    // Waits in a DoEvents loop until all four replies have set their flags, then joins the blocks
    // in order into a 4096-byte file.
    while(!flags[0] || !flags[1] || !flags[2] || !flags[3]) {
      System.Windows.Forms.Application.DoEvents();
      Thread.Sleep(1);
    }
    byte[] outdat = new byte[0x1000];
    for(int i=0; i<4; i++) {
      Buffer.BlockCopy(readbuf[i], 0, outdat, i*1024, 1024);
    }
    File.WriteAllBytes(filename, outdat);
  }

  /// <summary>
  /// Runs in two phases: a CGI_GET request produces the CGI output on the sensor, and that output
  /// is then read back in chunks.
  /// </summary>
  void downloadSettingsJson(string mac, string filename) {
    int step = 0;
    int[] readlen = new int[1];
    int total = 0;
    byte[] readbuf = new byte[1400];
    byte[] totalbuf = new byte[10000];
    // The CGI path and query are sent null-terminated to EXEC_FILENAME, and CGI_GET is written
    // to APP_EXEC.
    byte[] command = Encoding.ASCII.GetBytes(WEB_ROOT + "cgi-bin/" + SETT_CGI + "?sett&wavel&desc\0");
    var cmds = new Cmd[]{new MacHead(-1, mac), new MemWrite(SHM.EXEC_FILENAME, command), new MemWrite(SHM.APP_EXEC, APP_EXEC.CGI_GET)};
    udp.TaskOnce(broadcast, cmds, 0, true, (cmd, from) => {
      step = 1;
      return false;
    });
    // DoEvents lets the socket callback run and set step to 1.
    while(step < 1) {
      System.Windows.Forms.Application.DoEvents();
      Thread.Sleep(1);
    }
    Thread.Sleep(100);
    cmds = new Cmd[]{new MacHead(-1, mac), new MemWrite(SHM.APP_EXEC, APP_EXEC.READ_FILE), new MemRead(SHM.EXEC_FILESIZE, readlen), new MemRead(SHM.UPDATE_ADDR, readbuf)};
    // TaskInterval resends cmds for as long as the callback returns true. Replacing cmd[3] moves
    // the read offset for the next send.
    udp.TaskInterval(broadcast, cmds, 0, true, (cmd, from) => {
      // The total length comes from EXEC_FILESIZE. Chunks of 1400 bytes are appended, and the next
      // read starts at offset total. For example, readlen 3000 reads at 0, 1400 and 2800, then
      // clamps total to 3000.
      if(readlen[0] > 0) {
	if(total + readbuf.Length > totalbuf.Length)
	  Array.Resize(ref totalbuf, total + readbuf.Length);
	Buffer.BlockCopy(readbuf, 0, totalbuf, total, readbuf.Length);
        total += readbuf.Length;
        if(total >= readlen[0]) {
          total = readlen[0];
	  // Everything up to the first blank line is dropped, so the file holds only the body.
	  string str = Encoding.UTF8.GetString(totalbuf, 0, total);
	  int index = str.IndexOf("\r\n\r\n");
	  if(index >= 0)
	    str = str.Substring(index + 4);	/* read only content (ignore http header */
	  File.WriteAllText(filename, str);
	  MessageBox.Show("read file size " + readlen[0]);

          return false;
        }
        cmd[3] = new MemRead(SHM.UPDATE_ADDR + total, readbuf);
        return true;
      }else
        MessageBox.Show("read error");
      return false;
    });
  }

  /// <summary>
  /// Runs in three phases: upload the file bytes, run the CGI with CGI_POST, then read its
  /// response. Each phase waits for the previous callback to set step.
  /// </summary>
  void uploadSettingsJson(string mac, string filename) {
    int step = 0;
    int[] readlen = new int[1];
    byte[] readbuf = new byte[1400];
    byte[] jsondat = File.ReadAllBytes(filename);
    // The file bytes go to UPDATE_ADDR after UPD_OPEN is written to APP_EXEC. The CGI is started
    // afterwards with CGI_POST.
    var cmds = new Cmd[]{new MacHead(-1, mac), new MemWrite(SHM.APP_EXEC, APP_EXEC.UPD_OPEN), new MemWrite(SHM.UPDATE_ADDR, jsondat)};
    udp.TaskOnce(broadcast, cmds, 0, true, (cmd, from) => {
      step = 1;
      return false;
    });
    while(step < 1) {
      System.Windows.Forms.Application.DoEvents();
      Thread.Sleep(1);
    }
    Thread.Sleep(100);
    byte[] command = Encoding.ASCII.GetBytes(WEB_ROOT + "cgi-bin/" + UPSETT_CGI + "\0");
    cmds = new Cmd[]{new MacHead(-1, mac), new MemWrite(SHM.EXEC_FILENAME, command), new MemWrite(SHM.APP_EXEC, APP_EXEC.CGI_POST)};
    udp.TaskOnce(broadcast, cmds, 0, true, (cmd, from) => {
      step = 2;
      return false;
    });
    Thread.Sleep(100);
    while(step < 2) {
      System.Windows.Forms.Application.DoEvents();
      Thread.Sleep(1);
    }
    cmds = new Cmd[]{new MacHead(-1, mac), new MemWrite(SHM.APP_EXEC, APP_EXEC.READ_FILE), new MemRead(SHM.EXEC_FILESIZE, readlen), new MemRead(SHM.UPDATE_ADDR, readbuf)};
    // Decodes readlen bytes of the response and shows only the headers, up to and including the
    // first blank line.
    udp.TaskOnce(broadcast, cmds, 0, true, (cmd, from) => {
      if(readlen[0] > 0) {
	string str = Encoding.UTF8.GetString(readbuf, 0, readlen[0]);
	int index = str.IndexOf("\r\n\r\n");
	if(index >= 0)
	  str = str.Substring(0, index + 4);	/* print only header */
        MessageBox.Show(str);
      }else
        MessageBox.Show("read error");
      return false;
    });
  }

  void downloadJsonMenuItem_Click(object sender, EventArgs e) {
    // Opens the save dialog in the folder of its last file name.
    if(saveJsonDialog.FileName != "") {
      saveJsonDialog.InitialDirectory = Path.GetDirectoryName(saveJsonDialog.FileName);
      saveJsonDialog.FileName = Path.GetFileName(saveJsonDialog.FileName);
    }
    if(saveJsonDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
      string mac = (string)sensorGrid.CurrentRow.Cells[macColumn.Index].Value;
      downloadSettingsJson(mac, saveJsonDialog.FileName);
    }
  }

  void uploadJsonMenuItem_Click(object sender, EventArgs e) {
    if(openJsonDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK){
      string mac = (string)sensorGrid.CurrentRow.Cells[macColumn.Index].Value;
      uploadSettingsJson(mac, openJsonDialog.FileName);
    }
  }

  /// <summary>
  /// Turning auto-save on reloads the sensor list from the default file when that file exists.
  /// </summary>
  void autoSaveItem_Click(object sender, EventArgs e)
  {
    if(autoSaveItem.Checked && File.Exists(def_filename))
      LoadFromFile(def_filename);
  }

  /// <summary>
  /// Sends the whole file by MAC broadcast. Every send reuses the cmd array, and the callback
  /// replaces cmd[1] with the next write. A file-read exception shows in the error label.
  /// </summary>
  void UpdateByMac(string mac, string filename) {
    System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
    try {
      byte[] data = File.ReadAllBytes(filename);
      int addr = 0;
      int size = data.Length;
      setErrorLabel(Color.Black, "prepare update");
      int step = 0;
      // The first send only writes UPD_OPEN. The chunk writes begin with the first reply.
      var cmd = new Cmd[]{new MacHead(-1, mac), new MemWrite(SHM.APP_EXEC, APP_EXEC.UPD_OPEN)};
      udp.TaskInterval(broadcast, cmd, 0, true, (cmds, from) => {
      // Steps below 10000 each write one 1 KB chunk at UPDATE_ADDR + addr. For example, a
      // 2500-byte file goes as 1024, 1024 and 452 bytes. Step 10000 sends UPD_UPDATE to APP_EXEC,
      // and the step after that ends the loop.
      if(step < 10000) {
        int chunk_size = (size >= 1024) ? 1024 : size;
        var chunk = new byte[chunk_size];
        Array.Copy(data, addr, chunk, 0, chunk_size);
        cmd[1] = new MemWrite(SHM.UPDATE_ADDR + addr, chunk);
        // addr moves by a full 1024 bytes even after a shorter last chunk, because the loop ends
        // once size reaches 0.
        addr += 1024;
        size -= chunk_size;
        if(size <= 0)
	  step = 10000;
        else
	  step++;
        return true;
      }else if(step == 10000) {
        setErrorLabel(Color.Black, "do update");
        cmd[1] = new MemWrite(SHM.APP_EXEC, APP_EXEC.UPD_UPDATE);
        step++;
        return true;
      }
      setErrorLabel(Color.Black, "update done");
      return false;
      });
    }catch(Exception e) {
      setErrorLabel(Color.Fuchsia, e.Message);
    }
  }

  void updateMenuItem_Click(object sender, EventArgs e) {
    if(openUpdDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK){
      string mac = (string)sensorGrid.CurrentRow.Cells[macColumn.Index].Value;
      UpdateByMac(mac, openUpdDialog.FileName);
    }
  }

  /// <summary>
  /// Posts the file to the sensor's update CGI with WebClient.UploadFile and shows the decoded
  /// reply. Exceptions are not caught here.
  /// </summary>
  void UpdateByHttp(string ip, string filename) {
    System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
    using(WebClient wc = new WebClient()) {
      var url = "http://"+ip+"/cgi-bin/update.cgi";
      byte[] resp = wc.UploadFile(url, filename);
      string strResp = Encoding.UTF8.GetString(resp);
      System.Windows.Forms.MessageBox.Show(strResp, "Seeker; web update results");
    }
  }

  void UpdateWebItem_Click(object sender, EventArgs e) {
    if(openUpdDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK){
      string ip = (string)sensorGrid.CurrentRow.Cells[ipColumn2.Index].Value;
      UpdateByHttp(ip, openUpdDialog.FileName);
    }
  }

  /// <summary>
  /// Shows the first hidden arithmetic window if one exists. Otherwise creates one 237 px left of
  /// the display column header and 50 px above the form's bottom edge.
  /// </summary>
  void ArithItem_Click(object sender, EventArgs e) {
    var ncv = sensorGrid.GetCellDisplayRectangle(displayColumn.Index, -1, false);
    var ar = arith_list.Find(x => !x.Visible);
    if(ar == null) {
      ar = new ArithTool(this, dataSet1);
      ar.Left = ncv.Left - 237;
      ar.Top = this.Height - ar.Height - 50;
      arith_list.Insert(0, ar);
    }else
      ar.Show();
    ar.BringToFront();
  }

  /// <summary>
  /// Only visible windows are refreshed, once per broadcast poll tick.
  /// </summary>
  void RefreshArithAll() {
    for(int i = 0; i < arith_list.Count; i++) {
      var ar = arith_list[i];
      if(ar.Visible)
        ar.RefreshDispl();
    }
  }

  /// <summary>
  /// Pointer position and flag recorded on a left-button press over a row, used to start a drag.
  /// </summary>
  float mouse_down_x;
  float mouse_down_y;
  bool mouse_down_flag = false;

  void sensorGrid_MouseDown(object sender, MouseEventArgs e)
  {
    if(e.Button == System.Windows.Forms.MouseButtons.Left) {
      var cInfo = sensorGrid.HitTest(e.X, e.Y);
      if(cInfo.RowIndex >= 0) {
	mouse_down_x = e.X;
	mouse_down_y = e.Y;
	mouse_down_flag = true;
      }
    }
  }

  void sensorGrid_MouseUp(object sender, MouseEventArgs e) {
    if(e.Button == System.Windows.Forms.MouseButtons.Left)
      mouse_down_flag = false;
  }

  /// <summary>
  /// A move of 5 px or more along either axis while the button is held starts a drag of the current
  /// row's IP text.
  /// </summary>
  void sensorGrid_MouseMove(object sender, MouseEventArgs e) {
    float dx = e.X - mouse_down_x;
    float dy = e.Y - mouse_down_y;
    if(mouse_down_flag && (Math.Abs(dx) >= 5 || Math.Abs(dy) >= 5)) {
      var ipstr = (string)sensorGrid[ipColumn2.Index, sensorGrid.CurrentRow.Index].Value;
      sensorGrid.DoDragDrop(ipstr, DragDropEffects.All);
      mouse_down_flag = false;
    }
  }

  /// <summary>
  /// Non-numeric or empty input leaves the interval as it is. The new value is saved on close by
  /// SaveAppSettings.
  /// </summary>
  private void pingIntervalItem_Click(object sender, EventArgs e) {
    var dlg = new InputDlg("JALRAREN Seeker settings");
    string str = dlg.Execute("ping interval", PingTimer.Interval.ToString());
    if(str != "") {
      int value;
      if(Int32.TryParse(str, out value))
        PingTimer.Interval = value;
    }
  }

  private void NetAdapterItem_Click(object sender, EventArgs e) {
    AdapterWindowCommandExec();
  }
  }
}
