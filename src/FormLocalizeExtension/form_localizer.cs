/*
 * Applies localized text to a form's controls from an embedded resource of "name.Property=value"
 * lines, and can write the current values of the same entries to a file. The loaders pick a
 * manifest resource stream from the executing assembly, then the stream overload flattens the
 * control tree once with GetAllControls and resolves each line's name through FindComponent, which
 * also searches grid columns and menu items. Properties are set by reflection; a "ToolTipText"
 * entry on a component without that property goes to the supplied ToolTip. ExportLanguageToFile
 * reads a reference resource in the same format and writes each key with the value the form
 * currently holds.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Globalization;

namespace FormLocalizeExtension
{
    public static class form_localizer
    {
        /// <summary>
        /// Loads the resource named exactly resource_name; when it is absent the form is left
        /// unchanged and only a debug message is written.
        /// </summary>
        public static void LoadLanguageResource(this ContainerControl form, ToolTip tool_tip, string resource_name)
        {
            Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            Stream resource = asm.GetManifestResourceStream(resource_name);
            if (resource == null) Debug.WriteLine("no resource found:" + resource_name);
            else LoadLanguageResource(form, tool_tip, resource);
        }
        /// <summary>
        /// Replaces "??" in the template with, in order, the culture's IETF tag, its three-letter
        /// Windows name, its two-letter ISO name and finally "en", and uses the first stream found.
        /// For a de-DE culture and a template "Lang.??.txt" the tries are "Lang.de-DE.txt",
        /// "Lang.DEU.txt", "Lang.de.txt", then "Lang.en.txt".
        /// </summary>
        public static void LoadLanguageResource(this ContainerControl form, ToolTip tool_tip, string resource_template, CultureInfo culture)
        {
            Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            Stream resource = asm.GetManifestResourceStream(resource_template.Replace("??",culture.IetfLanguageTag));
            if(resource == null) resource = asm.GetManifestResourceStream(resource_template.Replace("??", culture.ThreeLetterWindowsLanguageName));
            if (resource == null) resource = asm.GetManifestResourceStream(resource_template.Replace("??", culture.TwoLetterISOLanguageName));
            if (resource == null) resource = asm.GetManifestResourceStream(resource_template.Replace("??", "en"));
            if (resource == null) Debug.WriteLine("no resource found:" + resource_template + ":" + culture.Name);
            else LoadLanguageResource(form, tool_tip, resource);
        }
        /// <summary>
        /// Reads UTF-8 lines such as "okButton.Text=OK" (name okButton, property Text, value OK) or
        /// "label1=Hi" (property defaults to Text). Every value is passed to the property as a
        /// string, so the named property must accept a string.
        /// </summary>
        public static void LoadLanguageResource(this ContainerControl form, ToolTip tool_tip, Stream resource)
        {
            int tc = Environment.TickCount;
            // Built once before the loop so every line is looked up in the same flattened list
            // instead of walking the tree per line.
            Control[] controls = form.GetAllControls(form);
            using (StreamReader res_out = new StreamReader(resource, Encoding.UTF8))
            {
                while (!res_out.EndOfStream)
                {
                    string buf = res_out.ReadLine();
                    if (buf.Length <= 0 || buf[0] == '#') continue;
                    int ei0 = buf.IndexOf('=');
                    // ei0 <= 0 skips both lines with no '=' (-1) and lines with an empty name (0).
                    if (ei0 <= 0) continue;
                    string lhs = buf.Substring(0, ei0);
                    // Only the first '=' splits the line, so the value may itself contain '='.
                    string rhs = buf.Substring(ei0 + 1);
                    string prop;
                    int pi = lhs.IndexOf('.');
                    // pi > 0 means a name that starts with '.' is kept whole and gets property
                    // Text.
                    if (pi > 0)
                    {
                        prop = lhs.Substring(pi + 1);
                        lhs = lhs.Substring(0, pi);
                    }
                    else prop = "Text";
                    object target = form.FindComponent(controls, lhs);
                    if (target != null)
                    {
                        // GetProperty matches public properties by exact, case-sensitive name.
                        PropertyInfo pp = target.GetType().GetProperty(prop);
                        if (pp != null) pp.SetValue(target, rhs, null);
                        else if (prop == "ToolTipText")
                        {
                            try
                            {
                                // Any exception from SetToolTip is only written to debug output,
                                // so one bad tooltip line does not stop the remaining lines.
                                if (tool_tip != null)
                                    tool_tip.SetToolTip(target as Control, rhs);
                            }
                            catch (Exception ex)
                            {
                                System.Diagnostics.Debug.WriteLine(ex.Message);
                            }
                        }
                    }
                    else Debug.WriteLine("control not found:" + lhs);
                }
            }
            // Elapsed time is measured with Environment.TickCount in milliseconds.
            Debug.WriteLine("LoadLanguageResource(); " + (Environment.TickCount - tc).ToString() + "msec");
        }
        /// <summary>
        /// Copies the reference resource line by line into filename, rewriting each entry with the
        /// current value of its property, or "NO COMPONENT FOUND" / "NO PROPERTY FOUND" when the
        /// name or property cannot be resolved. When the resource is missing nothing is written and
        /// no file is created.
        /// </summary>
        public static void ExportLanguageToFile(this ContainerControl form, string ref_resource_name, string filename)
        {
            Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            Stream resource = asm.GetManifestResourceStream(ref_resource_name);
            if (resource != null)
            {
                Control[] controls = form.GetAllControls(form);
                // StreamWriter(filename) replaces any existing file.
                using (StreamWriter writer = new StreamWriter(filename))
                {
                    using (StreamReader res_out = new StreamReader(resource, Encoding.UTF8))
                    {
                        while (!res_out.EndOfStream)
                        {
                            string line = res_out.ReadLine();
                            string buf = line;
                            // Blank lines and '#' lines pass through unchanged because buf starts
                            // as the original line.
                            if (line.Length > 0 && line[0] != '#')
                            {
                                int ei0 = line.IndexOf('=');
                                // This continue also skips the WriteLine below, so lines without a
                                // usable '=' are left out of the exported file.
                                if (ei0 <= 0) continue;
                                string rhs = line.Substring(ei0 + 1);
                                string lhs = line.Substring(0, ei0);
                                string oname = lhs;
                                string prop = "Text";
                                int pi = lhs.IndexOf('.');
                                if (pi > 0)
                                {
                                    prop = lhs.Substring(pi + 1);
                                    oname = lhs.Substring(0, pi);
                                }
                                object target = form.FindComponent(controls, oname);
                                if (target != null)
                                {
                                    PropertyInfo pp = target.GetType().GetProperty(prop);
                                    // The key keeps its original left side, so "label1=Hi" is
                                    // written back as "label1=" plus the current Text; the cast
                                    // expects a string-typed property.
                                    if (pp != null) buf = lhs + "=" + (string)pp.GetValue(target, null);
                                    else buf = lhs + "=NO PROPERTY FOUND";
                                }
                                else buf = lhs + "=NO COMPONENT FOUND";
                            }
                            writer.WriteLine(buf);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Resolves a name in this order: a control in the flattened list with that exact Name, the
        /// form itself, a column of any DataGridView in the list, then a ToolStripItem inside any
        /// MenuStrip or ContextMenuStrip in the list. The first match in list order wins, so
        /// duplicate names resolve to the earliest control; null is returned when nothing matches.
        /// </summary>
        private static object FindComponent (this ContainerControl form, Control[] controls, string cname)
        {
            if (controls != null)
            {
                Control ctrl = Array.Find(controls, c => c.Name == cname);
                if (ctrl != null) return ctrl;
            }
            if (form.Name == cname) return form;
            else if (controls != null) foreach (Control ctrl in controls)
            {
                if (ctrl is DataGridView)
                {
                    DataGridView grid = ctrl as DataGridView;
                    foreach (DataGridViewColumn column in grid.Columns)
                        if (column.Name == cname) return column;
                }
                if (ctrl is MenuStrip)
                {
                    MenuStrip ctxmenu = ctrl as MenuStrip;
                    // searchAllChildren true also descends into drop-down items, so nested menu
                    // entries are found.
                    ToolStripItem[] item = ctxmenu.Items.Find(cname, true);
                    if (item.Length > 0) return item[0];
                }
                if (ctrl is ContextMenuStrip)
                {
                    ContextMenuStrip ctxmenu = ctrl as ContextMenuStrip;
                    ToolStripItem[] item = ctxmenu.Items.Find(cname, true);
                    if (item.Length > 0) return item[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first pre-order: each child, then its attached ContextMenuStrip if any, then its
        /// descendants; top itself is not included and form is only the extension receiver. Adding
        /// attached context menus here is what lets FindComponent reach their items, and a menu
        /// shared by several controls appears once per control.
        /// </summary>
        public static Control[] GetAllControls(this ContainerControl form, Control top)
        {
            List<Control> controls = new List<Control>();
            foreach (Control ctrl in top.Controls)
            {
                controls.Add(ctrl);
                if (ctrl.ContextMenuStrip != null)
                    controls.Add(ctrl.ContextMenuStrip);
                controls.AddRange(GetAllControls(form, ctrl));
            }
            return controls.ToArray();
        }
    }
}
