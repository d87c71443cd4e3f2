using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalvaRio.Tests {
/// <summary>
/// Runs each form test on one UI thread, as Program.Main does, pumps its messages and drives the
/// modal dialogs the form opens.
/// </summary>
static class Ui {
  const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance;
  static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

  static Ui() {
    var th = new Thread(() => { foreach(var a in queue.GetConsumingEnumerable()) a(); });
    th.SetApartmentState(ApartmentState.STA);
    th.IsBackground = true;
    th.Start();
  }

  /// <summary>
  /// Puts every setting back to its default (Mono's Settings.Reset keeps the saved values).
  /// </summary>
  public static void ResetSettings() {
    var settings = Properties.Settings.Default;
    foreach(SettingsProperty p in settings.Properties)
      settings[p.Name] = TypeDescriptor.GetConverter(p.PropertyType).ConvertFromInvariantString((string)p.DefaultValue);
    settings.Save();
  }

  static bool fresh;

  public static void Run(Action body) {
    // A run starts from the default settings, whatever an earlier run saved.
    if(!fresh) {
      fresh = true;
      Run(ResetSettings);
    }
    Exception error = null;
    var done = new ManualResetEventSlim();
    queue.Add(() => {
      try { body(); } catch(Exception ex) { error = ex; } finally { done.Set(); }
    });
    if(!done.Wait(120000))
      throw new TimeoutException("the UI thread did not finish the test");
    if(error != null)
      ExceptionDispatchInfo.Capture(error).Throw();
  }

  public static Seeker3Form Open() {
    var form = new Seeker3Form();
    form.Show();
    Pump(300);
    return form;
  }

  public static void Pump(int ms) {
    PumpUntil(() => false, ms);
  }

  public static bool PumpUntil(Func<bool> done, int ms = 5000) {
    int end = Environment.TickCount + ms;
    while(!done()) {
      if(Environment.TickCount - end > 0)
        return false;
      Application.DoEvents();
      Thread.Sleep(5);
    }
    return true;
  }

  public static string Temp(string name) {
    return Path.Combine(Path.GetTempPath(), "jalvario-" + name);
  }

  public static T Field<T>(object o, string name) {
    return (T)o.GetType().GetField(name, Any).GetValue(o);
  }

  public static object Call(object o, string name, params object[] args) {
    return o.GetType().GetMethod(name, Any).Invoke(o, args);
  }

  /// <summary>
  /// Once a form of the given type name opens (a modal dialog, a message box), act runs on it.
  /// </summary>
  public static void WhenOpen(string typeName, Action<Form> act) {
    var timer = new System.Windows.Forms.Timer { Interval = 50 };
    timer.Tick += (s, e) => {
      foreach(Form f in Application.OpenForms) {
        if(f.GetType().Name == typeName && f.Visible) {
          timer.Stop();
          timer.Dispose();
          act(f);
          return;
        }
      }
    };
    timer.Start();
  }

  public static T Find<T>(Form f, string name) where T : Control {
    return (T)f.Controls.Find(name, true)[0];
  }

  public static void Click(Form f, string name) {
    Find<Button>(f, name).PerformClick();
  }

  /// <summary>
  /// Closes the next message box and hands on its text.
  /// </summary>
  public static void OnMessageBox(Action<string> text) {
    WhenOpen("MessageBoxForm", f => {
      text((string)f.GetType().GetField("msgbox_text", Any).GetValue(f));
      f.Close();
    });
  }
}
}
