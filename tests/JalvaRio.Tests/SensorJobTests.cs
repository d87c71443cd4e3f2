/*
 * Runs the form's network features end to end against the two sensors. The effects are checked
 * three ways: in the form's data table rows, in the texts it puts in errorLabel or a message box,
 * and in the lines the sensors append to the log named by SENSOR_LOG. WithForm opens the form and
 * Until bounds each wait for an asynchronous result. Dialog helpers register a Ui.WhenOpen
 * callback and then call the handler that opens the dialog. A test that reads the log takes a Mark
 * first and reads only what followed it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using OD5000Cli;
using Xunit;

namespace JalvaRio.Tests {
/// <summary>
/// The form's sensor jobs against the two stand-in sensors of stubs/lan.sh (A at 10.77.0.2, B at
/// 10.77.0.3), each waited for with a bounded pump. What a test changes on a sensor it puts back.
/// </summary>
public class SensorJobTests {
  /// <summary>
  /// Rows are looked up by these MACs with FindBymac, and grid rows by the MAC cell.
  /// </summary>
  const string MacA = "FC:F1:CD:00:00:02", MacB = "00:11:22:00:00:03";

  static DataSet1.sensorDataTable Rows(Seeker3Form form) {
    return Ui.Field<DataSet1>(form, "dataSet1").sensor;
  }

  /// <summary>
  /// Pumps the UI thread until done holds or ms pass, and fails with what in the message.
  /// </summary>
  static void Until(Func<bool> done, string what, int ms = 8000) {
    Assert.True(Ui.PumpUntil(done, ms), "timed out waiting for " + what);
  }

  // Runs body on the UI thread with an open form (after both sensors have answered, if found) and
  // closes the form whatever happens, so its socket does not outlive the test.
  static void WithForm(bool found, Action<Seeker3Form> body) {
    Ui.Run(() => {
      var form = Ui.Open();
      try {
        // found waits for both sensor rows first; tests passing false either wait on their own
        // terms or do not need the sensors listed.
        if(found)
          Until(() => Rows(form).FindBymac(MacA) != null && Rows(form).FindBymac(MacB) != null, "both sensors");
        body(form);
      } finally {
        form.Close();
      }
    });
  }

  // The sensor log's length now, and what the sensors logged after such a mark.
  static long Mark() {
    // The log's byte length, which LogSince later uses as the offset to read from.
    return new FileInfo(Environment.GetEnvironmentVariable("SENSOR_LOG")).Length;
  }

  static string LogSince(long mark) {
    // FileShare.ReadWrite lets the log be opened while the sensors keep appending to it.
    using(var f = new FileStream(Environment.GetEnvironmentVariable("SENSOR_LOG"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
      f.Position = mark;
      return new StreamReader(f).ReadToEnd();
    }
  }

  /// <summary>
  /// The grid's order need not follow the table's, so the row index is found by the MAC cell's
  /// value; First throws when no row shows that MAC.
  /// </summary>
  static int GridRow(Seeker3Form form, string mac) {
    int col = Ui.Field<DataGridViewColumn>(form, "macColumn").Index;
    return Ui.Field<DataGridView>(form, "sensorGrid").Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells[col].Value == mac).Index;
  }

  /// <summary>
  /// The callback is registered before the call because the dialog is modal, and the call returns
  /// only after OK closes it.
  /// </summary>
  static void SetNetworks(Seeker3Form form, string text, bool limited) {
    Ui.WhenOpen("NetDialog", dlg => {
      Ui.Find<TextBox>(dlg, "networksBox").Text = text;
      Ui.Find<CheckBox>(dlg, "limitedCheck").Checked = limited;
      Ui.Click(dlg, "okButton");
    });
    Ui.Call(form, "NetInfoItem_Click", null, EventArgs.Empty);
  }

  /// <summary>
  /// Always targets sensor B; an empty ip with dhcp checked asks for a dynamic address.
  /// </summary>
  static void ChangeIp(Seeker3Form form, bool dhcp, string ip, string mask, string gw) {
    Ui.WhenOpen("IpDialog", dlg => {
      Ui.Find<CheckBox>(dlg, "dhcpCheck").Checked = dhcp;
      Ui.Find<TextBox>(dlg, "ipBox").Text = ip;
      Ui.Find<TextBox>(dlg, "netmaskBox").Text = mask;
      Ui.Find<TextBox>(dlg, "gatewayBox").Text = gw;
      Ui.Click(dlg, "okButton");
    });
    Ui.Call(form, "ShowIpDlg", MacB);
  }

  // Types text into sensor A's description cell and ends the edit, as the grid does.
  static void EditDescription(Seeker3Form form, string text) {
    var grid = Ui.Field<DataGridView>(form, "sensorGrid");
    int row = GridRow(form, MacA), col = Ui.Field<DataGridViewColumn>(form, "descriptionColumn").Index;
    grid.CurrentCell = grid.Rows[row].Cells[col];
    grid.CurrentCell.Value = text;
    // Setting Value does not run the form's end-edit handler, so the handler is called directly
    // with the cell's column and row.
    Ui.Call(form, "sensorGrid_CellEndEdit", grid, new DataGridViewCellEventArgs(col, row));
  }

  /// <summary>
  /// A row found by limited broadcast carries the sensor's product, version, current and set
  /// address, description and display, with via b. Waiting until last_time moves on by more than
  /// 1.5 s shows that later polls update the same row objects instead of adding rows.
  /// </summary>
  [Fact]
  public void LimitedBroadcastFindsBothSensorsAndUpdatesTheirRows() {
    WithForm(false, form => {
      var rows = Rows(form);
      Until(() => rows.FindBymac(MacA) != null && rows.FindBymac(MacB) != null, "both sensors", 5000);
      Assert.False(Ui.Field<Label>(form, "notFoundLabel").Visible);
      var a = rows.FindBymac(MacA);
      Assert.Equal(new object[]{"OD5k", "300b", "10.77.0.2", "10.77.0.2", "line A", "+012.345 mm", "b"},
        new object[]{a.product, a.ver, a.ip_curr, a.ip_set, a.description, a.display, a.via});
      var b = rows.FindBymac(MacB);
      Assert.Equal(new object[]{"301c", "10.77.0.3", "line B", "-001.500 mm", "b"}, new object[]{b.ver, b.ip_curr, b.description, b.display, b.via});
      DateTime first = a.last_time;
      Until(() => a.last_time > first.AddSeconds(1.5), "two more polls", 5000);
      Assert.Equal(2, rows.Count);
      Assert.Same(a, rows.FindBymac(MacA));
    });
  }

  [Fact]
  public void VendorProductListsOnlyItsSensors() {
    WithForm(false, form => {
      // vendor_product is private and is set by reflection. While it is OD6k, the OD5k sensors are
      // not listed, not even in the 2.5 s after the table is cleared; after it is switched back,
      // both return.
      var vendor = typeof(Seeker3Form).GetField("vendor_product", BindingFlags.NonPublic | BindingFlags.Instance);
      vendor.SetValue(form, "OD6k");
      Ui.Field<DataSet1>(form, "dataSet1").Clear();
      Ui.Pump(2500);
      Assert.Equal(0, Rows(form).Count);
      vendor.SetValue(form, "OD5k");
      Until(() => Rows(form).Count == 2, "the OD5k sensors");
    });
  }

  [Fact]
  public void DirectedBroadcastFindsSensorsViaU() {
    WithForm(false, form => {
      SetNetworks(form, "10.77.0.255", false);
      try {
        var rows = Rows(form);
        Until(() => rows.Count == 2 && rows.All(r => r.via == "u"), "both rows via u");
        var b = rows.FindBymac(MacB);
        Assert.Equal(new object[]{"OD5k", "301c", "10.77.0.3", "line B", "-001.500 mm"}, new object[]{b.product, b.ver, b.ip_curr, b.description, b.display});
      } finally {
        // Puts back an empty network list with limited broadcast on, since the list is stored for
        // the forms of later tests.
        SetNetworks(form, "", true);
      }
      Assert.Empty(Ui.Field<List<IPAddress>>(form, "networks"));
    });
  }

  [Fact]
  public void SensorSilentFor5SecondsShowsConnectionLost() {
    WithForm(true, form => {
      var gone = Rows(form).AddsensorRow("OD5k", "300b", "10.77.0.40", "FC:F1:CD:00:00:40", "gone", "+1.000 mm",
        DateTime.Now.AddSeconds(-6), "255.255.255.0", "0.0.0.0", "10.77.0.40", "b");
      Until(() => gone.display == "connection lost", "connection lost", 3000);
      Assert.Equal("+012.345 mm", Rows(form).FindBymac(MacA).display);
      Assert.Equal("-001.500 mm", Rows(form).FindBymac(MacB).display);
    });
  }

  [Fact]
  public void ChangeIpWritesAddressMaskGatewayOrDhcp() {
    WithForm(true, form => {
      var b = Rows(form).FindBymac(MacB);
      var error = Ui.Field<Label>(form, "errorLabel");
      // B's gateway before any change, so the finally can restore it.
      string gw = b.gateway;
      long mark = Mark();
      try {
        ChangeIp(form, false, "10.77.0.9", "255.255.0.0", "10.77.0.254");
        Until(() => error.Text == "ip changed to 10.77.0.9", "ip changed");
        Until(() => b.ip_set == "10.77.0.9" && b.netmask == "255.255.0.0" && b.gateway == "10.77.0.254", "new settings polled");
        Assert.Equal("10.77.0.3", b.ip_curr);
        ChangeIp(form, true, "", "255.255.255.0", gw);
        Until(() => error.Text == "ip changed to dynamic" && b.ip_set == "0.0.0.0", "dhcp polled");
      } finally {
        // Restores B's address, the /24 mask and the saved gateway, and waits until a poll shows
        // them.
        ChangeIp(form, false, "10.77.0.3", "255.255.255.0", gw);
        Until(() => b.ip_set == "10.77.0.3" && b.netmask == "255.255.255.0" && b.gateway == gw, "settings restored");
      }
      // Read after the restore, so the log also holds the restoring exec. The checks require only
      // the two changes and no exec sent to A.
      string log = LogSince(mark);
      Assert.Contains("10.77.0.3 exec 2002 ip 10.77.0.9 mask 255.255.0.0 gw 10.77.0.254", log);
      Assert.Contains("10.77.0.3 exec 2002 ip 0.0.0.0 mask 255.255.255.0 gw " + gw, log);
      Assert.DoesNotContain("10.77.0.2 exec", log);
    });
  }

  [Fact]
  public void BlinkReachesSensorByMacOrForRowViaUByIp() {
    WithForm(true, form => {
      long mark = Mark();
      // highlight reaches sensor A by its MAC.
      Ui.Call(form, "highlight", MacA);
      Until(() => LogSince(mark).Contains("10.77.0.2 write 4188 500 blink"), "blink by MAC");
      // A row found by directed poll under a MAC no sensor has: only its IP can reach sensor B.
      Rows(form).AddsensorRow("OD5k", "301c", "10.77.0.3", "00:11:22:00:00:33", "by ip", "", DateTime.Now,
        "255.255.255.0", "0.0.0.0", "10.77.0.3", "u");
      var grid = Ui.Field<DataGridView>(form, "sensorGrid");
      grid.CurrentCell = grid.Rows[GridRow(form, "00:11:22:00:00:33")].Cells[Ui.Field<DataGridViewColumn>(form, "macColumn").Index];
      // The handler acts on the row of the current cell, which is why the cell is set first.
      Ui.Call(form, "blinkMenuItem_Click", null, EventArgs.Empty);
      Until(() => LogSince(mark).Contains("10.77.0.3 write 4188 500 blink"), "blink by IP");
      Ui.Pump(300);
      // Exactly two blink lines: each request blinks one sensor once.
      Assert.Equal(2, LogSince(mark).Split('\n').Count(l => l.Contains("blink")));
    });
  }

  /// <summary>
  /// ü and ß take more than one byte in UTF-8, so the description reads back equal only if both the
  /// write and the poll use that encoding.
  /// </summary>
  [Fact]
  public void EditedDescriptionIsWrittenAsUtf8() {
    WithForm(true, form => {
      var a = Rows(form).FindBymac(MacA);
      var error = Ui.Field<Label>(form, "errorLabel");
      try {
        EditDescription(form, "Grüße");
        // last_time must pass this moment, so the check sees a poll made after the write and not
        // the row's older value.
        DateTime written = DateTime.Now;
        Until(() => error.Text == "write description", "write description");
        Until(() => a.last_time > written && a.description == "Grüße", "new description polled");
      } finally {
        EditDescription(form, "line A");
        DateTime written = DateTime.Now;
        Until(() => a.last_time > written && a.description == "line A", "description restored");
      }
    });
  }

  [Fact]
  public void DownloadShmWrites4KbOfSensorMemory() {
    string file = Ui.Temp("shm.bin");
    // Deleted first so that a file left by an earlier run cannot satisfy the checks.
    File.Delete(file);
    WithForm(true, form => Ui.Call(form, "downloadShm", MacA, file));
    var shm = File.ReadAllBytes(file);
    Assert.Equal(4096, shm.Length);
    Assert.Equal("OD5k", Encoding.ASCII.GetString(shm, 0, 4));
    // The product code sits at offset 0 and the UTF-8 description at SHM.DESCRIPTION.
    Assert.Equal("line A", Encoding.UTF8.GetString(shm, SHM.DESCRIPTION, 6));
  }

  /// <summary>
  /// The message reports the size of the whole reply, HTTP header included, while the file gets
  /// only the body after the blank line. The header here is 17 + 32 + 2 = 51 characters, so a
  /// 100-byte body would read as size 151.
  /// </summary>
  [Fact]
  public void DownloadSettingsJsonSavesCgiBodyWithoutHeader() {
    string file = Ui.Temp("sett.json"), text = null;
    File.Delete(file);
    WithForm(true, form => {
      // Stores the text of the next message box in text, which the wait and the final check use.
      Ui.OnMessageBox(t => text = t);
      Ui.Call(form, "downloadSettingsJson", MacA, file);
      Until(() => text != null, "message box");
    });
    string body = File.ReadAllText(file);
    Assert.StartsWith("{", body);
    Assert.Contains("\"description\":\"line A\"", body);
    string header = "HTTP/1.0 200 OK\r\nContent-Type: application/json\r\n\r\n";
    Assert.Equal("read file size " + (header.Length + Encoding.UTF8.GetByteCount(body)), text);
  }

  [Fact]
  public void UploadSettingsJsonShowsCgiReplyHeader() {
    // The stand-in answers later downloads with an uploaded body: this one is what B answers anyway.
    string file = Ui.Temp("upload.json"), text = null;
    // The uploaded body repeats B's current description and display.
    File.WriteAllText(file, "{\"description\":\"line B\",\"display\":\"-001.500 mm\"}");
    WithForm(true, form => {
      long mark = Mark();
      Ui.OnMessageBox(t => text = t);
      Ui.Call(form, "uploadSettingsJson", MacB, file);
      Until(() => text != null, "message box");
      // The upload reaches B as an exec request that runs the cgi.
      Assert.Contains("10.77.0.3 exec 1012 cgi /home/od5000/www/cgi-bin/unknown.cgi", LogSince(mark));
    });
    Assert.StartsWith("HTTP/", text);
    Assert.EndsWith("\r\n\r\n", text);
    // The message box shows only the reply's header, ending at its blank line.
    Assert.Equal("HTTP/1.0 200 OK\r\nContent-Type: text/plain\r\n\r\n", text);
  }

  /// <summary>
  /// A 2500-byte image goes to A only. errorLabel passes through exactly the three stages in order,
  /// and the log records the whole length.
  /// </summary>
  [Fact]
  public void UpdateByMacWritesChunksThenRunsUpdate() {
    string file = Ui.Temp("update.bin");
    File.WriteAllBytes(file, new byte[2500]);
    WithForm(true, form => {
      var error = Ui.Field<Label>(form, "errorLabel");
      var texts = new List<string>();
      error.TextChanged += (s, e) => texts.Add(error.Text);
      long mark = Mark();
      Ui.Call(form, "UpdateByMac", MacA, file);
      Until(() => error.Text == "update done", "update done");
      Assert.Equal(new[]{"prepare update", "do update", "update done"}, texts);
      string log = LogSince(mark);
      Assert.Contains("10.77.0.2 update 2500 bytes", log);
      Assert.DoesNotContain("10.77.0.3", log);
    });
  }

  /// <summary>
  /// Goes by the IP alone, so the form need not have listed the sensors. The message repeats what
  /// the sensor reports receiving, under the name jalvario-web.bin.
  /// </summary>
  [Fact]
  public void UpdateByHttpShowsSensorReply() {
    string file = Ui.Temp("web.bin"), text = null;
    File.WriteAllBytes(file, new byte[5000]);
    WithForm(false, form => {
      Ui.OnMessageBox(t => text = t);
      Ui.Call(form, "UpdateByHttp", "10.77.0.2", file);
    });
    Assert.Equal("received jalvario-web.bin 5000 bytes", text);
  }

  [Fact]
  public void WebButtonOpensSensorPage() {
    // The stand-in sensor does not log page requests: an xdg-open first on PATH keeps what the
    // browser stand-in of lan.sh prints (the URL and the status line of the page it fetched).
    string dir = Ui.Temp("bin"), output = Path.Combine(dir, "browser.txt"), path = Environment.GetEnvironmentVariable("PATH");
    // The first xdg-open on the unchanged PATH is the one the wrapper calls.
    string real = path.Split(':').Select(d => Path.Combine(d, "xdg-open")).First(File.Exists);
    Directory.CreateDirectory(dir);
    File.Delete(output);
    string wrapper = Path.Combine(dir, "xdg-open");
    // The wrapper writes to a .part file and renames it when done, so browser.txt appears only
    // once its output is complete.
    File.WriteAllText(wrapper, "#!/bin/sh\n'" + real + "' \"$@\" >'" + output + ".part' 2>&1\nmv '" + output + ".part' '" + output + "'\n");
    Process.Start("chmod", "+x " + wrapper).WaitForExit();
    // The wrapper's directory goes first on PATH so the form's launch finds it; the finally puts
    // PATH back.
    Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
    try {
      WithForm(true, form => {
        var grid = Ui.Field<DataGridView>(form, "sensorGrid");
        var args = new DataGridViewCellEventArgs(Ui.Field<DataGridViewColumn>(form, "webColumn").Index, GridRow(form, MacA));
        Ui.Call(form, "sensorGrid_CellContentClick", grid, args);
        Until(() => File.Exists(output), "browser", 10000);
      });
    } finally {
      Environment.SetEnvironmentVariable("PATH", path);
    }
    string got = File.ReadAllText(output);
    Assert.Contains("xdg-open http://10.77.0.2\n", got);
    Assert.Contains("HTTP/1.0 200 OK", got);
  }
}
}
