// Stand-in for HALCON's .NET library (HalconDotNet): the window and its Windows Forms control.
// The window keeps what was shown since the last ClearWindow and paints it plainly with
// System.Drawing through the part that was set when it was shown.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace HalconDotNet
{
    public class HWindow
    {
        private static readonly Font TextFont = new Font(FontFamily.GenericSansSerif, 12, GraphicsUnit.Pixel);

        private readonly Control owner;
        private readonly List<Action<Graphics, Size>> shown = new List<Action<Graphics, Size>>();
        private double partRow1, partColumn1, partRow2 = 511, partColumn2 = 511;
        private Color color = Color.White;
        private bool fill;
        private float lineWidth = 1;
        private float[] lineStyle = new float[0];
        private int textRow, textColumn;

        // DrawRectangle1: 0 off, 1 waiting for the press, 2 dragging, 3 released
        private int drawStep;
        private Point drawStart, drawEnd;

        internal HWindow(Control owner)
        {
            this.owner = owner;
        }

        internal void SetPart(double row1, double column1, double row2, double column2)
        {
            partRow1 = row1;
            partColumn1 = column1;
            partRow2 = row2;
            partColumn2 = column2;
        }

        public void SetDraw(string mode)
        {
            fill = mode == "fill";
        }

        /// <summary>
        /// A single object is shown in the first colour of the palette, red.
        /// </summary>
        public void SetColored(int number)
        {
            // The number is ignored and every object stays red, whereas HALCON cycles through that
            // many palette colours for objects shown one after another.
            color = Color.Red;
        }

        /// <summary>
        /// HALCON colour names ("orange red") or "#rrggbb".
        /// </summary>
        public void SetColor(string name)
        {
            Color c = name.StartsWith("#") ? ColorTranslator.FromHtml(name) : Color.FromName(name.Replace(" ", ""));
            if (!name.StartsWith("#") && !c.IsKnownColor) throw new HalconException("SetColor: unknown colour " + name);
            color = c;
        }

        public void SetLineWidth(double width)
        {
            lineWidth = (float)width;
        }

        /// <summary>
        /// Dash and gap lengths in pixels; an empty tuple draws solid lines.
        /// </summary>
        public void SetLineStyle(HTuple style)
        {
            lineStyle = style.Values.Select(v => (float)v).ToArray();
        }

        public void SetPaint(string mode)
        {
            // Images are always painted one way here.
        }

        public void SetTposition(int row, int column)
        {
            textRow = row;
            textColumn = column;
        }

        public void WriteString(string text)
        {
            Brush brush = new SolidBrush(color);
            int row = textRow, column = textColumn;
            Show((g, map) => g.DrawString(text, TextFont, brush, map(row, column)));
        }

        public void ClearWindow()
        {
            shown.Clear();
            owner.Invalidate();
        }

        public void DispObj(HObject obj)
        {
            object value = obj.data.Value;
            Pen pen = new Pen(color, lineWidth);
            if (lineStyle.Length > 0) pen.DashPattern = lineStyle.Select(v => v / lineWidth).ToArray();
            Brush brush = new SolidBrush(color);
            bool isFill = fill;
            if (value is Bitmap bitmap)
            {
                Show((g, map) =>
                {
                    g.InterpolationMode = InterpolationMode.NearestNeighbor;
                    g.PixelOffsetMode = PixelOffsetMode.Half;
                    PointF a = map(0, 0), b = map(bitmap.Height, bitmap.Width);
                    g.DrawImage(bitmap, RectangleF.FromLTRB(a.X, a.Y, b.X, b.Y));
                });
            }
            else if (value is RegionShape shape)
            {
                PointF[] outline = shape.Outline();
                Show((g, map) =>
                {
                    if (outline.Length == 0) return;
                    PointF[] points = outline.Select(p => map(p.Y + 0.5, p.X + 0.5)).ToArray();
                    if (isFill) g.FillPolygon(brush, points);
                    else g.DrawPolygon(pen, points);
                });
            }
            else if (value is List<PointF[]> contours)
            {
                Show((g, map) =>
                {
                    foreach (PointF[] contour in contours.Where(c => c.Length > 1))
                        g.DrawLines(pen, contour.Select(p => map(p.Y + 0.5, p.X + 0.5)).ToArray());
                });
            }
            else
            {
                throw new HalconException("DispObj: the object is not initialized");
            }
        }

        /// <summary>
        /// Waits, pumping messages, while the user presses, drags and releases the left button in
        /// the window, and returns that rectangle's corners in image coordinates.
        /// </summary>
        public void DrawRectangle1(out double row1, out double column1, out double row2, out double column2)
        {
            // Here a left-button release ends drawing; HALCON's draw_rectangle1 lets the user
            // adjust the rectangle and ends it with the right button.
            drawStep = 1;
            while (drawStep != 3 && !owner.IsDisposed)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
            drawStep = 0;
            owner.Invalidate();
            Size size = owner.ClientSize;
            row1 = partRow1 + Math.Min(drawStart.Y, drawEnd.Y) * (partRow2 - partRow1) / size.Height;
            row2 = partRow1 + Math.Max(drawStart.Y, drawEnd.Y) * (partRow2 - partRow1) / size.Height;
            column1 = partColumn1 + Math.Min(drawStart.X, drawEnd.X) * (partColumn2 - partColumn1) / size.Width;
            column2 = partColumn1 + Math.Max(drawStart.X, drawEnd.X) * (partColumn2 - partColumn1) / size.Width;
        }

        /// <summary>
        /// Takes the control's mouse events while DrawRectangle1 waits; true when it took one.
        /// </summary>
        internal bool TrackDraw(MouseEventArgs e, bool isDown, bool isUp)
        {
            if (drawStep == 0) return false;
            if (isDown && e.Button == MouseButtons.Left)
            {
                drawStart = e.Location;
                drawStep = 2;
            }
            if (drawStep == 2)
            {
                drawEnd = e.Location;
                if (isUp && e.Button == MouseButtons.Left) drawStep = 3;
                owner.Invalidate();
            }
            return true;
        }

        internal void Paint(Graphics g, Size size)
        {
            g.Clear(Color.Black);
            foreach (Action<Graphics, Size> item in shown)
            {
                item(g, size);
            }
            if (drawStep == 2)
            {
                g.DrawRectangle(new Pen(color), Math.Min(drawStart.X, drawEnd.X), Math.Min(drawStart.Y, drawEnd.Y),
                    Math.Abs(drawEnd.X - drawStart.X), Math.Abs(drawEnd.Y - drawStart.Y));
            }
        }

        private void Show(Action<Graphics, Func<double, double, PointF>> paint)
        {
            double row1 = partRow1, column1 = partColumn1, row2 = partRow2, column2 = partColumn2;
            shown.Add((g, size) => paint(g, (row, column) => new PointF(
                (float)((column - column1) * size.Width / (column2 - column1)),
                (float)((row - row1) * size.Height / (row2 - row1)))));
            owner.Invalidate();
        }
    }

    public delegate void HMouseEventHandler(object sender, HMouseEventArgs e);

    public class HMouseEventArgs : EventArgs
    {
        /// <summary>
        /// HALCON's HMouseEventArgs also carries the pointer's X and Y in image coordinates; this
        /// one copies only the button and the wheel delta.
        /// </summary>
        internal HMouseEventArgs(MouseEventArgs e)
        {
            Button = e.Button;
            Delta = e.Delta;
        }

        public MouseButtons Button { get; }

        public int Delta { get; }
    }

    public class HWindowControl : UserControl
    {
        public HWindowControl()
        {
            HalconWindow = new HWindow(this);
            DoubleBuffered = true;
        }

        public HWindow HalconWindow { get; }

        public Size WindowSize
        {
            get { return ClientSize; }
        }

        public event HMouseEventHandler HMouseDown;
        public event HMouseEventHandler HMouseMove;
        public event HMouseEventHandler HMouseUp;
        public event HMouseEventHandler HMouseWheel;

        protected override void OnPaint(PaintEventArgs e)
        {
            HalconWindow.Paint(e.Graphics, ClientSize);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            if (!HalconWindow.TrackDraw(e, true, false)) HMouseDown?.Invoke(this, new HMouseEventArgs(e));
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!HalconWindow.TrackDraw(e, false, false)) HMouseMove?.Invoke(this, new HMouseEventArgs(e));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (!HalconWindow.TrackDraw(e, false, true)) HMouseUp?.Invoke(this, new HMouseEventArgs(e));
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (!HalconWindow.TrackDraw(e, false, false)) HMouseWheel?.Invoke(this, new HMouseEventArgs(e));
        }
    }
}
