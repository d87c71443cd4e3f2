/*
 * Lets the user choose a local network adapter and records it in the Adapter setting as "MAC-IP"
 * text. The device list is read once, when the form is built. List box entries are added in the
 * same order, so a list box index is also an index into devices. Cancel closes without touching
 * the setting.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace JalvaRio {
public class AdapterWindow : Form {
  ListBox adapterList = new ListBox { Name = "adapterList", Left = 10, Top = 10, Width = 360, Height = 120 };
  Button okButton = new Button { Name = "okButton", Text = "OK", Left = 210, Top = 140 };
  Button cancelButton = new Button { Name = "cancelButton", Text = "Cancel", Left = 295, Top = 140, DialogResult = DialogResult.Cancel };
  List<NetDevice> devices = NetDevice.GetAllNetDevice();

  public AdapterWindow() {
    Text = "Network adapter";
    ClientSize = new System.Drawing.Size(380, 175);
    FormBorderStyle = FormBorderStyle.FixedDialog;
    MaximizeBox = MinimizeBox = false;
    StartPosition = FormStartPosition.CenterParent;
    Controls.AddRange(new Control[]{adapterList, okButton, cancelButton});
    AcceptButton = okButton;
    CancelButton = cancelButton;
    okButton.Click += okButton_Click;
    // The entry whose MAC matches the saved "MAC-IP" setting is preselected, else the first.
    string mac = (Properties.Settings.Default.Adapter ?? "").Split('-')[0];
    foreach(NetDevice dev in devices) {
      int i = adapterList.Items.Add(string.Format("{0}  {1}  {2}", dev.Name, dev.MacAddress, dev.IPAddresses[0]));
      // When several adapters share the saved MAC, the last one stays selected.
      if(dev.MacAddress.ToString() == mac) adapterList.SelectedIndex = i;
    }
    if(adapterList.SelectedIndex < 0 && devices.Count > 0) adapterList.SelectedIndex = 0;
  }

  void okButton_Click(object sender, EventArgs e) {
    if(adapterList.SelectedIndex >= 0) {
      NetDevice dev = devices[adapterList.SelectedIndex];
      Properties.Settings.Default.Adapter = string.Format("{0}-{1}", dev.MacAddress.ToString(), dev.IPAddresses[0].ToString());
    }
    // OK closes the dialog even when the list is empty, and then the setting is left unchanged.
    DialogResult = DialogResult.OK;
  }
}
}
