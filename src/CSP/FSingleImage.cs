/*
 * Shows one small image's result in a dialog. A label on top gives its position, defect class ID
 * and data, and the list below has one line per flaw; RefreshData fills both.
 */
using System.Windows.Forms;

namespace Sense.Algorithm.CSP
{
    /// <summary>
    /// 单张小图信息
    /// </summary>
    public class FSingleImage : Form
    {
        public FSingleImage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 显示小图的位置、缺陷及每个缺陷的信息
        /// </summary>
        public void RefreshData(SmallInfo small)
        {
            // For row 60, column 60, ID 1 and data "data" this reads 行:60,列:60,缺陷ID:1,数据:data; the
            // list is cleared first, so repeated calls don't add up.
            labInfo.Text = "行:" + small.Row + ",列:" + small.Column + ",缺陷ID:" + small.defectID + ",数据:" + small.defectData;
            lstFlaws.Items.Clear();
            foreach (FlawInfo flaw in small.Flaws)
            {
                lstFlaws.Items.Add("通道" + flaw.imgChannel + ",区域:" + flaw.regionID + ",缺陷:" + flaw.defectIndex + "," + flaw.desc);
            }
        }

        #region 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.labInfo = new System.Windows.Forms.Label();
            this.lstFlaws = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // labInfo
            // 
            this.labInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new System.Drawing.Size(400, 30);
            // 
            // lstFlaws
            // 
            this.lstFlaws.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstFlaws.Name = "lstFlaws";
            // 
            // FSingleImage
            // 
            this.ClientSize = new System.Drawing.Size(400, 240);
            this.Controls.Add(this.lstFlaws);
            this.Controls.Add(this.labInfo);
            this.Name = "FSingleImage";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "小图信息";
            this.ResumeLayout(false);

        }
        #endregion

        private Label labInfo;
        private ListBox lstFlaws;
    }
}
