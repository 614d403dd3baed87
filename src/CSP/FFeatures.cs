using System.Windows.Forms;

namespace Sense.Algorithm.CSP
{
    /// <summary>
    /// 特征窗口
    /// </summary>
    public class FFeatures : Form
    {
    }
}
