namespace NortaRel
{
  partial class Form_Main
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_Main));
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
      this.menuStrip_Main = new System.Windows.Forms.MenuStrip();
      this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.loadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.documentToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.transmitConfigurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.modusToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripTextBox_Inbetriebnahmeintervall = new System.Windows.Forms.ToolStripTextBox();
      this.toolStripComboBox_Inbetriebnahmeintervall = new System.Windows.Forms.ToolStripComboBox();
      this.toolStripTextBox_Monitoring_interval = new System.Windows.Forms.ToolStripTextBox();
      this.toolStripComboBox_Monitoring_interval = new System.Windows.Forms.ToolStripComboBox();
      this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.updateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.firmwareConfiguratorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
      this.contextMenuStrip_Configurator = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.operationModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.runToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.stopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripComboBox_RepNum = new System.Windows.Forms.ToolStripComboBox();
      this.ToolStripMenuItem_ClearColumn = new System.Windows.Forms.ToolStripMenuItem();
      this.timer_Check = new System.Windows.Forms.Timer(this.components);
      this.timer_ReadReceiver = new System.Windows.Forms.Timer(this.components);
      this.dataGridView_Main = new System.Windows.Forms.DataGridView();
      this.Column_Module = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Column_Configurator = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Column_Repeater1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Column_Repeater2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Column_Repeater3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Column_Repeater4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Column_Repeater5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Column_Repeater6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Column_Repeater7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Column_Receiver = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.toolStripStatusLabel_TTP = new System.Windows.Forms.ToolStripStatusLabel();
      this.toolStripStatusLabel_LastAct = new System.Windows.Forms.ToolStripStatusLabel();
      this.statusStrip_Main = new System.Windows.Forms.StatusStrip();
      this.toolStripStatusLabel_LoadedFile = new System.Windows.Forms.ToolStripStatusLabel();
      this.menuStrip_Main.SuspendLayout();
      this.contextMenuStrip_Configurator.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Main)).BeginInit();
      this.statusStrip_Main.SuspendLayout();
      this.SuspendLayout();
      // 
      // menuStrip_Main
      // 
      this.menuStrip_Main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.modusToolStripMenuItem,
            this.clearToolStripMenuItem,
            this.updateToolStripMenuItem});
      resources.ApplyResources(this.menuStrip_Main, "menuStrip_Main");
      this.menuStrip_Main.Name = "menuStrip_Main";
      // 
      // fileToolStripMenuItem
      // 
      this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.loadToolStripMenuItem,
            this.documentToolStripMenuItem,
            this.transmitConfigurationToolStripMenuItem});
      this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
      resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
      // 
      // loadToolStripMenuItem
      // 
      this.loadToolStripMenuItem.Name = "loadToolStripMenuItem";
      resources.ApplyResources(this.loadToolStripMenuItem, "loadToolStripMenuItem");
      this.loadToolStripMenuItem.Click += new System.EventHandler(this.loadToolStripMenuItem_Click);
      // 
      // documentToolStripMenuItem
      // 
      this.documentToolStripMenuItem.Name = "documentToolStripMenuItem";
      resources.ApplyResources(this.documentToolStripMenuItem, "documentToolStripMenuItem");
      this.documentToolStripMenuItem.Click += new System.EventHandler(this.documentToolStripMenuItem_Click);
      // 
      // transmitConfigurationToolStripMenuItem
      // 
      resources.ApplyResources(this.transmitConfigurationToolStripMenuItem, "transmitConfigurationToolStripMenuItem");
      this.transmitConfigurationToolStripMenuItem.Name = "transmitConfigurationToolStripMenuItem";
      this.transmitConfigurationToolStripMenuItem.Click += new System.EventHandler(this.transmitConfigurationToolStripMenuItem_Click);
      // 
      // modusToolStripMenuItem
      // 
      this.modusToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripTextBox_Inbetriebnahmeintervall,
            this.toolStripComboBox_Inbetriebnahmeintervall,
            this.toolStripTextBox_Monitoring_interval,
            this.toolStripComboBox_Monitoring_interval});
      this.modusToolStripMenuItem.Name = "modusToolStripMenuItem";
      resources.ApplyResources(this.modusToolStripMenuItem, "modusToolStripMenuItem");
      // 
      // toolStripTextBox_Inbetriebnahmeintervall
      // 
      resources.ApplyResources(this.toolStripTextBox_Inbetriebnahmeintervall, "toolStripTextBox_Inbetriebnahmeintervall");
      this.toolStripTextBox_Inbetriebnahmeintervall.BackColor = System.Drawing.SystemColors.Window;
      this.toolStripTextBox_Inbetriebnahmeintervall.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.toolStripTextBox_Inbetriebnahmeintervall.ForeColor = System.Drawing.SystemColors.WindowText;
      this.toolStripTextBox_Inbetriebnahmeintervall.Margin = new System.Windows.Forms.Padding(1, 1, 1, 0);
      this.toolStripTextBox_Inbetriebnahmeintervall.Name = "toolStripTextBox_Inbetriebnahmeintervall";
      this.toolStripTextBox_Inbetriebnahmeintervall.ReadOnly = true;
      // 
      // toolStripComboBox_Inbetriebnahmeintervall
      // 
      this.toolStripComboBox_Inbetriebnahmeintervall.AutoCompleteCustomSource.AddRange(new string[] {
            resources.GetString("toolStripComboBox_Inbetriebnahmeintervall.AutoCompleteCustomSource"),
            resources.GetString("toolStripComboBox_Inbetriebnahmeintervall.AutoCompleteCustomSource1")});
      resources.ApplyResources(this.toolStripComboBox_Inbetriebnahmeintervall, "toolStripComboBox_Inbetriebnahmeintervall");
      this.toolStripComboBox_Inbetriebnahmeintervall.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.toolStripComboBox_Inbetriebnahmeintervall.Items.AddRange(new object[] {
            resources.GetString("toolStripComboBox_Inbetriebnahmeintervall.Items"),
            resources.GetString("toolStripComboBox_Inbetriebnahmeintervall.Items1"),
            resources.GetString("toolStripComboBox_Inbetriebnahmeintervall.Items2"),
            resources.GetString("toolStripComboBox_Inbetriebnahmeintervall.Items3"),
            resources.GetString("toolStripComboBox_Inbetriebnahmeintervall.Items4"),
            resources.GetString("toolStripComboBox_Inbetriebnahmeintervall.Items5"),
            resources.GetString("toolStripComboBox_Inbetriebnahmeintervall.Items6")});
      this.toolStripComboBox_Inbetriebnahmeintervall.Name = "toolStripComboBox_Inbetriebnahmeintervall";
      this.toolStripComboBox_Inbetriebnahmeintervall.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBox_Inbetriebnahmeintervall_SelectedIndexChanged);
      // 
      // toolStripTextBox_Monitoring_interval
      // 
      resources.ApplyResources(this.toolStripTextBox_Monitoring_interval, "toolStripTextBox_Monitoring_interval");
      this.toolStripTextBox_Monitoring_interval.BackColor = System.Drawing.SystemColors.Window;
      this.toolStripTextBox_Monitoring_interval.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.toolStripTextBox_Monitoring_interval.ForeColor = System.Drawing.SystemColors.WindowText;
      this.toolStripTextBox_Monitoring_interval.Margin = new System.Windows.Forms.Padding(1, 1, 1, 0);
      this.toolStripTextBox_Monitoring_interval.Name = "toolStripTextBox_Monitoring_interval";
      this.toolStripTextBox_Monitoring_interval.ReadOnly = true;
      // 
      // toolStripComboBox_Monitoring_interval
      // 
      this.toolStripComboBox_Monitoring_interval.AutoCompleteCustomSource.AddRange(new string[] {
            resources.GetString("toolStripComboBox_Monitoring_interval.AutoCompleteCustomSource"),
            resources.GetString("toolStripComboBox_Monitoring_interval.AutoCompleteCustomSource1")});
      resources.ApplyResources(this.toolStripComboBox_Monitoring_interval, "toolStripComboBox_Monitoring_interval");
      this.toolStripComboBox_Monitoring_interval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.toolStripComboBox_Monitoring_interval.Items.AddRange(new object[] {
            resources.GetString("toolStripComboBox_Monitoring_interval.Items"),
            resources.GetString("toolStripComboBox_Monitoring_interval.Items1"),
            resources.GetString("toolStripComboBox_Monitoring_interval.Items2")});
      this.toolStripComboBox_Monitoring_interval.Name = "toolStripComboBox_Monitoring_interval";
      this.toolStripComboBox_Monitoring_interval.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBox_Monitoring_interval_SelectedIndexChanged);
      // 
      // clearToolStripMenuItem
      // 
      this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
      resources.ApplyResources(this.clearToolStripMenuItem, "clearToolStripMenuItem");
      this.clearToolStripMenuItem.Click += new System.EventHandler(this.clearToolStripMenuItem_Click);
      // 
      // updateToolStripMenuItem
      // 
      this.updateToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.firmwareConfiguratorToolStripMenuItem});
      this.updateToolStripMenuItem.Name = "updateToolStripMenuItem";
      resources.ApplyResources(this.updateToolStripMenuItem, "updateToolStripMenuItem");
      // 
      // firmwareConfiguratorToolStripMenuItem
      // 
      this.firmwareConfiguratorToolStripMenuItem.Name = "firmwareConfiguratorToolStripMenuItem";
      resources.ApplyResources(this.firmwareConfiguratorToolStripMenuItem, "firmwareConfiguratorToolStripMenuItem");
      this.firmwareConfiguratorToolStripMenuItem.Click += new System.EventHandler(this.firmwareConfiguratorToolStripMenuItem_Click);
      // 
      // openFileDialog1
      // 
      this.openFileDialog1.FileName = "openFileDialog1";
      // 
      // contextMenuStrip_Configurator
      // 
      this.contextMenuStrip_Configurator.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.operationModeToolStripMenuItem,
            this.toolStripComboBox_RepNum,
            this.ToolStripMenuItem_ClearColumn});
      this.contextMenuStrip_Configurator.Name = "contextMenuStrip_Configurator";
      resources.ApplyResources(this.contextMenuStrip_Configurator, "contextMenuStrip_Configurator");
      // 
      // operationModeToolStripMenuItem
      // 
      this.operationModeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.runToolStripMenuItem,
            this.stopToolStripMenuItem});
      this.operationModeToolStripMenuItem.Name = "operationModeToolStripMenuItem";
      resources.ApplyResources(this.operationModeToolStripMenuItem, "operationModeToolStripMenuItem");
      // 
      // runToolStripMenuItem
      // 
      this.runToolStripMenuItem.Name = "runToolStripMenuItem";
      resources.ApplyResources(this.runToolStripMenuItem, "runToolStripMenuItem");
      this.runToolStripMenuItem.Click += new System.EventHandler(this.runToolStripMenuItem_Click);
      // 
      // stopToolStripMenuItem
      // 
      this.stopToolStripMenuItem.Name = "stopToolStripMenuItem";
      resources.ApplyResources(this.stopToolStripMenuItem, "stopToolStripMenuItem");
      this.stopToolStripMenuItem.Click += new System.EventHandler(this.stopToolStripMenuItem_Click);
      // 
      // toolStripComboBox_RepNum
      // 
      this.toolStripComboBox_RepNum.Name = "toolStripComboBox_RepNum";
      resources.ApplyResources(this.toolStripComboBox_RepNum, "toolStripComboBox_RepNum");
      this.toolStripComboBox_RepNum.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBox_RepNum_SelectedIndexChanged);
      // 
      // ToolStripMenuItem_ClearColumn
      // 
      this.ToolStripMenuItem_ClearColumn.Name = "ToolStripMenuItem_ClearColumn";
      resources.ApplyResources(this.ToolStripMenuItem_ClearColumn, "ToolStripMenuItem_ClearColumn");
      this.ToolStripMenuItem_ClearColumn.Click += new System.EventHandler(this.ToolStripMenuItem_ClearColumn_Click);
      // 
      // timer_Check
      // 
      this.timer_Check.Interval = 10000;
      this.timer_Check.Tick += new System.EventHandler(this.timer_Check_Tick);
      // 
      // timer_ReadReceiver
      // 
      this.timer_ReadReceiver.Interval = 30000;
      this.timer_ReadReceiver.Tick += new System.EventHandler(this.timer_ReadReceiver_Tick);
      // 
      // dataGridView_Main
      // 
      this.dataGridView_Main.AllowUserToAddRows = false;
      this.dataGridView_Main.AllowUserToDeleteRows = false;
      this.dataGridView_Main.AllowUserToResizeRows = false;
      resources.ApplyResources(this.dataGridView_Main, "dataGridView_Main");
      dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
      dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
      dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
      dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
      dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this.dataGridView_Main.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
      this.dataGridView_Main.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      this.dataGridView_Main.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column_Module,
            this.Column_Configurator,
            this.Column_Repeater1,
            this.Column_Repeater2,
            this.Column_Repeater3,
            this.Column_Repeater4,
            this.Column_Repeater5,
            this.Column_Repeater6,
            this.Column_Repeater7,
            this.Column_Receiver});
      this.dataGridView_Main.Name = "dataGridView_Main";
      this.dataGridView_Main.ReadOnly = true;
      this.dataGridView_Main.RowHeadersVisible = false;
      this.dataGridView_Main.ShowEditingIcon = false;
      this.dataGridView_Main.MouseClick += new System.Windows.Forms.MouseEventHandler(this.dataGridView_Main_MouseClick);
      // 
      // Column_Module
      // 
      this.Column_Module.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.Column_Module.FillWeight = 500F;
      resources.ApplyResources(this.Column_Module, "Column_Module");
      this.Column_Module.Name = "Column_Module";
      this.Column_Module.ReadOnly = true;
      this.Column_Module.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // Column_Configurator
      // 
      this.Column_Configurator.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(this.Column_Configurator, "Column_Configurator");
      this.Column_Configurator.Name = "Column_Configurator";
      this.Column_Configurator.ReadOnly = true;
      this.Column_Configurator.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // Column_Repeater1
      // 
      this.Column_Repeater1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(this.Column_Repeater1, "Column_Repeater1");
      this.Column_Repeater1.Name = "Column_Repeater1";
      this.Column_Repeater1.ReadOnly = true;
      this.Column_Repeater1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // Column_Repeater2
      // 
      this.Column_Repeater2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(this.Column_Repeater2, "Column_Repeater2");
      this.Column_Repeater2.Name = "Column_Repeater2";
      this.Column_Repeater2.ReadOnly = true;
      this.Column_Repeater2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // Column_Repeater3
      // 
      this.Column_Repeater3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(this.Column_Repeater3, "Column_Repeater3");
      this.Column_Repeater3.Name = "Column_Repeater3";
      this.Column_Repeater3.ReadOnly = true;
      this.Column_Repeater3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // Column_Repeater4
      // 
      this.Column_Repeater4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(this.Column_Repeater4, "Column_Repeater4");
      this.Column_Repeater4.Name = "Column_Repeater4";
      this.Column_Repeater4.ReadOnly = true;
      this.Column_Repeater4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // Column_Repeater5
      // 
      this.Column_Repeater5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(this.Column_Repeater5, "Column_Repeater5");
      this.Column_Repeater5.Name = "Column_Repeater5";
      this.Column_Repeater5.ReadOnly = true;
      this.Column_Repeater5.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // Column_Repeater6
      // 
      this.Column_Repeater6.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(this.Column_Repeater6, "Column_Repeater6");
      this.Column_Repeater6.Name = "Column_Repeater6";
      this.Column_Repeater6.ReadOnly = true;
      this.Column_Repeater6.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // Column_Repeater7
      // 
      this.Column_Repeater7.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(this.Column_Repeater7, "Column_Repeater7");
      this.Column_Repeater7.Name = "Column_Repeater7";
      this.Column_Repeater7.ReadOnly = true;
      this.Column_Repeater7.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // Column_Receiver
      // 
      this.Column_Receiver.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      resources.ApplyResources(this.Column_Receiver, "Column_Receiver");
      this.Column_Receiver.Name = "Column_Receiver";
      this.Column_Receiver.ReadOnly = true;
      this.Column_Receiver.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // toolStripStatusLabel_TTP
      // 
      resources.ApplyResources(this.toolStripStatusLabel_TTP, "toolStripStatusLabel_TTP");
      this.toolStripStatusLabel_TTP.Name = "toolStripStatusLabel_TTP";
      // 
      // toolStripStatusLabel_LastAct
      // 
      resources.ApplyResources(this.toolStripStatusLabel_LastAct, "toolStripStatusLabel_LastAct");
      this.toolStripStatusLabel_LastAct.Name = "toolStripStatusLabel_LastAct";
      // 
      // statusStrip_Main
      // 
      this.statusStrip_Main.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel_LoadedFile,
            this.toolStripStatusLabel_TTP,
            this.toolStripStatusLabel_LastAct});
      resources.ApplyResources(this.statusStrip_Main, "statusStrip_Main");
      this.statusStrip_Main.Name = "statusStrip_Main";
      // 
      // toolStripStatusLabel_LoadedFile
      // 
      this.toolStripStatusLabel_LoadedFile.Name = "toolStripStatusLabel_LoadedFile";
      resources.ApplyResources(this.toolStripStatusLabel_LoadedFile, "toolStripStatusLabel_LoadedFile");
      // 
      // Form_Main
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.dataGridView_Main);
      this.Controls.Add(this.statusStrip_Main);
      this.Controls.Add(this.menuStrip_Main);
      this.MainMenuStrip = this.menuStrip_Main;
      this.Name = "Form_Main";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_Main_FormClosing);
      this.Load += new System.EventHandler(this.Form_Main_Load);
      this.menuStrip_Main.ResumeLayout(false);
      this.menuStrip_Main.PerformLayout();
      this.contextMenuStrip_Configurator.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Main)).EndInit();
      this.statusStrip_Main.ResumeLayout(false);
      this.statusStrip_Main.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.MenuStrip menuStrip_Main;
    private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem loadToolStripMenuItem;
    private System.Windows.Forms.OpenFileDialog openFileDialog1;
    private System.Windows.Forms.ToolStripMenuItem modusToolStripMenuItem;
    private System.Windows.Forms.ToolStripTextBox toolStripTextBox_Inbetriebnahmeintervall;
    private System.Windows.Forms.ToolStripComboBox toolStripComboBox_Inbetriebnahmeintervall;
    private System.Windows.Forms.ContextMenuStrip contextMenuStrip_Configurator;
    private System.Windows.Forms.ToolStripMenuItem operationModeToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem runToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem stopToolStripMenuItem;
    private System.Windows.Forms.Timer timer_Check;
    private System.Windows.Forms.Timer timer_ReadReceiver;
    private System.Windows.Forms.DataGridView dataGridView_Main;
    private System.Windows.Forms.ToolStripComboBox toolStripComboBox_RepNum;
    private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_TTP;
    private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_LastAct;
    private System.Windows.Forms.StatusStrip statusStrip_Main;
    private System.Windows.Forms.ToolStripTextBox toolStripTextBox_Monitoring_interval;
    private System.Windows.Forms.ToolStripComboBox toolStripComboBox_Monitoring_interval;
    private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_LoadedFile;
    private System.Windows.Forms.ToolStripMenuItem ToolStripMenuItem_ClearColumn;
    private System.Windows.Forms.ToolStripMenuItem clearToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem documentToolStripMenuItem;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column_Module;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column_Configurator;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column_Repeater1;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column_Repeater2;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column_Repeater3;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column_Repeater4;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column_Repeater5;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column_Repeater6;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column_Repeater7;
    private System.Windows.Forms.DataGridViewTextBoxColumn Column_Receiver;
    private System.Windows.Forms.ToolStripMenuItem updateToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem firmwareConfiguratorToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem transmitConfigurationToolStripMenuItem;
  }
}
