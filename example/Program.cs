/*
 * Opens the image file named by the first command-line argument in an 800 x 600 window, filled by
 * a FormMarkRender that is given the image before the message loop starts.
 */
using HalconDotNet;
using Sense.Algorithm.Chip;
using System;
using System.Windows.Forms;

namespace Sense.Algorithm.Example
{
    /// <summary>
    /// 在窗体中用FormMarkRender显示命令行给出的图像文件
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            // args[0] serves as both title and file path; with no argument this line throws
            // IndexOutOfRangeException.
            Form form = new Form { Text = args[0], Width = 800, Height = 600 };
            FormMarkRender render = new FormMarkRender { Dock = DockStyle.Fill, IsFirst = true };
            form.Controls.Add(render);
            render.SetHImage(new HImage(args[0]));
            Application.Run(form);
        }
    }
}
