/*
 * Shows the sum or difference of numbers read from two sensor rows. The constructor adds the
 * control to the given parent form and brings it to the top. Nothing is recomputed on its own, so
 * RefreshDispl must be called whenever the sensor table changes. Value finds the row by exact
 * match on ip_curr and takes the first signed decimal in its display text; if either side lacks a
 * row or a number, the label shows "---". The close button only hides the control, which stays on
 * the parent.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace JalvaRio {
/// <summary>
/// Arithmetic monitor: shows A+B or A-B of the first numbers in the display texts of two sensors,
/// chosen by IP (typed, or dragged from the grid).
/// </summary>
public class ArithTool : UserControl {
  /// <summary>
  /// Optional sign, digits, optional fraction: in "T: -3.50 C" the match is "-3.50"; ".5" yields
  /// "5", since a digit must come first.
  /// </summary>
  static readonly Regex number = new Regex(@"[-+]?\d+(\.\d+)?");
  DataSet1 data;
  TextBox ipABox = new TextBox();
  TextBox ipBBox = new TextBox();
  ComboBox opBox = new ComboBox();
  Label resultLabel = new Label();
  Button closeButton = new Button();

  public ArithTool(Form parent, DataSet1 data) {
    this.data = data;
    BorderStyle = BorderStyle.FixedSingle;
    BackColor = Color.WhiteSmoke;
    Size = new Size(230, 56);
    ipABox.SetBounds(2, 2, 100, 20);
    ipBBox.SetBounds(2, 30, 100, 20);
    opBox.SetBounds(106, 2, 50, 20);
    opBox.DropDownStyle = ComboBoxStyle.DropDownList;
    opBox.Items.AddRange(new object[]{"A+B", "A-B"});
    opBox.SelectedIndex = 0;
    resultLabel.SetBounds(106, 30, 120, 20);
    resultLabel.TextAlign = ContentAlignment.MiddleRight;
    resultLabel.Font = new Font("Verdana", 9.75F);
    resultLabel.Text = "---";
    closeButton.SetBounds(204, 2, 22, 20);
    closeButton.Text = "x";
    closeButton.Click += (s, e) => Hide();
    foreach(TextBox box in new[]{ipABox, ipBBox}) {
      box.AllowDrop = true;
      // Only string data can be dropped, and a drop replaces the whole box text.
      box.DragEnter += (s, e) => e.Effect = e.Data.GetDataPresent(typeof(string))? DragDropEffects.Copy : DragDropEffects.None;
      box.DragDrop += (s, e) => ((TextBox)s).Text = (string)e.Data.GetData(typeof(string));
    }
    Controls.AddRange(new Control[]{ipABox, ipBBox, opBox, resultLabel, closeButton});
    parent.Controls.Add(this);
    BringToFront();
  }

  public string IpA {
    get { return ipABox.Text; }
    set { ipABox.Text = value; }
  }

  public string IpB {
    get { return ipBBox.Text; }
    set { ipBBox.Text = value; }
  }

  /// <summary>
  /// Index 1 selects A-B; any other index, including -1, adds.
  /// </summary>
  public int OpMode {
    get { return opBox.SelectedIndex; }
    set { opBox.SelectedIndex = value; }
  }

  decimal? Value(string ip) {
    var row = data.sensor.FirstOrDefault(x => x.ip_curr == ip);
    if(row == null)
      return null;
    var m = number.Match(row.display);
    if(!m.Success)
      return null;
    return decimal.Parse(m.Value, CultureInfo.InvariantCulture);
  }

  public void RefreshDispl() {
    decimal? a = Value(IpA);
    decimal? b = Value(IpB);
    if(a == null || b == null)
      resultLabel.Text = "---";
    else
      resultLabel.Text = ((OpMode == 1)? a - b : a + b).ToString();
  }
}
}
