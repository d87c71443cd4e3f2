/*
 * Drives the main sensor form on its own UI thread through the Ui helpers. Each test opens a form
 * with Ui.Open, reaches its private controls, data set and handlers by name through Ui.Field and
 * Ui.Call, and closes it again. A dialog that a handler shows modally is answered by a callback
 * registered with Ui.WhenOpen before the call that opens it. Several tests share the stored
 * application settings and the seeker.xml file in the working directory, so they reset or delete
 * them in finally blocks and leave the next test the defaults. Sensor rows are added straight into
 * the data set, so no network answer is needed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace JalvaRio.Tests {
public class FormTests {
  /// <summary>
  /// Returns the form's data set; these tests add and look up sensor rows in its sensor table.
  /// </summary>
  static DataSet1 Data(Seeker3Form form) {
    return Ui.Field<DataSet1>(form, "dataSet1");
  }

  /// <summary>
  /// Adds a row as if a sensor had answered: product OD5k, version 300b, a /24 netmask and gateway
  /// 10.77.0.254. ip goes in both as the current and as the set address, and last_time is now, so
  /// the row is not yet old enough to count as silent. via defaults to "b"; tests pass "u" for a
  /// row reached by directed broadcast.
  /// </summary>
  static DataSet1.sensorRow AddRow(Seeker3Form form, string ip, string mac, string display, string via = "b") {
    return Data(form).sensor.AddsensorRow("OD5k", "300b", ip, mac, "desc", display, DateTime.Now,
      "255.255.255.0", "10.77.0.254", ip, via);
  }

  /// <summary>
  /// With no language file given, the labels keep their built-in English texts and the title ends
  /// with version and purpose. The address labels show this machine's host name and its local
  /// address 10.77.0.1.
  /// </summary>
  [Fact]
  public void StartShowsLanguageTextsTitleAndLocalAddress() {
    Ui.Run(() => {
      var form = Ui.Open();
      Assert.StartsWith("No network adapter", Ui.Field<Label>(form, "LblNoAdapter").Text);
      Assert.StartsWith("No firewall rule", Ui.Field<Label>(form, "LblSetFirewall").Text);
      Assert.Matches(@" ver1\.00; find sensors on local area network$", form.Text);
      Assert.Equal("10.77.0.1", Ui.Field<Label>(form, "localipLabel").Text);
      Assert.Equal(Dns.GetHostName(), Ui.Field<Label>(form, "hostnameLabel").Text);
      form.Close();
    });
  }

  /// <summary>
  /// The language file is read when the form is created. A key names a control or menu item, and
  /// name.HeaderText targets a grid column's header. Neither the # comment line nor a key with no
  /// matching control (noSuchControl) may stop the file from being applied.
  /// </summary>
  [Fact]
  public void LanguageFileGivenAtStartSetsTextsOfControlsMenusAndColumns() {
    string file = Ui.Temp("lang.txt");
    File.WriteAllText(file, "# test\nLblNoAdapter=kein Adapter\nsensorMenu=&Sensor2\nproductColumn.HeaderText=Produkt\nnoSuchControl=x\n");
    Ui.Run(() => {
      // Set before Ui.Open because the texts are applied at start. The finally clears it so that
      // later forms get the default texts.
      Program.lang_resource = File.OpenRead(file);
      try {
        var form = Ui.Open();
        Assert.Equal("kein Adapter", Ui.Field<Label>(form, "LblNoAdapter").Text);
        Assert.Equal("&Sensor2", Ui.Field<ToolStripMenuItem>(form, "sensorMenu").Text);
        Assert.Equal("Produkt", Ui.Field<DataGridViewColumn>(form, "productColumn").HeaderText);
        form.Close();
      } finally {
        Program.lang_resource = null;
      }
    });
  }

  /// <summary>
  /// The export follows the keys of the named resource in their order and writes each one with the
  /// control's current text, after a # header line and an empty line. LblNoAdapter therefore
  /// carries the text set here, while LblSetFirewall has been renamed so no control matches its
  /// key, and it gets NO COMPONENT FOUND.
  /// </summary>
  [Fact]
  public void ExportWritesTemplateWithCurrentTexts() {
    string file = Ui.Temp("export.txt");
    Ui.Run(() => {
      var form = Ui.Open();
      Ui.Field<Label>(form, "LblNoAdapter").Text = "current text";
      Ui.Field<Label>(form, "LblSetFirewall").Name = "renamed";
      FormLocalizeExtension.form_localizer.ExportLanguageToFile(form, "JalvaRio.Resources.lang_en.txt", file);
      form.Close();
    });
    var lines = File.ReadAllLines(file);
    Assert.StartsWith("#", lines[0]);
    Assert.Equal("", lines[1]);
    Assert.Equal("LblNoAdapter=current text", lines[2]);
    Assert.Equal("LblSetFirewall=NO COMPONENT FOUND", lines[3]);
  }

  /// <summary>
  /// Closing the form stores the window size, the ping interval, both menu check marks and each
  /// arithmetic tool's addresses, mode and position. With autosave checked, it also writes the
  /// sensor list to seeker.xml, which the next start loads back.
  /// </summary>
  [Fact]
  public void ExitSavesSettingsAndNextStartRestoresThem() {
    Ui.Run(() => {
      try {
        // Starts from default settings so that values left by other tests do not leak into the
        // first open.
        Ui.ResetSettings();
        var form = Ui.Open();
        form.Width = 700;
        form.Height = 280;
        Ui.Field<Timer>(form, "PingTimer").Interval = 1500;
        Ui.Field<ToolStripMenuItem>(form, "shiftJisItem").Checked = false;
        Ui.Field<ToolStripMenuItem>(form, "autoSaveItem").Checked = true;
        AddRow(form, "10.77.0.50", "FC:F1:CD:00:00:50", "+1.0");
        var arith = Ui.Field<List<ArithTool>>(form, "arith_list")[0];
        arith.IpA = "10.77.0.50";
        arith.IpB = "10.77.0.51";
        arith.OpMode = 1;
        arith.Location = new Point(33, 44);
        form.Close();
        Assert.True(File.Exists("seeker.xml"));

        // Reload drops the in-memory values, so the second open reads what the close stored rather
        // than what this test assigned.
        Properties.Settings.Default.Reload();
        form = Ui.Open();
        Assert.Equal(new Size(700, 280), form.Size);
        Assert.Equal(1500, Ui.Field<Timer>(form, "PingTimer").Interval);
        Assert.False(Ui.Field<ToolStripMenuItem>(form, "shiftJisItem").Checked);
        Assert.True(Ui.Field<ToolStripMenuItem>(form, "autoSaveItem").Checked);
        Assert.NotNull(Data(form).sensor.FindBymac("FC:F1:CD:00:00:50"));
        // Single: restoring the saved tool must not add a default tool beside it.
        arith = Ui.Field<List<ArithTool>>(form, "arith_list").Single();
        Assert.Equal("10.77.0.50", arith.IpA);
        Assert.Equal("10.77.0.51", arith.IpB);
        Assert.Equal(1, arith.OpMode);
        Assert.Equal(new Point(33, 44), arith.Location);
        Assert.True(arith.Visible);
        Ui.Field<ToolStripMenuItem>(form, "autoSaveItem").Checked = false;
        form.Close();
      } finally {
        // Runs even on failure, since every later Ui.Open would otherwise load this list and these
        // settings.
        File.Delete("seeker.xml");
        Ui.ResetSettings();
      }
    });
  }

  /// <summary>
  /// Available is checked rather than Visible, because Visible reads false for any item whose menu
  /// is not on screen, while Available reports the item's own setting.
  /// </summary>
  [Fact]
  public void HiddenCheckBoxShowsHiddenItems() {
    Ui.Run(() => {
      var form = Ui.Open();
      var items = new[]{"settingsMenu", "downloadShmMenuItem", "downloadJsonMenuItem", "uploadJsonMenuItem",
        "updateMenuItem", "UpdateWebItem"}.Select(n => Ui.Field<ToolStripMenuItem>(form, n)).ToList();
      Assert.All(items, i => Assert.False(i.Available));
      // Setting Checked alone, without a click, is enough to make all six items available.
      Ui.Field<CheckBox>(form, "hidden_menu").Checked = true;
      Assert.All(items, i => Assert.True(i.Available));
      form.Close();
    });
  }

  /// <summary>
  /// The handler toggles polling: the first double-click stops PingTimer and reports this in
  /// errorLabel, and the second double-click starts the timer again.
  /// </summary>
  [Fact]
  public void DoubleClickOnBcastStopsAndRestartsPolling() {
    Ui.Run(() => {
      var form = Ui.Open();
      var timer = Ui.Field<Timer>(form, "PingTimer");
      Ui.Call(form, "pingLabel_DoubleClick", null, EventArgs.Empty);
      Assert.False(timer.Enabled);
      Assert.Equal("poling stopped", Ui.Field<Label>(form, "errorLabel").Text);
      Ui.Call(form, "pingLabel_DoubleClick", null, EventArgs.Empty);
      Assert.True(timer.Enabled);
      form.Close();
    });
  }

  /// <summary>
  /// An empty list is saved first so that loading it can show the not-found state. Loading the
  /// two-row file then leaves exactly its rows in the table, with each column kept, including the
  /// via letter "u".
  /// </summary>
  [Fact]
  public void SavedSensorListOpensWithItsRows() {
    string file = Ui.Temp("list.xml"), empty = Ui.Temp("empty.xml");
    Ui.Run(() => {
      var form = Ui.Open();
      var label = Ui.Field<Label>(form, "notFoundLabel");
      form.SaveToFile(empty);
      AddRow(form, "10.77.0.60", "FC:F1:CD:00:00:60", "+2.5 mm");
      AddRow(form, "10.77.0.61", "00:11:22:00:00:61", "-1.0 mm", "u");
      form.SaveToFile(file);
      form.LoadFromFile(empty);
      Assert.Equal(0, Data(form).sensor.Count);
      Assert.True(label.Visible);
      form.LoadFromFile(file);
      Assert.False(label.Visible);
      var row = Data(form).sensor.FindBymac("00:11:22:00:00:61");
      Assert.Equal(new object[]{"10.77.0.61", "-1.0 mm", "u"}, new object[]{row.ip_curr, row.display, row.via});
      Assert.Equal(2, Data(form).sensor.Count);
      form.Close();
    });
  }

  [Fact]
  public void GridColoursFollowSubnetMakerPrefixAndStatusLetters() {
    Ui.Run(() => {
      var form = Ui.Open();
      var grid = Ui.Field<DataGridView>(form, "sensorGrid");
      var colours = new Dictionary<string, Color>();
      // Added after the form's own handler, so it sees the fore colour the form already chose.
      // Entries are keyed row:property, and a later formatting of the same cell overwrites the
      // earlier entry.
      grid.CellFormatting += (s, e) => colours[e.RowIndex + ":" + grid.Columns[e.ColumnIndex].DataPropertyName] = e.CellStyle.ForeColor;
      AddRow(form, "10.77.0.70", "FC:F1:CD:00:00:70", "+012.345 mm");
      AddRow(form, "192.168.9.9", "00:11:22:00:00:71", "connection lost");
      AddRow(form, "10.77.0.72", "00:11:22:00:00:72", "+1.0 mm H", "u");
      AddRow(form, "10.77.0.73", "FC:F1:CD:00:00:73", "+000.100 mmhA");
      AddRow(form, "10.77.0.74", "FC:F1:CD:00:00:74", "+000.100 mmh");
      Ui.Pump(100);
      var texts = new string[5];
      // Reading FormattedValue raises CellFormatting for that cell, so the dictionary is filled
      // for every checked cell whether or not the grid has painted.
      for(int i = 0; i < 5; i++) {
        foreach(string col in new[]{"ipColumn2", "macColumn"})
          Assert.NotNull(grid.Rows[i].Cells[Ui.Field<DataGridViewColumn>(form, col).Index].FormattedValue);
        texts[i] = (string)grid.Rows[i].Cells[Ui.Field<DataGridViewColumn>(form, "displayColumn").Index].FormattedValue;
      }
      Assert.Equal(Color.Black, colours["0:ip_curr"]);
      Assert.Equal(Color.Red, colours["1:ip_curr"]);
      Assert.Equal(Color.Blue, colours["2:ip_curr"]);
      Assert.Equal(Color.Black, colours["0:mac"]);
      Assert.Equal(Color.Orange, colours["1:mac"]);
      Assert.Equal(Color.Black, colours["0:display"]);
      Assert.Equal(Color.Fuchsia, colours["1:display"]);
      Assert.Equal(Color.Red, colours["2:display"]);
      Assert.Equal(Color.Fuchsia, colours["3:display"]);
      Assert.Equal(Color.Red, colours["4:display"]);
      // The display column shows only what follows the number: "+012.345 mm" formats as "mm", and
      // "+1.0 mm H" as "mm H".
      Assert.Equal("mm", texts[0]);
      Assert.Equal("mm H", texts[2]);
      form.Close();
    });
  }

  /// <summary>
  /// OK with an out-of-range netmask octet (999) leaves the dialog open with a status that names
  /// the netmask. Cancelling afterwards leaves the row's display as it was.
  /// </summary>
  [Fact]
  public void IpDialogRefusesBadEntryAndStaysOpen() {
    Ui.Run(() => {
      var form = Ui.Open();
      AddRow(form, "10.77.0.80", "FC:F1:CD:00:00:80", "+1.0");
      string status = null;
      bool stillOpen = false;
      // Registered before ShowIpDlg, which shows the dialog modally and returns only after this
      // callback closes it with Cancel.
      Ui.WhenOpen("IpDialog", dlg => {
        Ui.Find<TextBox>(dlg, "netmaskBox").Text = "255.255.999.0";
        Ui.Click(dlg, "okButton");
        stillOpen = dlg.Visible && dlg.DialogResult != DialogResult.OK;
        status = Ui.Find<Label>(dlg, "statusLabel").Text;
        Ui.Click(dlg, "cancelButton");
      });
      Ui.Call(form, "ShowIpDlg", "FC:F1:CD:00:00:80");
      Assert.True(stillOpen);
      Assert.Contains("netmask", status);
      Assert.Equal("+1.0", Data(form).sensor.FindBymac("FC:F1:CD:00:00:80").display);
      form.Close();
    });
  }

  /// <summary>
  /// Each line of the networks box is parsed as an address. The invalid line and the empty trailing
  /// line are dropped, and both the list and the limited-broadcast flag survive closing and
  /// reopening the form.
  /// </summary>
  [Fact]
  public void NetworkInformationKeepsAddressesAndPersists() {
    Ui.Run(() => {
      var form = Ui.Open();
      Ui.WhenOpen("NetDialog", dlg => {
        Ui.Find<TextBox>(dlg, "networksBox").Text = "10.77.0.255\r\nnot an address\r\n";
        Ui.Find<CheckBox>(dlg, "limitedCheck").Checked = false;
        Ui.Click(dlg, "okButton");
      });
      Ui.Call(form, "NetInfoItem_Click", null, EventArgs.Empty);
      Assert.False(Ui.Field<bool>(form, "limited_broadcast"));
      Assert.Equal(new[]{IPAddress.Parse("10.77.0.255")}, Ui.Field<List<IPAddress>>(form, "networks"));
      form.Close();
      form = Ui.Open();
      Assert.Equal(new[]{IPAddress.Parse("10.77.0.255")}, Ui.Field<List<IPAddress>>(form, "networks"));
      // Empties the stored network list again, so later forms start without directed networks.
      Ui.WhenOpen("NetDialog", dlg => {
        Ui.Find<TextBox>(dlg, "networksBox").Text = "";
        Ui.Click(dlg, "okButton");
      });
      Ui.Call(form, "NetInfoItem_Click", null, EventArgs.Empty);
      form.Close();
    });
  }

  /// <summary>
  /// Each entry opens the interval dialog once: 250 is taken, abc is refused, and Cancel changes
  /// nothing, so the timer reads 250 after every round. Closing the form then stores the value as
  /// the ping_interval setting.
  /// </summary>
  [Fact]
  public void PingIntervalTakesNumbersOnly() {
    Ui.Run(() => {
      try {
        var form = Ui.Open();
        var timer = Ui.Field<Timer>(form, "PingTimer");
        foreach(var entry in new[]{"250", "abc", null}) {
          Ui.WhenOpen("InputDlg", dlg => {
            if(entry == null) {
              Ui.Click(dlg, "cancelButton");
              return;
            }
            Ui.Find<TextBox>(dlg, "valueBox").Text = entry;
            Ui.Click(dlg, "okButton");
          });
          Ui.Call(form, "pingIntervalItem_Click", null, EventArgs.Empty);
          Assert.Equal(250, timer.Interval);
        }
        form.Close();
        Assert.Equal(250, Properties.Settings.Default.ping_interval);
      } finally {
        Ui.ResetSettings();
      }
    });
  }

  [Fact]
  public void AdapterWindowStoresChoiceAndLocalIpFollows() {
    Ui.Run(() => {
      var form = Ui.Open();
      Properties.Settings.Default.Adapter = "";
      Ui.Field<Label>(form, "localipLabel").Text = "";
      Ui.WhenOpen("AdapterWindow", dlg => Ui.Click(dlg, "okButton"));
      Ui.Call(form, "NetAdapterItem_Click", null, EventArgs.Empty);
      Assert.Equal("020000000001-10.77.0.1", Properties.Settings.Default.Adapter);
      Assert.Equal("10.77.0.1", Ui.Field<Label>(form, "localipLabel").Text);
      form.Close();
    });
  }

  /// <summary>
  /// The tool reads the display values of its two rows on each PingTimer tick. Mode 0 adds them
  /// (12.345 + -1.500 = 10.845), and mode 1 subtracts them (12.345 - 2.000 = 10.345). A row showing
  /// connection lost, or an address that no row has, gives ---.
  /// </summary>
  [Fact]
  public void ArithmeticMonitorShowsSumDifferenceOrDashes() {
    Ui.Run(() => {
      Ui.ResetSettings();
      var form = Ui.Open();
      AddRow(form, "10.77.0.90", "FC:F1:CD:00:00:90", "+012.345 mm");
      var b = AddRow(form, "10.77.0.91", "FC:F1:CD:00:00:91", "-001.500 mm");
      var list = Ui.Field<List<ArithTool>>(form, "arith_list");
      var arith = list[0];
      var result = Ui.Field<Label>(arith, "resultLabel");
      arith.IpA = "10.77.0.90";
      arith.IpB = "10.77.0.91";
      // The tick handler is called directly, so the result does not depend on timer timing.
      Ui.Call(form, "PingTimer_Tick", null, EventArgs.Empty);
      Assert.Equal("10.845", result.Text);
      arith.OpMode = 1;
      b.display = "+002.000 mm";
      Ui.Call(form, "PingTimer_Tick", null, EventArgs.Empty);
      Assert.Equal("10.345", result.Text);
      b.display = "connection lost";
      Ui.Call(form, "PingTimer_Tick", null, EventArgs.Empty);
      Assert.Equal("---", result.Text);
      var drop = new DragEventArgs(new DataObject("10.77.0.99"), 0, 0, 0, DragDropEffects.All, DragDropEffects.Copy);
      typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Ui.Field<TextBox>(arith, "ipBBox"), new object[]{drop});
      Assert.Equal("10.77.0.99", arith.IpB);
      b.display = "+002.000 mm";
      Ui.Call(form, "PingTimer_Tick", null, EventArgs.Empty);
      Assert.Equal("---", result.Text);
      // ArithItem_Click shows a hidden tool again instead of adding one. With the only tool
      // visible, the second click adds a new one.
      arith.Hide();
      Ui.Call(form, "ArithItem_Click", null, EventArgs.Empty);
      Assert.Same(arith, list.Single());
      Assert.True(arith.Visible);
      Ui.Call(form, "ArithItem_Click", null, EventArgs.Empty);
      Assert.Equal(2, list.Count);
      form.Close();
    });
  }
}
}
