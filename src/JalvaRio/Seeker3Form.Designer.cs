namespace JalvaRio {
partial class Seeker3Form {
  /// <summary>
  /// 必要なデザイナー変数です。
  /// </summary>
  System.ComponentModel.IContainer components = null;

#region Windows フォーム デザイナで生成されたコード

  /// <summary>
  /// デザイナのサポートに必要なメソッドです。
  /// このメソッドの内容をコード エディタで変更しないでください。
  /// </summary>
  private void InitializeComponent()
  {
	  this.components = new System.ComponentModel.Container();
	  System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
	  System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Seeker3Form));
	  this.sensorGrid = new System.Windows.Forms.DataGridView();
	  this.productColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
	  this.versionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
	  this.macColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
	  this.configColumn = new System.Windows.Forms.DataGridViewButtonColumn();
	  this.ipColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
	  this.webColumn = new System.Windows.Forms.DataGridViewButtonColumn();
	  this.viaColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
	  this.descriptionColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
	  this.displayColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
	  this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
	  this.webMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
	  this.UpdateWebItem2 = new System.Windows.Forms.ToolStripMenuItem();
	  this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
	  this.ipMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
	  this.blinkMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
	  this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripMenuItem();
	  this.downloadJsonMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
	  this.uploadJsonMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
	  this.toolStripMenuItem10 = new System.Windows.Forms.ToolStripMenuItem();
	  this.dataSet1BindingSource = new System.Windows.Forms.BindingSource(this.components);
	  this.dataSet1 = new JalvaRio.DataSet1();
	  this.PingTimer = new System.Windows.Forms.Timer(this.components);
	  this.timer1msec = new System.Windows.Forms.Timer(this.components);
	  this.menuStrip1 = new System.Windows.Forms.MenuStrip();
	  this.fileMenu = new System.Windows.Forms.ToolStripMenuItem();
	  this.openMenuItem = new System.Windows.Forms.ToolStripMenuItem();
	  this.saveMenuItem = new System.Windows.Forms.ToolStripMenuItem();
	  this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
	  this.settingsMenu = new System.Windows.Forms.ToolStripMenuItem();
	  this.autoSaveItem = new System.Windows.Forms.ToolStripMenuItem();
	  this.pingIntervalItem = new System.Windows.Forms.ToolStripMenuItem();
	  this.shiftJisItem = new System.Windows.Forms.ToolStripMenuItem();
	  this.exitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
	  this.networkMenu = new System.Windows.Forms.ToolStripMenuItem();
	  this.NetInfoItem = new System.Windows.Forms.ToolStripMenuItem();
	  this.NetAdapterItem = new System.Windows.Forms.ToolStripMenuItem();
	  this.ArithItem = new System.Windows.Forms.ToolStripMenuItem();
	  this.sensorMenu = new System.Windows.Forms.ToolStripMenuItem();
	  this.webMenuItem = new System.Windows.Forms.ToolStripMenuItem();
	  this.UpdateWebItem = new System.Windows.Forms.ToolStripMenuItem();
	  this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
	  this.ipMenuItem = new System.Windows.Forms.ToolStripMenuItem();
	  this.blinkMenuItem = new System.Windows.Forms.ToolStripMenuItem();
	  this.downloadShmMenuItem = new System.Windows.Forms.ToolStripMenuItem();
	  this.downloadJsonMenuItem = new System.Windows.Forms.ToolStripMenuItem();
	  this.uploadJsonMenuItem = new System.Windows.Forms.ToolStripMenuItem();
	  this.updateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
	  this.errorLabel = new System.Windows.Forms.Label();
	  this.pingLabel = new System.Windows.Forms.Label();
	  this.notFoundLabel = new System.Windows.Forms.Label();
	  this.saveXmlDialog = new System.Windows.Forms.SaveFileDialog();
	  this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
	  this.localipLabel = new System.Windows.Forms.Label();
	  this.hostnameLabel = new System.Windows.Forms.Label();
	  this.hidden_menu = new System.Windows.Forms.CheckBox();
	  this.openUpdDialog = new System.Windows.Forms.OpenFileDialog();
	  this.saveJsonDialog = new System.Windows.Forms.SaveFileDialog();
	  this.openJsonDialog = new System.Windows.Forms.OpenFileDialog();
	  this.saveShmDialog = new System.Windows.Forms.SaveFileDialog();
	  this.openXmlDialog = new System.Windows.Forms.OpenFileDialog();
	  this.SickLogo = new System.Windows.Forms.PictureBox();
	  this.MivotoLogo = new System.Windows.Forms.PictureBox();
	  this.PingDirectedTimer = new System.Windows.Forms.Timer(this.components);
	  this.LblNoAdapter = new System.Windows.Forms.Label();
	  this.LblSetFirewall = new System.Windows.Forms.Label();
	  ((System.ComponentModel.ISupportInitialize)(this.sensorGrid)).BeginInit();
	  this.contextMenuStrip1.SuspendLayout();
	  ((System.ComponentModel.ISupportInitialize)(this.dataSet1BindingSource)).BeginInit();
	  ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).BeginInit();
	  this.menuStrip1.SuspendLayout();
	  ((System.ComponentModel.ISupportInitialize)(this.SickLogo)).BeginInit();
	  ((System.ComponentModel.ISupportInitialize)(this.MivotoLogo)).BeginInit();
	  this.SuspendLayout();
	  // 
	  // sensorGrid
	  // 
	  this.sensorGrid.AllowUserToAddRows = false;
	  this.sensorGrid.AllowUserToOrderColumns = true;
	  this.sensorGrid.AllowUserToResizeRows = false;
	  this.sensorGrid.AutoGenerateColumns = false;
	  this.sensorGrid.BackgroundColor = System.Drawing.Color.WhiteSmoke;
	  this.sensorGrid.BorderStyle = System.Windows.Forms.BorderStyle.None;
	  this.sensorGrid.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
	  this.sensorGrid.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
	  this.sensorGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
	  this.sensorGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.productColumn,
            this.versionColumn,
            this.macColumn,
            this.configColumn,
            this.ipColumn2,
            this.webColumn,
            this.viaColumn,
            this.descriptionColumn,
            this.displayColumn});
	  this.sensorGrid.ContextMenuStrip = this.contextMenuStrip1;
	  this.sensorGrid.DataMember = "sensor";
	  this.sensorGrid.DataSource = this.dataSet1BindingSource;
	  this.sensorGrid.Dock = System.Windows.Forms.DockStyle.Fill;
	  this.sensorGrid.Location = new System.Drawing.Point(0, 40);
	  this.sensorGrid.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
	  this.sensorGrid.Name = "sensorGrid";
	  this.sensorGrid.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
	  this.sensorGrid.RowHeadersWidth = 4;
	  this.sensorGrid.RowTemplate.Height = 21;
	  this.sensorGrid.Size = new System.Drawing.Size(770, 260);
	  this.sensorGrid.TabIndex = 0;
	  this.sensorGrid.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.sensorGrid_CellContentClick);
	  this.sensorGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.sensorGrid_CellDoubleClick);
	  this.sensorGrid.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.sensorGrid_CellEndEdit);
	  this.sensorGrid.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.sensorGrid_CellFormatting);
	  this.sensorGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.sensorGrid_MouseDown);
	  this.sensorGrid.MouseMove += new System.Windows.Forms.MouseEventHandler(this.sensorGrid_MouseMove);
	  this.sensorGrid.MouseUp += new System.Windows.Forms.MouseEventHandler(this.sensorGrid_MouseUp);
	  // 
	  // productColumn
	  // 
	  this.productColumn.DataPropertyName = "product";
	  this.productColumn.HeaderText = "product";
	  this.productColumn.Name = "productColumn";
	  this.productColumn.ReadOnly = true;
	  this.productColumn.ToolTipText = "Sensor product code.";
	  this.productColumn.Width = 60;
	  // 
	  // versionColumn
	  // 
	  this.versionColumn.DataPropertyName = "ver";
	  this.versionColumn.HeaderText = "ver";
	  this.versionColumn.Name = "versionColumn";
	  this.versionColumn.ReadOnly = true;
	  this.versionColumn.ToolTipText = "Sensor FPGA&software version.";
	  this.versionColumn.Width = 60;
	  // 
	  // macColumn
	  // 
	  this.macColumn.DataPropertyName = "mac";
	  this.macColumn.HeaderText = "mac";
	  this.macColumn.Name = "macColumn";
	  this.macColumn.ReadOnly = true;
	  this.macColumn.ToolTipText = "Mac address of ethernet.";
	  this.macColumn.Width = 130;
	  // 
	  // configColumn
	  // 
	  this.configColumn.HeaderText = "";
	  this.configColumn.Name = "configColumn";
	  this.configColumn.Text = "config";
	  this.configColumn.ToolTipText = "Configure sensor network settings.";
	  this.configColumn.UseColumnTextForButtonValue = true;
	  this.configColumn.Width = 60;
	  // 
	  // ipColumn2
	  // 
	  this.ipColumn2.DataPropertyName = "ip_curr";
	  this.ipColumn2.HeaderText = "ip addr";
	  this.ipColumn2.Name = "ipColumn2";
	  this.ipColumn2.ReadOnly = true;
	  this.ipColumn2.ToolTipText = "current ip address";
	  this.ipColumn2.Width = 115;
	  // 
	  // webColumn
	  // 
	  this.webColumn.HeaderText = "";
	  this.webColumn.Name = "webColumn";
	  this.webColumn.Text = "WEB";
	  this.webColumn.ToolTipText = "Open WEB browser.";
	  this.webColumn.UseColumnTextForButtonValue = true;
	  this.webColumn.Width = 50;
	  // 
	  // viaColumn
	  // 
	  this.viaColumn.DataPropertyName = "via";
	  this.viaColumn.HeaderText = "via";
	  this.viaColumn.Name = "viaColumn";
	  this.viaColumn.ReadOnly = true;
	  this.viaColumn.Visible = false;
	  this.viaColumn.Width = 15;
	  // 
	  // descriptionColumn
	  // 
	  this.descriptionColumn.DataPropertyName = "description";
	  this.descriptionColumn.HeaderText = "description";
	  this.descriptionColumn.Name = "descriptionColumn";
	  this.descriptionColumn.ToolTipText = "Sensor description. Change if you need.";
	  this.descriptionColumn.Width = 150;
	  // 
	  // displayColumn
	  // 
	  this.displayColumn.DataPropertyName = "display";
	  dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopRight;
	  dataGridViewCellStyle3.Font = new System.Drawing.Font("Verdana", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
	  this.displayColumn.DefaultCellStyle = dataGridViewCellStyle3;
	  this.displayColumn.HeaderText = "";
	  this.displayColumn.Name = "displayColumn";
	  this.displayColumn.ReadOnly = true;
	  this.displayColumn.ToolTipText = "Sensor display text. displacement value or status.";
	  this.displayColumn.Width = 120;
	  // 
	  // contextMenuStrip1
	  // 
	  this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.webMenuItem2,
            this.UpdateWebItem2,
            this.toolStripSeparator1,
            this.ipMenuItem2,
            this.blinkMenuItem2,
            this.toolStripMenuItem7,
            this.downloadJsonMenuItem2,
            this.uploadJsonMenuItem2,
            this.toolStripMenuItem10});
	  this.contextMenuStrip1.Name = "contextMenuStrip1";
	  this.contextMenuStrip1.Size = new System.Drawing.Size(225, 186);
	  // 
	  // webMenuItem2
	  // 
	  this.webMenuItem2.Name = "webMenuItem2";
	  this.webMenuItem2.Size = new System.Drawing.Size(224, 22);
	  this.webMenuItem2.Text = "Open &WEB ...";
	  this.webMenuItem2.Click += new System.EventHandler(this.webMenuItem_Click);
	  // 
	  // UpdateWebItem2
	  // 
	  this.UpdateWebItem2.Name = "UpdateWebItem2";
	  this.UpdateWebItem2.Size = new System.Drawing.Size(224, 22);
	  this.UpdateWebItem2.Text = "software update (by http) ...";
	  this.UpdateWebItem2.Visible = false;
	  this.UpdateWebItem2.Click += new System.EventHandler(this.UpdateWebItem_Click);
	  // 
	  // toolStripSeparator1
	  // 
	  this.toolStripSeparator1.Name = "toolStripSeparator1";
	  this.toolStripSeparator1.Size = new System.Drawing.Size(221, 6);
	  // 
	  // ipMenuItem2
	  // 
	  this.ipMenuItem2.Name = "ipMenuItem2";
	  this.ipMenuItem2.Size = new System.Drawing.Size(224, 22);
	  this.ipMenuItem2.Text = "Change &IP ...";
	  this.ipMenuItem2.Click += new System.EventHandler(this.ipMenuItem_Click);
	  // 
	  // blinkMenuItem2
	  // 
	  this.blinkMenuItem2.Name = "blinkMenuItem2";
	  this.blinkMenuItem2.Size = new System.Drawing.Size(224, 22);
	  this.blinkMenuItem2.Text = "Blink &LED";
	  this.blinkMenuItem2.Click += new System.EventHandler(this.blinkMenuItem_Click);
	  // 
	  // toolStripMenuItem7
	  // 
	  this.toolStripMenuItem7.Name = "toolStripMenuItem7";
	  this.toolStripMenuItem7.Size = new System.Drawing.Size(224, 22);
	  this.toolStripMenuItem7.Text = "download SHM ...";
	  this.toolStripMenuItem7.Visible = false;
	  this.toolStripMenuItem7.Click += new System.EventHandler(this.downloadShmMenuItem_Click);
	  // 
	  // downloadJsonMenuItem2
	  // 
	  this.downloadJsonMenuItem2.Name = "downloadJsonMenuItem2";
	  this.downloadJsonMenuItem2.Size = new System.Drawing.Size(224, 22);
	  this.downloadJsonMenuItem2.Text = "download settings.json ...";
	  this.downloadJsonMenuItem2.Click += new System.EventHandler(this.downloadJsonMenuItem_Click);
	  // 
	  // uploadJsonMenuItem2
	  // 
	  this.uploadJsonMenuItem2.Name = "uploadJsonMenuItem2";
	  this.uploadJsonMenuItem2.Size = new System.Drawing.Size(224, 22);
	  this.uploadJsonMenuItem2.Text = "upload settings.json ...";
	  this.uploadJsonMenuItem2.Visible = false;
	  this.uploadJsonMenuItem2.Click += new System.EventHandler(this.uploadJsonMenuItem_Click);
	  // 
	  // toolStripMenuItem10
	  // 
	  this.toolStripMenuItem10.Name = "toolStripMenuItem10";
	  this.toolStripMenuItem10.Size = new System.Drawing.Size(224, 22);
	  this.toolStripMenuItem10.Text = "software update (by MAC) ...";
	  this.toolStripMenuItem10.Visible = false;
	  this.toolStripMenuItem10.Click += new System.EventHandler(this.updateMenuItem_Click);
	  // 
	  // dataSet1BindingSource
	  // 
	  this.dataSet1BindingSource.DataSource = this.dataSet1;
	  this.dataSet1BindingSource.Position = 0;
	  // 
	  // dataSet1
	  // 
	  this.dataSet1.DataSetName = "DataSet1";
	  this.dataSet1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
	  // 
	  // PingTimer
	  // 
	  this.PingTimer.Enabled = true;
	  this.PingTimer.Interval = 1000;
	  this.PingTimer.Tick += new System.EventHandler(this.PingTimer_Tick);
	  // 
	  // timer1msec
	  // 
	  this.timer1msec.Enabled = true;
	  this.timer1msec.Interval = 1;
	  this.timer1msec.Tick += new System.EventHandler(this.timer1msec_Tick);
	  // 
	  // menuStrip1
	  // 
	  this.menuStrip1.AutoSize = false;
	  this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenu,
            this.networkMenu,
            this.sensorMenu});
	  this.menuStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
	  this.menuStrip1.Location = new System.Drawing.Point(0, 0);
	  this.menuStrip1.Name = "menuStrip1";
	  this.menuStrip1.Padding = new System.Windows.Forms.Padding(7, 2, 0, 2);
	  this.menuStrip1.Size = new System.Drawing.Size(770, 40);
	  this.menuStrip1.Stretch = false;
	  this.menuStrip1.TabIndex = 1;
	  this.menuStrip1.Text = "menuStrip1";
	  // 
	  // fileMenu
	  // 
	  this.fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openMenuItem,
            this.saveMenuItem,
            this.toolStripMenuItem3,
            this.settingsMenu,
            this.exitMenuItem});
	  this.fileMenu.Name = "fileMenu";
	  this.fileMenu.Size = new System.Drawing.Size(37, 19);
	  this.fileMenu.Text = "&File";
	  // 
	  // openMenuItem
	  // 
	  this.openMenuItem.Name = "openMenuItem";
	  this.openMenuItem.Size = new System.Drawing.Size(136, 22);
	  this.openMenuItem.Text = "&Open ...";
	  this.openMenuItem.Click += new System.EventHandler(this.openMenuItem_Click);
	  // 
	  // saveMenuItem
	  // 
	  this.saveMenuItem.Name = "saveMenuItem";
	  this.saveMenuItem.Size = new System.Drawing.Size(136, 22);
	  this.saveMenuItem.Text = "&Save ...";
	  this.saveMenuItem.Click += new System.EventHandler(this.saveMenuItem_Click);
	  // 
	  // toolStripMenuItem3
	  // 
	  this.toolStripMenuItem3.Name = "toolStripMenuItem3";
	  this.toolStripMenuItem3.Size = new System.Drawing.Size(133, 6);
	  // 
	  // settingsMenu
	  // 
	  this.settingsMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.autoSaveItem,
            this.pingIntervalItem,
            this.shiftJisItem});
	  this.settingsMenu.Name = "settingsMenu";
	  this.settingsMenu.Size = new System.Drawing.Size(136, 22);
	  this.settingsMenu.Text = "Settings";
	  this.settingsMenu.Visible = false;
	  // 
	  // autoSaveItem
	  // 
	  this.autoSaveItem.CheckOnClick = true;
	  this.autoSaveItem.Name = "autoSaveItem";
	  this.autoSaveItem.Size = new System.Drawing.Size(219, 22);
	  this.autoSaveItem.Text = "Auto Save";
	  this.autoSaveItem.Click += new System.EventHandler(this.autoSaveItem_Click);
	  // 
	  // pingIntervalItem
	  // 
	  this.pingIntervalItem.Name = "pingIntervalItem";
	  this.pingIntervalItem.Size = new System.Drawing.Size(219, 22);
	  this.pingIntervalItem.Text = "Ping Interval ...";
	  this.pingIntervalItem.Click += new System.EventHandler(this.pingIntervalItem_Click);
	  // 
	  // shiftJisItem
	  // 
	  this.shiftJisItem.Checked = true;
	  this.shiftJisItem.CheckOnClick = true;
	  this.shiftJisItem.CheckState = System.Windows.Forms.CheckState.Checked;
	  this.shiftJisItem.Name = "shiftJisItem";
	  this.shiftJisItem.Size = new System.Drawing.Size(219, 22);
	  this.shiftJisItem.Text = "write Description by ShiftJIS";
	  // 
	  // exitMenuItem
	  // 
	  this.exitMenuItem.Name = "exitMenuItem";
	  this.exitMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Q | System.Windows.Forms.Keys.Control)));
	  this.exitMenuItem.Size = new System.Drawing.Size(136, 22);
	  this.exitMenuItem.Text = "e&Xit";
	  this.exitMenuItem.Click += new System.EventHandler(this.exitMenuItem_Click);
	  // 
	  // networkMenu
	  // 
	  this.networkMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.NetInfoItem,
            this.NetAdapterItem,
            this.ArithItem});
	  this.networkMenu.Name = "networkMenu";
	  this.networkMenu.Size = new System.Drawing.Size(64, 19);
	  this.networkMenu.Text = "&Network";
	  // 
	  // NetInfoItem
	  // 
	  this.NetInfoItem.Name = "NetInfoItem";
	  this.NetInfoItem.Size = new System.Drawing.Size(186, 22);
	  this.NetInfoItem.Text = "&Information ...";
	  this.NetInfoItem.Click += new System.EventHandler(this.NetInfoItem_Click);
	  // 
	  // NetAdapterItem
	  // 
	  this.NetAdapterItem.Name = "NetAdapterItem";
	  this.NetAdapterItem.Size = new System.Drawing.Size(186, 22);
	  this.NetAdapterItem.Text = "A&Dapter ...";
	  this.NetAdapterItem.Click += new System.EventHandler(this.NetAdapterItem_Click);
	  // 
	  // ArithItem
	  // 
	  this.ArithItem.Name = "ArithItem";
	  this.ArithItem.Size = new System.Drawing.Size(186, 22);
	  this.ArithItem.Text = "&Alithmetic Monitor ...";
	  this.ArithItem.Click += new System.EventHandler(this.ArithItem_Click);
	  // 
	  // sensorMenu
	  // 
	  this.sensorMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.webMenuItem,
            this.UpdateWebItem,
            this.toolStripMenuItem1,
            this.ipMenuItem,
            this.blinkMenuItem,
            this.downloadShmMenuItem,
            this.downloadJsonMenuItem,
            this.uploadJsonMenuItem,
            this.updateMenuItem});
	  this.sensorMenu.Name = "sensorMenu";
	  this.sensorMenu.Size = new System.Drawing.Size(54, 19);
	  this.sensorMenu.Text = "&Sensor";
	  // 
	  // webMenuItem
	  // 
	  this.webMenuItem.Name = "webMenuItem";
	  this.webMenuItem.Size = new System.Drawing.Size(224, 22);
	  this.webMenuItem.Text = "Open &WEB ...";
	  this.webMenuItem.Click += new System.EventHandler(this.webMenuItem_Click);
	  // 
	  // UpdateWebItem
	  // 
	  this.UpdateWebItem.Name = "UpdateWebItem";
	  this.UpdateWebItem.Size = new System.Drawing.Size(224, 22);
	  this.UpdateWebItem.Text = "software update (by http) ...";
	  this.UpdateWebItem.Visible = false;
	  this.UpdateWebItem.Click += new System.EventHandler(this.UpdateWebItem_Click);
	  // 
	  // toolStripMenuItem1
	  // 
	  this.toolStripMenuItem1.Name = "toolStripMenuItem1";
	  this.toolStripMenuItem1.Size = new System.Drawing.Size(221, 6);
	  // 
	  // ipMenuItem
	  // 
	  this.ipMenuItem.Name = "ipMenuItem";
	  this.ipMenuItem.Size = new System.Drawing.Size(224, 22);
	  this.ipMenuItem.Text = "Change &IP ...";
	  this.ipMenuItem.Click += new System.EventHandler(this.ipMenuItem_Click);
	  // 
	  // blinkMenuItem
	  // 
	  this.blinkMenuItem.Name = "blinkMenuItem";
	  this.blinkMenuItem.Size = new System.Drawing.Size(224, 22);
	  this.blinkMenuItem.Text = "Blink &LED";
	  this.blinkMenuItem.Click += new System.EventHandler(this.blinkMenuItem_Click);
	  // 
	  // downloadShmMenuItem
	  // 
	  this.downloadShmMenuItem.Name = "downloadShmMenuItem";
	  this.downloadShmMenuItem.Size = new System.Drawing.Size(224, 22);
	  this.downloadShmMenuItem.Text = "download SHM ...";
	  this.downloadShmMenuItem.Visible = false;
	  this.downloadShmMenuItem.Click += new System.EventHandler(this.downloadShmMenuItem_Click);
	  // 
	  // downloadJsonMenuItem
	  // 
	  this.downloadJsonMenuItem.Name = "downloadJsonMenuItem";
	  this.downloadJsonMenuItem.Size = new System.Drawing.Size(224, 22);
	  this.downloadJsonMenuItem.Text = "download .json ...";
	  this.downloadJsonMenuItem.Visible = false;
	  this.downloadJsonMenuItem.Click += new System.EventHandler(this.downloadJsonMenuItem_Click);
	  // 
	  // uploadJsonMenuItem
	  // 
	  this.uploadJsonMenuItem.Name = "uploadJsonMenuItem";
	  this.uploadJsonMenuItem.Size = new System.Drawing.Size(224, 22);
	  this.uploadJsonMenuItem.Text = "upload .json ...";
	  this.uploadJsonMenuItem.Visible = false;
	  this.uploadJsonMenuItem.Click += new System.EventHandler(this.uploadJsonMenuItem_Click);
	  // 
	  // updateMenuItem
	  // 
	  this.updateMenuItem.Name = "updateMenuItem";
	  this.updateMenuItem.Size = new System.Drawing.Size(224, 22);
	  this.updateMenuItem.Text = "software update (by MAC) ...";
	  this.updateMenuItem.Visible = false;
	  this.updateMenuItem.Click += new System.EventHandler(this.updateMenuItem_Click);
	  // 
	  // errorLabel
	  // 
	  this.errorLabel.AutoSize = true;
	  this.errorLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	  this.errorLabel.Location = new System.Drawing.Point(352, 4);
	  this.errorLabel.Name = "errorLabel";
	  this.errorLabel.Size = new System.Drawing.Size(19, 15);
	  this.errorLabel.TabIndex = 67;
	  this.errorLabel.Text = "---";
	  // 
	  // pingLabel
	  // 
	  this.pingLabel.BackColor = System.Drawing.Color.Black;
	  this.pingLabel.Font = new System.Drawing.Font("Meiryo UI", 8.25F, System.Drawing.FontStyle.Bold);
	  this.pingLabel.ForeColor = System.Drawing.Color.White;
	  this.pingLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	  this.pingLabel.Location = new System.Drawing.Point(278, 2);
	  this.pingLabel.Name = "pingLabel";
	  this.pingLabel.Size = new System.Drawing.Size(56, 18);
	  this.pingLabel.TabIndex = 68;
	  this.pingLabel.Text = "BCAST";
	  this.pingLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
	  this.pingLabel.DoubleClick += new System.EventHandler(this.pingLabel_DoubleClick);
	  // 
	  // notFoundLabel
	  // 
	  this.notFoundLabel.AutoSize = true;
	  this.notFoundLabel.BackColor = System.Drawing.Color.WhiteSmoke;
	  this.notFoundLabel.ForeColor = System.Drawing.Color.Gray;
	  this.notFoundLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	  this.notFoundLabel.Location = new System.Drawing.Point(98, 72);
	  this.notFoundLabel.Name = "notFoundLabel";
	  this.notFoundLabel.Size = new System.Drawing.Size(125, 15);
	  this.notFoundLabel.TabIndex = 73;
	  this.notFoundLabel.Text = "NO SENSOR FOUND";
	  // 
	  // saveXmlDialog
	  // 
	  this.saveXmlDialog.DefaultExt = "xml";
	  this.saveXmlDialog.Filter = "sensor list(*.xml)|*.xml";
	  // 
	  // localipLabel
	  // 
	  this.localipLabel.AutoSize = true;
	  this.localipLabel.BackColor = System.Drawing.Color.Transparent;
	  this.localipLabel.ForeColor = System.Drawing.Color.Gray;
	  this.localipLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	  this.localipLabel.Location = new System.Drawing.Point(312, 21);
	  this.localipLabel.Name = "localipLabel";
	  this.localipLabel.Size = new System.Drawing.Size(64, 15);
	  this.localipLabel.TabIndex = 76;
	  this.localipLabel.Text = "---.---.---.---";
	  this.toolTip1.SetToolTip(this.localipLabel, "local IP address");
	  // 
	  // hostnameLabel
	  // 
	  this.hostnameLabel.BackColor = System.Drawing.Color.Transparent;
	  this.hostnameLabel.ForeColor = System.Drawing.Color.Gray;
	  this.hostnameLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	  this.hostnameLabel.Location = new System.Drawing.Point(426, 21);
	  this.hostnameLabel.Name = "hostnameLabel";
	  this.hostnameLabel.Size = new System.Drawing.Size(113, 14);
	  this.hostnameLabel.TabIndex = 78;
	  this.hostnameLabel.Text = "localhost";
	  this.toolTip1.SetToolTip(this.hostnameLabel, "local host");
	  // 
	  // hidden_menu
	  // 
	  this.hidden_menu.AutoSize = true;
	  this.hidden_menu.Location = new System.Drawing.Point(396, 161);
	  this.hidden_menu.Name = "hidden_menu";
	  this.hidden_menu.Size = new System.Drawing.Size(70, 19);
	  this.hidden_menu.TabIndex = 79;
	  this.hidden_menu.Text = "&; hidden";
	  this.hidden_menu.UseVisualStyleBackColor = true;
	  this.hidden_menu.CheckedChanged += new System.EventHandler(this.hidden_menu_CheckedChanged);
	  // 
	  // openUpdDialog
	  // 
	  this.openUpdDialog.DefaultExt = "upd";
	  this.openUpdDialog.FileName = "*.upd";
	  this.openUpdDialog.Filter = "updater(*.upd)|*.upd";
	  this.openUpdDialog.Title = "Select Firmware Updater";
	  // 
	  // saveJsonDialog
	  // 
	  this.saveJsonDialog.DefaultExt = "json";
	  this.saveJsonDialog.FileName = "sttings.json";
	  this.saveJsonDialog.Filter = "sensor settings(*.json)|*.json";
	  this.saveJsonDialog.Title = "Save Sensor Settings";
	  // 
	  // openJsonDialog
	  // 
	  this.openJsonDialog.DefaultExt = "json";
	  this.openJsonDialog.FileName = "*.json";
	  this.openJsonDialog.Filter = "sensor settings(*.json)|*.json";
	  this.openJsonDialog.Title = "Open Sensor Settings";
	  // 
	  // saveShmDialog
	  // 
	  this.saveShmDialog.DefaultExt = "bin";
	  this.saveShmDialog.Filter = "SHM(*.bin)|*.bin";
	  this.saveShmDialog.Title = "Save SHM";
	  // 
	  // openXmlDialog
	  // 
	  this.openXmlDialog.DefaultExt = "xml";
	  this.openXmlDialog.FileName = "openFileDialog1";
	  this.openXmlDialog.Filter = "sensor list(*.xml)|*.xml";
	    // 
	    // SickLogo
	    // 
	    this.SickLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
	  this.SickLogo.Cursor = System.Windows.Forms.Cursors.Hand;
	  this.SickLogo.Image = global::JalvaRio.Properties.Resources.sick_logo;
	  this.SickLogo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	  this.SickLogo.Location = new System.Drawing.Point(622, 4);
	  this.SickLogo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
	  this.SickLogo.Name = "SickLogo";
	  this.SickLogo.Size = new System.Drawing.Size(122, 50);
	  this.SickLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
	  this.SickLogo.TabIndex = 74;
	  this.SickLogo.TabStop = false;
	  this.SickLogo.Visible = false;
	  this.SickLogo.Click += new System.EventHandler(this.SickLogo_Click);
	  // 
	  // MivotoLogo
	  // 
	    this.MivotoLogo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
	  this.MivotoLogo.Cursor = System.Windows.Forms.Cursors.Hand;
	  this.MivotoLogo.Image = global::JalvaRio.Properties.Resources.mivoto;
	  this.MivotoLogo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
	  this.MivotoLogo.Location = new System.Drawing.Point(624, 4);
	  this.MivotoLogo.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
	  this.MivotoLogo.Name = "MivotoLogo";
	  this.MivotoLogo.Size = new System.Drawing.Size(109, 40);
	  this.MivotoLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
	  this.MivotoLogo.TabIndex = 70;
	  this.MivotoLogo.TabStop = false;
	  this.MivotoLogo.Visible = false;
	  this.MivotoLogo.Click += new System.EventHandler(this.MivotoLogo_Click);
	  // 
	  // PingDirectedTimer
	  // 
	  this.PingDirectedTimer.Enabled = true;
	  this.PingDirectedTimer.Interval = 1000;
	  this.PingDirectedTimer.Tick += new System.EventHandler(this.PingDirectedTimer_Tick);
	  // 
	  // LblNoAdapter
	  // 
	  this.LblNoAdapter.AutoSize = true;
	  this.LblNoAdapter.Location = new System.Drawing.Point(560, 4);
	  this.LblNoAdapter.Name = "LblNoAdapter";
	  this.LblNoAdapter.Size = new System.Drawing.Size(45, 15);
	  this.LblNoAdapter.TabIndex = 80;
	  this.LblNoAdapter.Text = "Label1";
	  this.LblNoAdapter.Visible = false;
	  // 
	  // LblSetFirewall
	  // 
	  this.LblSetFirewall.AutoSize = true;
	  this.LblSetFirewall.Location = new System.Drawing.Point(564, 25);
	  this.LblSetFirewall.Name = "LblSetFirewall";
	  this.LblSetFirewall.Size = new System.Drawing.Size(41, 15);
	  this.LblSetFirewall.TabIndex = 81;
	  this.LblSetFirewall.Text = "label1";
	  this.LblSetFirewall.Visible = false;
	  // 
	  // Seeker3Form
	  // 
	  this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
	  this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	  this.BackColor = System.Drawing.Color.White;
	  this.ClientSize = new System.Drawing.Size(770, 300);
	    this.Controls.Add(this.LblSetFirewall);
	    this.Controls.Add(this.LblNoAdapter);
	    this.Controls.Add(this.MivotoLogo);
	  this.Controls.Add(this.SickLogo);
	  this.Controls.Add(this.notFoundLabel);
	  this.Controls.Add(this.sensorGrid);
	  this.Controls.Add(this.hostnameLabel);
	  this.Controls.Add(this.localipLabel);
	  this.Controls.Add(this.pingLabel);
	  this.Controls.Add(this.errorLabel);
	  this.Controls.Add(this.menuStrip1);
	  this.Controls.Add(this.hidden_menu);
	  this.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
	  this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
	  this.MainMenuStrip = this.menuStrip1;
	  this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
	  this.MinimumSize = new System.Drawing.Size(400, 121);
	  this.Name = "Seeker3Form";
	  this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
	  this.Text = "find sensors on local area network";
	  this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Seeker3Form_FormClosed);
	  this.Shown += new System.EventHandler(this.Seeker3Form_Shown);
	  ((System.ComponentModel.ISupportInitialize)(this.sensorGrid)).EndInit();
	  this.contextMenuStrip1.ResumeLayout(false);
	  ((System.ComponentModel.ISupportInitialize)(this.dataSet1BindingSource)).EndInit();
	  ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
	  this.menuStrip1.ResumeLayout(false);
	  this.menuStrip1.PerformLayout();
	  ((System.ComponentModel.ISupportInitialize)(this.SickLogo)).EndInit();
	  ((System.ComponentModel.ISupportInitialize)(this.MivotoLogo)).EndInit();
	  this.ResumeLayout(false);
	  this.PerformLayout();

	}

	#endregion

	private System.Windows.Forms.DataGridView sensorGrid;
	private System.Windows.Forms.Timer PingTimer;
	private System.Windows.Forms.Timer timer1msec;
	private System.Windows.Forms.MenuStrip menuStrip1;
	private System.Windows.Forms.Label errorLabel;
	private System.Windows.Forms.BindingSource dataSet1BindingSource;
	private DataSet1 dataSet1;
	private System.Windows.Forms.Label pingLabel;
	private System.Windows.Forms.Label notFoundLabel;
	private System.Windows.Forms.PictureBox SickLogo;
	private System.Windows.Forms.SaveFileDialog saveXmlDialog;
	private System.Windows.Forms.ToolTip toolTip1;
	private System.Windows.Forms.Label localipLabel;
	private System.Windows.Forms.Label hostnameLabel;
	private System.Windows.Forms.ToolStripMenuItem fileMenu;
	private System.Windows.Forms.ToolStripMenuItem sensorMenu;
	private System.Windows.Forms.ToolStripMenuItem openMenuItem;
	private System.Windows.Forms.ToolStripMenuItem saveMenuItem;
	private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
	private System.Windows.Forms.ToolStripMenuItem exitMenuItem;
	private System.Windows.Forms.ToolStripMenuItem webMenuItem;
	private System.Windows.Forms.ToolStripMenuItem ipMenuItem;
	private System.Windows.Forms.ToolStripMenuItem blinkMenuItem;
	private System.Windows.Forms.DataGridViewTextBoxColumn ipColumn;
	private System.Windows.Forms.ToolStripMenuItem networkMenu;
  private System.Windows.Forms.CheckBox hidden_menu;
  private System.Windows.Forms.ToolStripMenuItem updateMenuItem;
  private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
  private System.Windows.Forms.ToolStripMenuItem downloadJsonMenuItem;
  private System.Windows.Forms.ToolStripMenuItem downloadShmMenuItem;
  private System.Windows.Forms.ToolStripMenuItem uploadJsonMenuItem;
  private System.Windows.Forms.ToolStripMenuItem settingsMenu;
  private System.Windows.Forms.ToolStripMenuItem autoSaveItem;
  private System.Windows.Forms.OpenFileDialog openUpdDialog;
  private System.Windows.Forms.SaveFileDialog saveJsonDialog;
  private System.Windows.Forms.OpenFileDialog openJsonDialog;
  private System.Windows.Forms.SaveFileDialog saveShmDialog;
  private System.Windows.Forms.ToolStripMenuItem UpdateWebItem;
  private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
  private System.Windows.Forms.ToolStripMenuItem webMenuItem2;
  private System.Windows.Forms.ToolStripMenuItem UpdateWebItem2;
  private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
  private System.Windows.Forms.ToolStripMenuItem ipMenuItem2;
  private System.Windows.Forms.ToolStripMenuItem blinkMenuItem2;
  private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem7;
  private System.Windows.Forms.ToolStripMenuItem downloadJsonMenuItem2;
  private System.Windows.Forms.ToolStripMenuItem uploadJsonMenuItem2;
  private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem10;
  private System.Windows.Forms.OpenFileDialog openXmlDialog;
  private System.Windows.Forms.ToolStripMenuItem NetInfoItem;
  private System.Windows.Forms.ToolStripMenuItem ArithItem;
  private System.Windows.Forms.PictureBox MivotoLogo;
  private System.Windows.Forms.DataGridViewTextBoxColumn productColumn;
  private System.Windows.Forms.DataGridViewTextBoxColumn versionColumn;
  private System.Windows.Forms.DataGridViewTextBoxColumn macColumn;
  private System.Windows.Forms.DataGridViewButtonColumn configColumn;
  private System.Windows.Forms.DataGridViewTextBoxColumn ipColumn2;
  private System.Windows.Forms.DataGridViewButtonColumn webColumn;
  private System.Windows.Forms.DataGridViewTextBoxColumn viaColumn;
  private System.Windows.Forms.DataGridViewTextBoxColumn descriptionColumn;
  private System.Windows.Forms.DataGridViewTextBoxColumn displayColumn;
  private System.Windows.Forms.ToolStripMenuItem pingIntervalItem;
  private System.Windows.Forms.ToolStripMenuItem shiftJisItem;
  private System.Windows.Forms.Timer PingDirectedTimer;
  private System.Windows.Forms.ToolStripMenuItem NetAdapterItem;
    private System.Windows.Forms.Label LblNoAdapter;
    private System.Windows.Forms.Label LblSetFirewall;
  }
}
