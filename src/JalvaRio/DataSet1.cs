/*
 * Holds one row per sensor in a single table keyed by the mac column, so FindBymac is a
 * primary-key lookup and a second row with an existing mac is refused. The table's overrides make
 * NewRow and clones produce sensorRow objects, which AddsensorRow and callers rely on when they
 * cast. The row properties read and write cells by column name.
 */
using System;
using System.Data;

namespace JalvaRio {
/// <summary>
/// Typed data set behind the sensor grid: one table "sensor" keyed by MAC.
/// </summary>
[System.ComponentModel.DesignerCategory("code")]
[System.ComponentModel.ToolboxItem(true)]
[Serializable]
public partial class DataSet1 : DataSet {
  sensorDataTable tableSensor;

  public DataSet1() {
    DataSetName = "DataSet1";
    tableSensor = new sensorDataTable();
    Tables.Add(tableSensor);
  }

  public sensorDataTable sensor {
    get { return tableSensor; }
  }

  [Serializable]
  public partial class sensorDataTable : TypedTableBase<sensorRow> {
    public sensorDataTable() {
      TableName = "sensor";
      // Column order must match the argument order of AddsensorRow, which fills cells by position
      // through ItemArray; last_time is the seventh column.
      foreach(string name in new[]{"product", "ver", "ip_curr", "mac", "description", "display"})
        Columns.Add(name, typeof(string));
      Columns.Add("last_time", typeof(DateTime));
      foreach(string name in new[]{"netmask", "gateway", "ip_set", "via"})
        Columns.Add(name, typeof(string));
      // A primary key column gets unique and non-null constraints, so Rows.Add throws
      // ConstraintException for a duplicate mac and NoNullAllowedException for a mac left as
      // DBNull.
      PrimaryKey = new DataColumn[]{Columns["mac"]};
    }

    public int Count {
      get { return Rows.Count; }
    }

    public sensorRow FindBymac(string mac) {
      // Rows.Find returns null when no row has that mac.
      return (sensorRow)Rows.Find(new object[]{mac});
    }

    public sensorRow AddsensorRow(string product, string ver, string ip_curr, string mac, string description,
        string display, DateTime last_time, string netmask, string gateway, string ip_set, string via) {
      var row = (sensorRow)NewRow();
      row.ItemArray = new object[]{product, ver, ip_curr, mac, description, display, last_time, netmask, gateway, ip_set, via};
      Rows.Add(row);
      return row;
    }

    protected override DataTable CreateInstance() {
      return new sensorDataTable();
    }

    protected override Type GetRowType() {
      return typeof(sensorRow);
    }

    /// <summary>
    /// NewRow goes through this builder hook, so without it the cast in AddsensorRow would fail on
    /// a plain DataRow.
    /// </summary>
    protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
      return new sensorRow(builder);
    }
  }

  public partial class sensorRow : DataRow {
    internal sensorRow(DataRowBuilder rb) : base(rb) {
    }

    /// <summary>
    /// Getters cast the raw cell, so reading a column that holds DBNull throws
    /// InvalidCastException.
    /// </summary>
    public string product { get { return (string)this["product"]; } set { this["product"] = value; } }
    public string ver { get { return (string)this["ver"]; } set { this["ver"] = value; } }
    public string ip_curr { get { return (string)this["ip_curr"]; } set { this["ip_curr"] = value; } }
    public string mac { get { return (string)this["mac"]; } set { this["mac"] = value; } }
    public string description { get { return (string)this["description"]; } set { this["description"] = value; } }
    public string display { get { return (string)this["display"]; } set { this["display"] = value; } }
    public DateTime last_time { get { return (DateTime)this["last_time"]; } set { this["last_time"] = value; } }
    public string netmask { get { return (string)this["netmask"]; } set { this["netmask"] = value; } }
    public string gateway { get { return (string)this["gateway"]; } set { this["gateway"] = value; } }
    public string ip_set { get { return (string)this["ip_set"]; } set { this["ip_set"] = value; } }
    public string via { get { return (string)this["via"]; } set { this["via"] = value; } }
  }
}
}
