/*
 * Small dialog offering a fixed list of resolution strings such as "240x320"; the choice is read
 * through Res after the button sets DialogResult to OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DaldeLix
{
    public class TestResolution : Form
    {
        private IContainer components;
        private ComboBox comboBox1;
        private Button button1;
        private string res;

        public TestResolution()
        {
            InitializeComponent();
            // Res holds the first entry even if the dialog is closed without pressing the button.
            comboBox1.SelectedIndex = 0;
            res = (string)comboBox1.SelectedItem;
        }

        public string Res
        {
            get
            {
                return res;
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            res = (string)comboBox1.SelectedItem;
            // Setting DialogResult closes a modal dialog; AcceptButton makes Enter do the same.
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // comboBox1
            // 
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Items.AddRange(new object[] {
            "240x320",
            "320x240",
            "240x240",
            "480x480",
            "480x640",
            "640x480",
            "176x220"});
            this.comboBox1.Location = new System.Drawing.Point(1, 5);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(144, 21);
            this.comboBox1.TabIndex = 0;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(151, 5);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 21);
            this.button1.TabIndex = 1;
            this.button1.Text = "Go !";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // TestResolution
            // 
            this.AcceptButton = this.button1;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(231, 31);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.comboBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TestResolution";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "NS Durak - Test Resolution";
            this.ResumeLayout(false);

        }
    }
}
