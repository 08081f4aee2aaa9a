namespace NortaRel {
    partial class Form_FirmwaredownloadTTx {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_FirmwaredownloadTTx));
            this.button_Download = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.label_Firmwaredatei = new System.Windows.Forms.Label();
            this.textBox_Firmwaredatei = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBox_COMPort = new System.Windows.Forms.ComboBox();
            this.button_openFile = new System.Windows.Forms.Button();
            this.openFileDialog_Firmwaredatei = new System.Windows.Forms.OpenFileDialog();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.richTextBox_Debug = new System.Windows.Forms.RichTextBox();
            this.label_Version = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // button_Download
            // 
            resources.ApplyResources(this.button_Download, "button_Download");
            this.button_Download.Name = "button_Download";
            this.button_Download.UseVisualStyleBackColor = true;
            this.button_Download.Click += new System.EventHandler(this.button_Download_Click);
            // 
            // button_Cancel
            // 
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // label_Firmwaredatei
            // 
            resources.ApplyResources(this.label_Firmwaredatei, "label_Firmwaredatei");
            this.label_Firmwaredatei.Name = "label_Firmwaredatei";
            // 
            // textBox_Firmwaredatei
            // 
            resources.ApplyResources(this.textBox_Firmwaredatei, "textBox_Firmwaredatei");
            this.textBox_Firmwaredatei.Name = "textBox_Firmwaredatei";
            this.textBox_Firmwaredatei.TextChanged += new System.EventHandler(this.textBox_Firmwaredatei_TextChanged);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // comboBox_COMPort
            // 
            this.comboBox_COMPort.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_COMPort, "comboBox_COMPort");
            this.comboBox_COMPort.Name = "comboBox_COMPort";
            this.comboBox_COMPort.SelectedIndexChanged += new System.EventHandler(this.comboBox_COMPort_SelectedIndexChanged);
            // 
            // button_openFile
            // 
            resources.ApplyResources(this.button_openFile, "button_openFile");
            this.button_openFile.Name = "button_openFile";
            this.button_openFile.UseVisualStyleBackColor = true;
            this.button_openFile.Click += new System.EventHandler(this.button_openFile_Click);
            // 
            // openFileDialog_Firmwaredatei
            // 
            this.openFileDialog_Firmwaredatei.DefaultExt = "ttr";
            resources.ApplyResources(this.openFileDialog_Firmwaredatei, "openFileDialog_Firmwaredatei");
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            this.progressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // richTextBox_Debug
            // 
            resources.ApplyResources(this.richTextBox_Debug, "richTextBox_Debug");
            this.richTextBox_Debug.Name = "richTextBox_Debug";
            this.richTextBox_Debug.ReadOnly = true;
            // 
            // label_Version
            // 
            resources.ApplyResources(this.label_Version, "label_Version");
            this.label_Version.Name = "label_Version";
            // 
            // Form_FirmwaredownloadTTx
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.button_Cancel;
            this.Controls.Add(this.label_Version);
            this.Controls.Add(this.richTextBox_Debug);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.button_openFile);
            this.Controls.Add(this.comboBox_COMPort);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox_Firmwaredatei);
            this.Controls.Add(this.label_Firmwaredatei);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Download);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "Form_FirmwaredownloadTTx";
            this.ShowInTaskbar = false;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button button_Download;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Label label_Firmwaredatei;
        private System.Windows.Forms.TextBox textBox_Firmwaredatei;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBox_COMPort;
        private System.Windows.Forms.Button button_openFile;
        private System.Windows.Forms.OpenFileDialog openFileDialog_Firmwaredatei;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.RichTextBox richTextBox_Debug;
        private System.Windows.Forms.Label label_Version;
    }
}
