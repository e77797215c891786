using System;
using System.Windows.Forms;
using Integration.Velrodex.Localization.Strings;

namespace Integration.Velrodex.Common.Dialogs
{
    partial class AddGeViScopeDialog
    {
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

            if (_dialogPropertyChanged != null)
            {
                _dialogPropertyChanged = null;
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AddGeViScopeDialog));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.UserNameTb = new System.Windows.Forms.TextBox();
            this.PasswordMTB = new System.Windows.Forms.MaskedTextBox();
            this.OkBtn = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.HostTb = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.ServerTypeCb = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // UserNameTb
            // 
            resources.ApplyResources(this.UserNameTb, "UserNameTb");
            this.UserNameTb.Name = "UserNameTb";
            this.UserNameTb.TextChanged += new System.EventHandler(this.UserNameTbTextChanged);
            this.UserNameTb.KeyDown += new System.Windows.Forms.KeyEventHandler(this.UserNameTbKeyDown);
            // 
            // PasswordMTB
            // 
            resources.ApplyResources(this.PasswordMTB, "PasswordMTB");
            this.PasswordMTB.Name = "PasswordMTB";
            this.PasswordMTB.PasswordChar = '*';
            this.PasswordMTB.UseSystemPasswordChar = true;
            this.PasswordMTB.MaskInputRejected += new System.Windows.Forms.MaskInputRejectedEventHandler(this.PasswordMtbMaskInputRejected);
            this.PasswordMTB.TextChanged += new System.EventHandler(this.PasswordMtbTextChanged);
            this.PasswordMTB.KeyDown += new System.Windows.Forms.KeyEventHandler(this.PasswordMtbKeyDown);
            // 
            // OkBtn
            // 
            resources.ApplyResources(this.OkBtn, "OkBtn");
            this.OkBtn.Name = "OkBtn";
            this.OkBtn.UseVisualStyleBackColor = true;
            this.OkBtn.Click += new System.EventHandler(this.OkBtnClickHandler);
            // 
            // CancelBtn
            // 
            resources.ApplyResources(this.CancelBtn, "CancelBtn");
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.UseVisualStyleBackColor = true;
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtnClickHandler);
            // 
            // HostTb
            // 
            resources.ApplyResources(this.HostTb, "HostTb");
            this.HostTb.Name = "HostTb";
            this.HostTb.TextChanged += new System.EventHandler(this.HostTbTextChanged);
            this.HostTb.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HostTbKeyDown);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // ServerTypeCb
            // 
            resources.ApplyResources(this.ServerTypeCb, "ServerTypeCb");
            this.ServerTypeCb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ServerTypeCb.FormattingEnabled = true;
            this.ServerTypeCb.Name = "ServerTypeCb";
            this.ServerTypeCb.SelectedIndexChanged += new System.EventHandler(this.ServerTypeCb_SelectedIndexChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // AddGeViScopeDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.ServerTypeCb);
            this.Controls.Add(this.HostTb);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.OkBtn);
            this.Controls.Add(this.PasswordMTB);
            this.Controls.Add(this.UserNameTb);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AddGeViScopeDialog";
            this.VisibleChanged += new System.EventHandler(this.AddGeViScopeDialogVisibleChanged);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label label1;
        private Label label2;
        private TextBox UserNameTb;
        private MaskedTextBox PasswordMTB;
        private Button OkBtn;
        private Button CancelBtn;
        private TextBox HostTb;
        private Label label4;
        private ComboBox ServerTypeCb;
        private Label label3;
    }
}
