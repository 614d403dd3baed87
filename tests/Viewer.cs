using HalconDotNet;
using Sense.Algorithm.Chip;
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sense.Algorithm.Tests
{
    /// <summary>
    /// A shown Form holding a docked FormMarkRender, driven as a user would: the pointer is
    /// placed with Cursor.Position and the press, move, release, wheel and keys come through the
    /// HWindowControl's own events.
    /// </summary>
    internal sealed class Viewer
    {
        public readonly Form Form = new Form { StartPosition = FormStartPosition.Manual, Location = new Point(20, 20) };
        public readonly FormMarkRender Render = new FormMarkRender { Dock = DockStyle.Fill };

        private Viewer()
        {
            Form.ClientSize = new Size(401, 301);
            Form.Controls.Add(Render);
            Form.Show();
            Pump();
        }

        public HWindowControl Win
        {
            get { return Render.HWin; }
        }

        /// <summary>
        /// Runs body on a UI thread of its own with a viewer whose HALCON window is 400 x 300.
        /// </summary>
        public static void Run(Action<Viewer> body)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                Viewer viewer = new Viewer();
                try { body(viewer); }
                catch (Exception ex) { error = ex; }
                finally { viewer.Form.Dispose(); }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null) throw new Exception(error.Message, error);
        }

        /// <summary>
        /// A width x height image whose pixel (row, col) is the colour (col, row, 255).
        /// </summary>
        public static HImage Image(int width, int height)
        {
            string path = Path.Combine(Path.GetTempPath(), "viewer-" + width + "x" + height + ".png");
            using (Bitmap bitmap = new Bitmap(width, height))
            {
                for (int r = 0; r < height; r++)
                    for (int c = 0; c < width; c++)
                        bitmap.SetPixel(c, r, Color.FromArgb(c, r, 255));
                bitmap.Save(path);
            }
            return new HImage(path);
        }

        public void Show(HImage image)
        {
            Render.IsFirst = true;
            Render.SetHImage(image);
            Pump();
        }

        public static void Pump()
        {
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// The window's picture as it is painted now.
        /// </summary>
        public Bitmap Shot()
        {
            Pump();
            Bitmap bitmap = new Bitmap(Win.Width, Win.Height);
            Win.DrawToBitmap(bitmap, new Rectangle(0, 0, Win.Width, Win.Height));
            return bitmap;
        }

        /// <summary>
        /// The image pixel (col, row) shown at window point (x, y), or null off the image.
        /// </summary>
        public Point? ImagePixelAt(int x, int y)
        {
            using (Bitmap shot = Shot())
            {
                Color c = shot.GetPixel(x, y);
                return c.B == 255 ? new Point(c.R, c.G) : (Point?)null;
            }
        }

        /// <summary>
        /// How many pixels of the window's area match.
        /// </summary>
        public int Count(Rectangle area, Func<Color, bool> match)
        {
            int count = 0;
            using (Bitmap shot = Shot())
                for (int y = area.Top; y < area.Bottom; y++)
                    for (int x = area.Left; x < area.Right; x++)
                        if (match(shot.GetPixel(x, y))) count++;
            return count;
        }

        /// <summary>
        /// Runs action; each dialog it opens is handed to seen and closed.
        /// </summary>
        public void WithDialogs(Action action, Action<Form> seen)
        {
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 300 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f != Form && f.Visible).ToList())
                    {
                        seen(dialog);
                        dialog.Close();
                    }
                };
                timer.Start();
                action();
            }
        }

        public static bool Yellow(Color c)
        {
            return c.R > 200 && c.G > 200 && c.B < 100;
        }

        public void MoveTo(int x, int y)
        {
            Cursor.Position = Win.PointToScreen(new Point(x, y));
            Raise("OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
        }

        public void Press(MouseButtons button, int x, int y)
        {
            Cursor.Position = Win.PointToScreen(new Point(x, y));
            Raise("OnMouseDown", new MouseEventArgs(button, 1, x, y, 0));
        }

        public void Release(MouseButtons button, int x, int y)
        {
            Cursor.Position = Win.PointToScreen(new Point(x, y));
            Raise("OnMouseUp", new MouseEventArgs(button, 1, x, y, 0));
        }

        public void Click(MouseButtons button, int x, int y)
        {
            Press(button, x, y);
            Release(button, x, y);
        }

        public void Wheel(int x, int y, int delta)
        {
            Cursor.Position = Win.PointToScreen(new Point(x, y));
            Raise("OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, x, y, delta));
        }

        public void Key(Keys key, bool down)
        {
            Raise(down ? "OnKeyDown" : "OnKeyUp", new KeyEventArgs(key));
        }

        private void Raise(string handler, EventArgs e)
        {
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Win, new object[] { e });
            Pump();
        }

        /// <summary>
        /// A private field of FormMarkRender, such as its context menu.
        /// </summary>
        public T Field<T>(string name)
        {
            return (T)typeof(FormMarkRender).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Render);
        }
    }
}
