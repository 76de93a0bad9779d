namespace LoadHalo2MapC
{
    partial class Form1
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

        private void InitializeComponent()
        {
            this.Button1 = new System.Windows.Forms.Button();
            this.TreeView1 = new System.Windows.Forms.TreeView();
            this.ListBox1 = new System.Windows.Forms.ListBox();
            this.ComboBox1 = new System.Windows.Forms.ComboBox();
            this.ListView1 = new System.Windows.Forms.ListView();
            this.Label1 = new System.Windows.Forms.Label();
            this.TextBox1 = new System.Windows.Forms.TextBox();
            this.Button2 = new System.Windows.Forms.Button();
            this.Label2 = new System.Windows.Forms.Label();
            this.ProgressBar1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            //
            // Button1
            //
            this.Button1.Location = new System.Drawing.Point(12, 12);
            this.Button1.Name = "Button1";
            this.Button1.Size = new System.Drawing.Size(100, 23);
            this.Button1.Text = "Open Map";
            this.Button1.Click += new System.EventHandler(this.Button1_Click);
            //
            // TreeView1
            //
            this.TreeView1.Location = new System.Drawing.Point(12, 41);
            this.TreeView1.Name = "TreeView1";
            this.TreeView1.Size = new System.Drawing.Size(200, 380);
            this.TreeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.TreeView1_AfterSelect);
            //
            // ListBox1
            //
            this.ListBox1.Location = new System.Drawing.Point(218, 41);
            this.ListBox1.Name = "ListBox1";
            this.ListBox1.Size = new System.Drawing.Size(250, 380);
            this.ListBox1.SelectedIndexChanged += new System.EventHandler(this.ListBox1_SelectedIndexChanged);
            //
            // ComboBox1
            //
            this.ComboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBox1.Items.AddRange(new object[] { "Dependancy", "LoneID", "Reflexive" });
            this.ComboBox1.Location = new System.Drawing.Point(474, 12);
            this.ComboBox1.Name = "ComboBox1";
            this.ComboBox1.Size = new System.Drawing.Size(150, 21);
            this.ComboBox1.SelectedIndex = 0;
            this.ComboBox1.SelectedIndexChanged += new System.EventHandler(this.ComboBox1_SelectedIndexChanged);
            //
            // ListView1
            //
            this.ListView1.Location = new System.Drawing.Point(474, 41);
            this.ListView1.MultiSelect = false;
            this.ListView1.Name = "ListView1";
            this.ListView1.Size = new System.Drawing.Size(300, 330);
            this.ListView1.View = System.Windows.Forms.View.List;
            this.ListView1.SelectedIndexChanged += new System.EventHandler(this.ListView1_SelectedIndexChanged);
            //
            // Label1
            //
            this.Label1.Location = new System.Drawing.Point(474, 377);
            this.Label1.Name = "Label1";
            this.Label1.Size = new System.Drawing.Size(300, 20);
            //
            // TextBox1
            //
            this.TextBox1.Location = new System.Drawing.Point(118, 12);
            this.TextBox1.Name = "TextBox1";
            this.TextBox1.Size = new System.Drawing.Size(94, 20);
            //
            // Button2
            //
            this.Button2.Location = new System.Drawing.Point(218, 12);
            this.Button2.Name = "Button2";
            this.Button2.Size = new System.Drawing.Size(100, 23);
            this.Button2.Text = "Find String ID";
            this.Button2.Click += new System.EventHandler(this.Button2_Click);
            //
            // Label2
            //
            this.Label2.Location = new System.Drawing.Point(324, 15);
            this.Label2.Name = "Label2";
            this.Label2.Size = new System.Drawing.Size(144, 20);
            //
            // ProgressBar1
            //
            this.ProgressBar1.Location = new System.Drawing.Point(12, 427);
            this.ProgressBar1.Name = "ProgressBar1";
            this.ProgressBar1.Size = new System.Drawing.Size(762, 20);
            //
            // Form1
            //
            this.ClientSize = new System.Drawing.Size(786, 459);
            this.Controls.Add(this.Button1);
            this.Controls.Add(this.TreeView1);
            this.Controls.Add(this.ListBox1);
            this.Controls.Add(this.ComboBox1);
            this.Controls.Add(this.ListView1);
            this.Controls.Add(this.Label1);
            this.Controls.Add(this.TextBox1);
            this.Controls.Add(this.Button2);
            this.Controls.Add(this.Label2);
            this.Controls.Add(this.ProgressBar1);
            this.Name = "Form1";
            this.Text = "LoadHalo2MapC";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        internal System.Windows.Forms.Button Button1;
        internal System.Windows.Forms.TreeView TreeView1;
        internal System.Windows.Forms.ListBox ListBox1;
        internal System.Windows.Forms.ComboBox ComboBox1;
        internal System.Windows.Forms.ListView ListView1;
        internal System.Windows.Forms.Label Label1;
        internal System.Windows.Forms.TextBox TextBox1;
        internal System.Windows.Forms.Button Button2;
        internal System.Windows.Forms.Label Label2;
        internal System.Windows.Forms.ProgressBar ProgressBar1;
    }
}
