/*
 * Edits a device's IPv4 settings in a modal dialog. The ShowDialog overload fills the fields and
 * shows the form. OK parses every box and stores the results in Ip, Netmask and Gateway. It closes
 * the dialog only when the required entries are valid; otherwise it reports the first bad field in
 * red and stays open. Callers read DHCP and the address properties after an OK result.
 */
using System;
using System.Drawing;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace JalvaRio {
public class IpDialog : Form {
  Label macLabel = new Label { Name = "macLabel", Left = 10, Top = 10, Width = 260 };
  CheckBox dhcpCheck = new CheckBox { Name = "dhcpCheck", Text = "DHCP", Left = 10, Top = 35, Width = 260 };
  TextBox ipBox = new TextBox { Name = "ipBox", Left = 90, Top = 62, Width = 180 };
  TextBox netmaskBox = new TextBox { Name = "netmaskBox", Left = 90, Top = 89, Width = 180 };
  TextBox gatewayBox = new TextBox { Name = "gatewayBox", Left = 90, Top = 116, Width = 180 };
  Label statusLabel = new Label { Name = "statusLabel", ForeColor = Color.Red, Left = 10, Top = 145, Width = 260 };
  /// <summary>
  /// The OK button has no DialogResult of its own, so a click closes the dialog only when
  /// okButton_Click sets one.
  /// </summary>
  Button okButton = new Button { Name = "okButton", Text = "OK", Left = 110, Top = 170 };
  Button cancelButton = new Button { Name = "cancelButton", Text = "Cancel", Left = 195, Top = 170, DialogResult = DialogResult.Cancel };

  public bool DHCP { get { return dhcpCheck.Checked; } }
  public IPAddress Ip { get; private set; }
  public IPAddress Netmask { get; private set; }
  public IPAddress Gateway { get; private set; }

  public IpDialog() {
    Text = "Change IP";
    ClientSize = new Size(280, 205);
    FormBorderStyle = FormBorderStyle.FixedDialog;
    MaximizeBox = MinimizeBox = false;
    StartPosition = FormStartPosition.CenterParent;
    Controls.AddRange(new Control[]{macLabel, dhcpCheck,
      new Label { Text = "IP", Left = 10, Top = 65, Width = 75 }, ipBox,
      new Label { Text = "Netmask", Left = 10, Top = 92, Width = 75 }, netmaskBox,
      new Label { Text = "Gateway", Left = 10, Top = 119, Width = 75 }, gatewayBox,
      statusLabel, okButton, cancelButton});
    AcceptButton = okButton;
    CancelButton = cancelButton;
    okButton.Click += okButton_Click;
    // DHCP only disables the IP box; netmask and gateway stay editable and are still required.
    dhcpCheck.CheckedChanged += (s, e) => ipBox.Enabled = !dhcpCheck.Checked;
  }

  public DialogResult ShowDialog(string mac, string ip, string netmask, string gateway, bool dhcp) {
    macLabel.Text = "MAC: " + mac;
    ipBox.Text = ip;
    netmaskBox.Text = netmask;
    gatewayBox.Text = gateway;
    dhcpCheck.Checked = dhcp;
    return ShowDialog();
  }

  static IPAddress V4(string s) {
    IPAddress a;
    return (IPAddress.TryParse(s.Trim(), out a) && a.AddressFamily == AddressFamily.InterNetwork) ? a : null;
  }

  // Closes with OK only when the needed entries are IPv4 addresses; the IP is not needed with DHCP.
  void okButton_Click(object sender, EventArgs e) {
    // All three are assigned on every click, valid or not, so after OK with DHCP checked Ip can be
    // null.
    Ip = V4(ipBox.Text);
    Netmask = V4(netmaskBox.Text);
    Gateway = V4(gatewayBox.Text);
    if(!DHCP && Ip == null) statusLabel.Text = "invalid IP address";
    else if(Netmask == null) statusLabel.Text = "invalid netmask";
    else if(Gateway == null) statusLabel.Text = "invalid gateway";
    else DialogResult = DialogResult.OK;
  }
}
}
