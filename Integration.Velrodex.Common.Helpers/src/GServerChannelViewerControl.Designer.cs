using System.Windows.Forms;

namespace Integration.Velrodex.Common.Helpers.Controls
{
    partial class GServerChannelViewerControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GServerChannelViewerControl));
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.pbViewer = new System.Windows.Forms.PictureBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.FrameRateLbl = new System.Windows.Forms.Label();
            this.FrameRateValueLbl = new System.Windows.Forms.Label();
            this.FrameSizeLbl = new System.Windows.Forms.Label();
            this.FrameSizeValueLbl = new System.Windows.Forms.Label();
            this.FrameOriginalSizeLbl = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.FrameOriginalSizeValueLbl = new System.Windows.Forms.Label();
            this.FrameDecodeTimeLbl = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.TimeBetweenFramesLbl = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.UseFrameTimeCb = new System.Windows.Forms.CheckBox();
            this.ChannelNameLbl = new System.Windows.Forms.Label();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbViewer)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.pbViewer, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // pbViewer
            // 
            this.pbViewer.BackColor = System.Drawing.Color.White;
            this.pbViewer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.pbViewer, "pbViewer");
            this.pbViewer.Name = "pbViewer";
            this.pbViewer.TabStop = false;
            this.pbViewer.SizeChanged += new System.EventHandler(this.pbViewer_SizeChanged);
            this.pbViewer.Paint += new System.Windows.Forms.PaintEventHandler(this.pbViewer_Paint);
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel4, 0, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.FrameRateLbl, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.FrameRateValueLbl, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this.FrameSizeLbl, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.FrameSizeValueLbl, 1, 2);
            this.tableLayoutPanel4.Controls.Add(this.FrameOriginalSizeLbl, 0, 3);
            this.tableLayoutPanel4.Controls.Add(this.label1, 0, 4);
            this.tableLayoutPanel4.Controls.Add(this.FrameOriginalSizeValueLbl, 1, 3);
            this.tableLayoutPanel4.Controls.Add(this.FrameDecodeTimeLbl, 1, 4);
            this.tableLayoutPanel4.Controls.Add(this.groupBox1, 0, 5);
            this.tableLayoutPanel4.Controls.Add(this.ChannelNameLbl, 0, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // FrameRateLbl
            // 
            resources.ApplyResources(this.FrameRateLbl, "FrameRateLbl");
            this.FrameRateLbl.Name = "FrameRateLbl";
            // 
            // FrameRateValueLbl
            // 
            resources.ApplyResources(this.FrameRateValueLbl, "FrameRateValueLbl");
            this.FrameRateValueLbl.Name = "FrameRateValueLbl";
            // 
            // FrameSizeLbl
            // 
            resources.ApplyResources(this.FrameSizeLbl, "FrameSizeLbl");
            this.FrameSizeLbl.Name = "FrameSizeLbl";
            // 
            // FrameSizeValueLbl
            // 
            resources.ApplyResources(this.FrameSizeValueLbl, "FrameSizeValueLbl");
            this.FrameSizeValueLbl.Name = "FrameSizeValueLbl";
            // 
            // FrameOriginalSizeLbl
            // 
            resources.ApplyResources(this.FrameOriginalSizeLbl, "FrameOriginalSizeLbl");
            this.FrameOriginalSizeLbl.Name = "FrameOriginalSizeLbl";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // FrameOriginalSizeValueLbl
            // 
            resources.ApplyResources(this.FrameOriginalSizeValueLbl, "FrameOriginalSizeValueLbl");
            this.FrameOriginalSizeValueLbl.Name = "FrameOriginalSizeValueLbl";
            // 
            // FrameDecodeTimeLbl
            // 
            resources.ApplyResources(this.FrameDecodeTimeLbl, "FrameDecodeTimeLbl");
            this.FrameDecodeTimeLbl.Name = "FrameDecodeTimeLbl";
            // 
            // groupBox1
            // 
            this.tableLayoutPanel4.SetColumnSpan(this.groupBox1, 2);
            this.groupBox1.Controls.Add(this.tableLayoutPanel8);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // tableLayoutPanel8
            // 
            resources.ApplyResources(this.tableLayoutPanel8, "tableLayoutPanel8");
            this.tableLayoutPanel8.Controls.Add(this.TimeBetweenFramesLbl, 1, 1);
            this.tableLayoutPanel8.Controls.Add(this.label3, 0, 1);
            this.tableLayoutPanel8.Controls.Add(this.UseFrameTimeCb, 0, 0);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            // 
            // TimeBetweenFramesLbl
            // 
            resources.ApplyResources(this.TimeBetweenFramesLbl, "TimeBetweenFramesLbl");
            this.TimeBetweenFramesLbl.Name = "TimeBetweenFramesLbl";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // UseFrameTimeCb
            // 
            resources.ApplyResources(this.UseFrameTimeCb, "UseFrameTimeCb");
            this.tableLayoutPanel8.SetColumnSpan(this.UseFrameTimeCb, 2);
            this.UseFrameTimeCb.Name = "UseFrameTimeCb";
            this.UseFrameTimeCb.UseVisualStyleBackColor = true;
            this.UseFrameTimeCb.CheckedChanged += new System.EventHandler(this.UseFrameTimeCb_CheckedChanged);
            // 
            // ChannelNameLbl
            // 
            resources.ApplyResources(this.ChannelNameLbl, "ChannelNameLbl");
            this.tableLayoutPanel4.SetColumnSpan(this.ChannelNameLbl, 2);
            this.ChannelNameLbl.Name = "ChannelNameLbl";
            // 
            // GServerChannelViewerControl
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Name = "GServerChannelViewerControl";
            this.VisibleChanged += new System.EventHandler(this.GServerChannelViewerControl_VisibleChanged);
            this.tableLayoutPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbViewer)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.tableLayoutPanel8.ResumeLayout(false);
            this.tableLayoutPanel8.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
        private TableLayoutPanel tableLayoutPanel2;
        private PictureBox pbViewer;
        private TableLayoutPanel tableLayoutPanel3;
        private TableLayoutPanel tableLayoutPanel4;
        private Label FrameOriginalSizeValueLbl;
        private Label FrameOriginalSizeLbl;
        private Label FrameRateLbl;
        private Label FrameRateValueLbl;
        private Label FrameSizeLbl;
        private Label FrameSizeValueLbl;
        private Label label1;
        private Label FrameDecodeTimeLbl;
        private GroupBox groupBox1;
        private TableLayoutPanel tableLayoutPanel8;
        private Label TimeBetweenFramesLbl;
        private Label label3;
        private CheckBox UseFrameTimeCb;
        private Label ChannelNameLbl;
    }
}
