/*
 * Edits a list of directed-broadcast addresses, one per line, and a limited-broadcast flag. The
 * Networks setter keeps the caller's list and writes it into the box. OK rebuilds that same list
 * object from the box, while Cancel leaves the list as it was. The checkbox value still reflects
 * any change the user made before cancelling.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace JalvaRio {
public class NetDialog : Form {
  Label networksLabel = new Label { Text = "Networks (directed broadcast, one a line):", Left = 10, Top = 10, Width = 260 };
  TextBox networksBox = new TextBox { Name = "networksBox", Multiline = true, ScrollBars = ScrollBars.Vertical, AcceptsReturn = true, Left = 10, Top = 32, Width = 260, Height = 120 };
  CheckBox limitedCheck = new CheckBox { Name = "limitedCheck", Text = "Enable limited broadcast", Left = 10, Top = 160, Width = 260 };
  Button okButton = new Button { Name = "okButton", Text = "OK", Left = 110, Top = 195 };
  Button cancelButton = new Button { Name = "cancelButton", Text = "Cancel", Left = 195, Top = 195, DialogResult = DialogResult.Cancel };
  List<IPAddress> networks = new List<IPAddress>();

  public NetDialog() {
    Text = "Network information";
    ClientSize = new System.Drawing.Size(280, 230);
    FormBorderStyle = FormBorderStyle.FixedDialog;
    MaximizeBox = MinimizeBox = false;
    StartPosition = FormStartPosition.CenterParent;
    Controls.AddRange(new Control[]{networksLabel, networksBox, limitedCheck, okButton, cancelButton});
    AcceptButton = okButton;
    CancelButton = cancelButton;
    okButton.Click += okButton_Click;
  }

  public List<IPAddress> Networks {
    get { return networks; }
    set { networks = value; networksBox.Text = string.Join(Environment.NewLine, value); }
  }

  public bool EnableLimitedBroadcast {
    get { return limitedCheck.Checked; }
    set { limitedCheck.Checked = value; }
  }

  // The given list is updated in place; lines that are not IPv4 addresses are left out.
  void okButton_Click(object sender, EventArgs e) {
    // The list is cleared first, so a box with no valid line leaves it empty.
    networks.Clear();
    foreach(string line in networksBox.Text.Split('\n')) {
      IPAddress addr;
      if(IPAddress.TryParse(line.Trim(), out addr) && addr.AddressFamily == AddressFamily.InterNetwork) networks.Add(addr);
    }
    DialogResult = DialogResult.OK;
  }
}
}
