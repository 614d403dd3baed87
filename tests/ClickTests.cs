/*
 * Drives a FormMarkRender through the Viewer helper with simulated mouse, wheel and key input. It
 * checks each mouse mode by the events the render raises and by counting painted pixels in window
 * rectangles. Every test runs inside Viewer.Run and begins with ShowFilled, so the scale factors
 * stated on the class hold throughout.
 */
using HalconDotNet;
using Sense.Algorithm.CSP;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace Sense.Algorithm.Tests
{
    /// <summary>
    /// Mouse modes in a 400 x 300 window showing a 200 x 100 image in Fill mode:
    /// window x = 2 * column and y = 3 * row.
    /// </summary>
    public class ClickTests
    {
        /// <summary>
        /// Fill mode stretches the image over the window; every window coordinate below relies on
        /// this.
        /// </summary>
        private static void ShowFilled(Viewer v)
        {
            v.Show(Viewer.Image(200, 100));
            v.Render.SetShowImageType(ShowImageType.Fill);
        }

        private static SmallInfo Small(double row, double column, int defectID)
        {
            SmallInfo small = new SmallInfo { Row = row, Column = column, defectID = defectID, defectData = "data" };
            small.Rect = new HRegion();
            // Half lengths of 15 make a 30 x 30 box. For centre (60, 60) that is columns and rows
            // 45..75, which is window x 90..150 and y 135..225.
            small.Rect.GenRectangle2(row, column, 0, 15, 15);
            return small;
        }

        [Fact]
        public void MagicModeReportsThePixelAndRightPressCancels()
        {
            Viewer.Run(v =>
            {
                ShowFilled(v);
                List<string> calls = new List<string>();
                v.Render.MagicDown += (row, col, isUp) => calls.Add(row + "," + col + "," + isUp);
                v.Render.IsMagic = true;
                // Window (200, 150) is image row 50, column 100.
                v.MoveTo(200, 150);
                Assert.Equal(Cursors.Hand, v.Win.Cursor);
                v.Release(MouseButtons.Left, 200, 150);
                v.Press(MouseButtons.Right, 100, 60);
                v.Field<ContextMenuStrip>("contextMenuStrip1").Close();
                // The release gives the pixel under the pointer, row 50 and column 100, and the
                // right press gives a call with 1, 1 and isUp true; the press also ends magic
                // mode.
                Assert.Equal(new[] { "50,100,False", "1,1,True" }, calls);
                Assert.False(v.Render.IsMagic);
            });
        }

        [Fact]
        public void SubImagePickOutlinesWritesAndOpensDialogs()
        {
            Viewer.Run(v =>
            {
                ShowFilled(v);
                // Product 1 of AppCfg.xml: class 0 is OK, class 1 is known, 7 is unknown.
                SmallInfo known = Small(60, 60, 1), unknown = Small(60, 140, 7), ok = Small(60, 100, 0);
                known.Flaws.Add(new FlawInfo { imgChannel = 1, defectID = 1, regionID = 2, defectIndex = 3, desc = "d" });
                known.PreFlaws.Add(new List<List<List<PreFlawInfo>>> { new List<List<PreFlawInfo>> { new List<PreFlawInfo> { new PreFlawInfo() } } });
                SmallInfoMap row = new SmallInfoMap();
                row.SmallInfos.AddRange(new[] { known, unknown, ok });
                v.Render.SmallsByRow = new Dictionary<int, SmallInfoMap> { { 1, row } };
                v.Render.IsSelectSmall = true;
                // A pixel whose blue isn't 255 counts as drawn text. The known and unknown classes
                // each expect more than 20 in their part of this band, while the OK class expects
                // none in the whole band.
                Rectangle textBand = new Rectangle(0, 58, 400, 20);
                // Expected outline colour of a picked image. The left edges are at window x 90 for
                // the known image, 250 for the unknown one (column 125) and 170 for the OK one
                // (column 85).
                Color orangeRed = Color.FromArgb(255, 69, 0);

                v.Click(MouseButtons.Left, 120, 180);
                Assert.True(v.Count(new Rectangle(89, 140, 4, 80), c => c == orangeRed) > 60);
                Assert.True(v.Count(new Rectangle(0, 58, 120, 20), c => c.B != 255) > 20);

                v.Click(MouseButtons.Left, 280, 180);
                Assert.True(v.Count(new Rectangle(249, 140, 4, 80), c => c == orangeRed) > 60);
                // Picking another image removes the earlier outline.
                Assert.Equal(0, v.Count(new Rectangle(89, 140, 4, 80), c => c == orangeRed));
                Assert.True(v.Count(new Rectangle(160, 58, 120, 20), c => c.B != 255) > 20);

                v.Click(MouseButtons.Left, 200, 180);
                Assert.True(v.Count(new Rectangle(169, 140, 4, 80), c => c == orangeRed) > 60);
                Assert.Equal(0, v.Count(textBand, c => c.B != 255));

                // Window (200, 30) is image row 10, outside every small image (rows 45..75), so
                // neither outline nor text may remain in the top 120 window rows.
                v.Click(MouseButtons.Left, 200, 30);
                Assert.Equal(0, v.Count(new Rectangle(0, 0, 400, 120), c => c == orangeRed || c.B != 255));

                // Ctrl+click in pixel mark type, with the transition region not chosen.
                v.Render.DefaultShowMarkType = ShowMarkType.Pixel;
                List<string> dialogs = new List<string>();
                v.Key(Keys.ControlKey, true);
                // Each dialog is recorded as its controls joined, with a ListBox giving its items.
                // FSingleImage adds its list before its label, so the flaw line comes first, as
                // RefreshData wrote it for the known image.
                v.WithDialogs(() => v.Click(MouseButtons.Left, 120, 180),
                    f => dialogs.Add(string.Join("|", f.Controls.Cast<Control>().Select(c => c is ListBox l ? string.Join(";", l.Items.Cast<object>()) : c.Text))));
                v.Key(Keys.ControlKey, false);
                Assert.Equal(new[] { "通道1,区域:2,缺陷:3,d|行:60,列:60,缺陷ID:1,数据:data" }, dialogs);

                v.Key(Keys.ShiftKey, true);
                // Shift+click on empty ground must open exactly one dialog, and it must not be
                // FSingleImage; only its type name is kept.
                v.WithDialogs(() => v.Click(MouseButtons.Left, 200, 30), f => dialogs.Add(f.GetType().Name));
                v.Key(Keys.ShiftKey, false);
                Assert.Equal(2, dialogs.Count);
                Assert.DoesNotContain("FSingleImage", dialogs[1]);
            });
        }

        [Fact]
        public void EraserShowsReportsPressAndEndsOnRightClick()
        {
            Viewer.Run(v =>
            {
                ShowFilled(v);
                List<Point> presses = new List<Point>();
                v.Render.ReduceDown += (row, col) => presses.Add(new Point(col, row));
                v.Render.IsReducing = true;
                v.Render.ReduceRadius = 10;
                // About image rows 59..62 and columns 108..112. This lies inside the corner of a
                // 10-pixel square around row 50, column 100 but outside a circle of radius 10, so
                // only the rectangular cursor reaches it.
                Rectangle corner = new Rectangle(216, 177, 8, 8);
                v.MoveTo(200, 150);
                // A radius-10 circle around column 100 reaches column 110, window x 220, so its
                // edge falls in x 218..224 near y 150.
                Assert.True(v.Count(new Rectangle(218, 140, 6, 20), Viewer.Yellow) > 10);
                Assert.Equal(0, v.Count(corner, Viewer.Yellow));
                v.Render.IsRect = true;
                v.MoveTo(200, 150);
                Assert.True(v.Count(corner, Viewer.Yellow) > 3);

                v.Press(MouseButtons.Left, 200, 150);
                v.Release(MouseButtons.Left, 200, 150);
                // The handler stores (col, row), so row 50, column 100 becomes Point(100, 50).
                Assert.Equal(new[] { new Point(100, 50) }, presses);

                v.Click(MouseButtons.Right, 200, 150);
                v.Field<ContextMenuStrip>("contextMenuStrip1").Close();
                Assert.False(v.Render.IsReducing);
                // After the right click, a new image and another move must show no square cursor.
                v.Render.SetHImage(Viewer.Image(200, 100));
                v.MoveTo(200, 150);
                Assert.Equal(0, v.Count(corner, Viewer.Yellow));
            });
        }

        [Fact]
        public void BrushShowsAndRightClickEndsItWithPaintUp()
        {
            Viewer.Run(v =>
            {
                ShowFilled(v);
                int paintUps = 0;
                v.Render.PaintUp += () => paintUps++;
                v.Render.CanPaint = true;
                v.Render.PaintRadius = 10;
                v.MoveTo(200, 150);
                Assert.True(v.Count(new Rectangle(218, 140, 6, 20), Viewer.Yellow) > 10);

                v.Click(MouseButtons.Right, 200, 150);
                v.Field<ContextMenuStrip>("contextMenuStrip1").Close();
                Assert.False(v.Render.CanPaint);
                // Ending the brush with a right click raises PaintUp exactly once.
                Assert.Equal(1, paintUps);
            });
        }

        [Fact]
        public void RoiHandleDragsWithoutPanningAndAPressElsewherePans()
        {
            Viewer.Run(v =>
            {
                ShowFilled(v);
                // Rows 20..80 and columns 40..160 are window y 60..240 and x 80..320; the band at
                // y 58 crosses the top edge.
                ROI roi = new ROI(20, 40, 80, 160);
                v.Render.SetROI(roi);
                v.Render.SetHImage(Viewer.Image(200, 100));
                Assert.InRange(v.Count(new Rectangle(100, 58, 200, 8), c => c.B != 255), 100, 500);

                // The bottom-right corner (row 80, column 160) is grabbed 10 pixels off.
                v.Press(MouseButtons.Left, 300, 240);
                v.MoveTo(360, 270);
                v.Release(MouseButtons.Left, 360, 270);
                // Window (360, 270) is column 180, row 90. A distance of 0 shows the grabbed
                // corner was set to the pointer itself, not offset by the 10-pixel grab.
                Assert.Equal(0, roi.distToClosestHandle(180, 90), 3);
                // The drag moved only the handle; the view didn't pan.
                Assert.Equal(new Point(100, 50), v.ImagePixelAt(200, 150));
                // The right edge is now at column 180, window x 360.
                Assert.True(v.Count(new Rectangle(355, 140, 10, 100), c => c.B != 255) > 20);

                // Image column 30, row 50 is far from every handle (about 31.6 to the left
                // corners), so this press pans instead of grabbing.
                v.Press(MouseButtons.Left, 60, 150);
                v.MoveTo(100, 150);
                v.Release(MouseButtons.Left, 100, 150);
                // Dragging 40 window pixels right shifts the view 20 columns, so x 100 now shows
                // column 30 instead of 50.
                Assert.Equal(new Point(30, 50), v.ImagePixelAt(100, 150));
                Assert.Equal(0, roi.distToClosestHandle(180, 90), 3);
            });
        }

        [Fact]
        public void DrawRectangle1ReturnsTheDraggedRectangleInImageCoordinates()
        {
            Viewer.Run(v =>
            {
                ShowFilled(v);
                bool wheelOff = false;
                // DrawRectangle1 blocks this thread in a message loop, so the input comes from a
                // timer tick that fires while it waits.
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    timer.Stop();
                    // Read during drawing: wheel zoom must be off and IsDrawing set.
                    wheelOff = !v.Render.CanWheel && v.Render.IsDrawing;
                    v.Press(MouseButtons.Left, 300, 240);
                    v.MoveTo(200, 150);
                    // A wheel turn mid-drag must not zoom; the final ImagePixelAt check confirms
                    // the view is unchanged.
                    v.Wheel(200, 150, 120);
                    // The press at (300, 240) is row 80, column 150 and the release at (100, 60)
                    // is row 20, column 50. Min and max order them into rows 20..80 and columns
                    // 50..150.
                    v.Release(MouseButtons.Left, 100, 60);
                };
                timer.Start();
                v.Render.DrawRectangle1(out double row1, out double column1, out double row2, out double column2);
                Assert.Equal(new[] { 20.0, 50, 80, 150 }, new[] { row1, column1, row2, column2 });
                Assert.True(wheelOff);
                // Drawing ends with wheel zoom turned back on.
                Assert.True(v.Render.CanWheel);
                Assert.Equal(new Point(100, 50), v.ImagePixelAt(200, 150));
            });
        }
    }
}
