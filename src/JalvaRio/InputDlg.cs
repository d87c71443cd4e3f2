/*
 * Asks for one line of text in a modal dialog. The constructor fixes the title and layout. Each
 * Execute call sets the prompt and starting text, then blocks until OK or Cancel, which Enter and
 * Esc also trigger.
 */
using System.Windows.Forms;

namespace JalvaRio {
public class InputDlg : Form {
  Label promptLabel = new Label { Name = "promptLabel", Left = 10, Top = 10, Width = 260 };
  TextBox valueBox = new TextBox { Name = "valueBox", Left = 10, Top = 35, Width = 260 };
  Button okButton = new Button { Name = "okButton", Text = "OK", Left = 110, Top = 70, DialogResult = DialogResult.OK };
  Button cancelButton = new Button { Name = "cancelButton", Text = "Cancel", Left = 195, Top = 70, DialogResult = DialogResult.Cancel };

  public InputDlg(string title) {
    Text = title;
    ClientSize = new System.Drawing.Size(280, 105);
    FormBorderStyle = FormBorderStyle.FixedDialog;
    MaximizeBox = MinimizeBox = false;
    StartPosition = FormStartPosition.CenterParent;
    Controls.AddRange(new Control[]{promptLabel, valueBox, okButton, cancelButton});
    AcceptButton = okButton;
    CancelButton = cancelButton;
  }

  // Returns the entered text, or "" on Cancel.
  public string Execute(string prompt, string value) {
    promptLabel.Text = prompt;
    valueBox.Text = value;
    // An emptied box and Cancel both yield "", which callers cannot tell apart.
    return ShowDialog() == DialogResult.OK ? valueBox.Text : "";
  }
}
}
