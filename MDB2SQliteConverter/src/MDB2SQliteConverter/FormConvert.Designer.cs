namespace MDB2SQliteConverter {
    partial class FormConvert {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.Windows.Forms.Button buttonConvert;
        private System.Windows.Forms.Label labelMDBName;
        private System.Windows.Forms.TextBox textBoxMDBName;
        private System.Windows.Forms.TextBox textBoxDB3Name;
        private System.Windows.Forms.Label labelDB3Name;
        private System.Windows.Forms.Button buttonMDBSelect;
        private System.Windows.Forms.Button buttonDB3Select;
        private System.Windows.Forms.Button buttonExit;
        private System.Windows.Forms.OpenFileDialog openFileDialogMDB;
        private System.Windows.Forms.SaveFileDialog saveFileDialogDB3;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormConvert));
            this.buttonConvert = new System.Windows.Forms.Button();
            this.labelMDBName = new System.Windows.Forms.Label();
            this.textBoxMDBName = new System.Windows.Forms.TextBox();
            this.textBoxDB3Name = new System.Windows.Forms.TextBox();
            this.labelDB3Name = new System.Windows.Forms.Label();
            this.buttonExit = new System.Windows.Forms.Button();
            this.openFileDialogMDB = new System.Windows.Forms.OpenFileDialog();
            this.saveFileDialogDB3 = new System.Windows.Forms.SaveFileDialog();
            this.buttonDB3Select = new System.Windows.Forms.Button();
            this.buttonMDBSelect = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // buttonConvert
            // 
            resources.ApplyResources(this.buttonConvert, "buttonConvert");
            this.buttonConvert.Name = "buttonConvert";
            this.buttonConvert.UseVisualStyleBackColor = true;
            this.buttonConvert.Click += new System.EventHandler(this.buttonConvert_Click);
            // 
            // labelMDBName
            // 
            resources.ApplyResources(this.labelMDBName, "labelMDBName");
            this.labelMDBName.Name = "labelMDBName";
            // 
            // textBoxMDBName
            // 
            resources.ApplyResources(this.textBoxMDBName, "textBoxMDBName");
            this.textBoxMDBName.Name = "textBoxMDBName";
            // 
            // textBoxDB3Name
            // 
            resources.ApplyResources(this.textBoxDB3Name, "textBoxDB3Name");
            this.textBoxDB3Name.Name = "textBoxDB3Name";
            // 
            // labelDB3Name
            // 
            resources.ApplyResources(this.labelDB3Name, "labelDB3Name");
            this.labelDB3Name.Name = "labelDB3Name";
            // 
            // buttonExit
            // 
            resources.ApplyResources(this.buttonExit, "buttonExit");
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new System.EventHandler(this.buttonExit_Click);
            // 
            // openFileDialogMDB
            // 
            this.openFileDialogMDB.FileName = "openFileDialog1";
            // 
            // buttonDB3Select
            // 
            resources.ApplyResources(this.buttonDB3Select, "buttonDB3Select");
            this.buttonDB3Select.Name = "buttonDB3Select";
            this.buttonDB3Select.UseVisualStyleBackColor = true;
            this.buttonDB3Select.Click += new System.EventHandler(this.buttonDB3Select_Click);
            // 
            // buttonMDBSelect
            // 
            resources.ApplyResources(this.buttonMDBSelect, "buttonMDBSelect");
            this.buttonMDBSelect.Name = "buttonMDBSelect";
            this.buttonMDBSelect.UseVisualStyleBackColor = true;
            this.buttonMDBSelect.Click += new System.EventHandler(this.buttonMDBSelect_Click);
            // 
            // FormConvert
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonExit);
            this.Controls.Add(this.buttonDB3Select);
            this.Controls.Add(this.buttonMDBSelect);
            this.Controls.Add(this.textBoxDB3Name);
            this.Controls.Add(this.labelDB3Name);
            this.Controls.Add(this.textBoxMDBName);
            this.Controls.Add(this.labelMDBName);
            this.Controls.Add(this.buttonConvert);
            this.Name = "FormConvert";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
