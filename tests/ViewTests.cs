/*
 * Drives FormMarkRender as a user would through Viewer, with presses, drags, wheel turns and
 * context-menu clicks, then reads screen pixels back as image coordinates. Overlays registered
 * before SetHImage are drawn with that frame.
 */
using HalconDotNet;
using Sense.Algorithm.CSP;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace Sense.Algorithm.Tests
{
    /// <summary>
    /// Display and view in a 400 x 300 window showing a 200 x 100 image; in Fill mode window
    /// x = 2 * column and y = 3 * row.
    /// </summary>
    public class ViewTests
    {
        /// <summary>
        /// Allows one pixel of rounding on each axis; a null result, meaning off the image, fails.
        /// </summary>
        private static void AssertNear(Point expected, Point? actual)
        {
            Assert.True(actual.HasValue && Math.Abs(actual.Value.X - expected.X) <= 1 && Math.Abs(actual.Value.Y - expected.Y) <= 1,
                "expected " + expected + ", got " + actual);
        }

        private static HRegion Rectangle(double row, double column, double length1, double length2)
        {
            HRegion region = new HRegion();
            region.GenRectangle2(row, column, 0, length1, length2);
            return region;
        }

        private static bool Red(Color c)
        {
            return c.R > 200 && c.G < 100 && c.B < 100;
        }

        [Fact]
        public void ResizeKeepsTheZoomLevelAndCentre()
        {
            Viewer.Run(v =>
            {
                v.Show(Viewer.Image(200, 100));
                // One notch in at the centre; the pixel shown there is compared after the resize.
                v.Wheel(200, 150, 120);
                Point? centre = v.ImagePixelAt(200, 150);

                v.Form.ClientSize = new Size(601, 301);
                Viewer.Pump();
                AssertNear(centre.Value, v.ImagePixelAt(300, 150));
                // The window widens to 600 with its centre at x 300; 164 to 168 columns across it
                // means about 3.6 window pixels per column.
                Assert.InRange(v.ImagePixelAt(599, 150).Value.X - v.ImagePixelAt(0, 150).Value.X, 164, 168);
            });
        }

        [Fact]
        public void RightClickMenuShowsAndSwitchesFitModeAndMarkType()
        {
            Viewer.Run(v =>
            {
                v.Show(Viewer.Image(200, 100));
                // Row 10, column 100 lands at window (200, 30) in Fill, where its label text is
                // counted.
                v.Render.LaserPoints.Add(new PCB.LaserPoint { MatchRow = 10, MatchColumn = 100, IsFound = true, LabelX = 1, LabelY = 2 });
                ContextMenuStrip menu = v.Field<ContextMenuStrip>("contextMenuStrip1");
                v.Press(MouseButtons.Right, 200, 150);
                Assert.True(menu.Visible);
                Assert.True(v.Field<ToolStripMenuItem>("menOriginSizeRate").Checked);
                Assert.False(v.Field<ToolStripMenuItem>("menFill").Checked);
                Assert.True(v.Field<ToolStripMenuItem>("menLabel").Checked);

                v.Field<ToolStripMenuItem>("menFill").PerformClick();
                menu.Close();
                Assert.Equal(new Point(100, 10), v.ImagePixelAt(200, 30));

                Rectangle label = new Rectangle(200, 30, 100, 20);
                int labelText = v.Count(label, Viewer.Yellow);
                // menPixel changes the text drawn at the point, so the yellow count differs.
                v.Field<ToolStripMenuItem>("menPixel").PerformClick();
                Assert.NotEqual(labelText, v.Count(label, Viewer.Yellow));

                v.Press(MouseButtons.Right, 200, 150);
                Assert.True(v.Field<ToolStripMenuItem>("menFill").Checked);
                Assert.True(v.Field<ToolStripMenuItem>("menPixel").Checked);
                Assert.False(v.Field<ToolStripMenuItem>("menLabel").Checked);
                v.Field<ToolStripMenuItem>("menOriginSizeRate").PerformClick();
                menu.Close();
                // Aspect fit again: y 30 is in the empty band above the image.
                Assert.Null(v.ImagePixelAt(200, 30));
            });
        }

        [Fact]
        public void WheelZoomsAboutTheCursorAndStopsAtBothEnds()
        {
            Viewer.Run(v =>
            {
                v.Show(Viewer.Image(200, 100));
                v.Render.SetShowImageType(ShowImageType.Fill);
                // In Fill, (100, 60) shows column 100 / 2 = 50 and row 60 / 3 = 20, and (300, 240)
                // shows (150, 80).
                Point underCursor = new Point(50, 20);
                AssertNear(underCursor, v.ImagePixelAt(100, 60));
                Point? corner = v.ImagePixelAt(300, 240);

                v.Wheel(100, 60, 120);
                AssertNear(underCursor, v.ImagePixelAt(100, 60));
                Assert.True(v.ImagePixelAt(300, 240).Value.X < corner.Value.X);

                // After nine notches in, a tenth changes nothing.
                for (int i = 0; i < 8; i++) v.Wheel(100, 60, 120);
                Point? innermost = v.ImagePixelAt(300, 240);
                v.Wheel(100, 60, 120);
                Assert.Equal(innermost, v.ImagePixelAt(300, 240));
                AssertNear(underCursor, v.ImagePixelAt(100, 60));

                // Seventeen notches out overshoot the start by eight, and the pixel under the
                // cursor stays the same.
                for (int i = 0; i < 17; i++) v.Wheel(100, 60, -120);
                AssertNear(underCursor, v.ImagePixelAt(100, 60));
                Rectangle whole = new Rectangle(0, 0, 400, 300);
                int outermost = v.Count(whole, c => c.B == 255);
                // Fully zoomed out, image pixels (blue 255) cover under a tenth of the window, and
                // a further notch changes nothing.
                Assert.True(outermost < 400 * 300 / 10);
                v.Wheel(100, 60, -120);
                Assert.Equal(outermost, v.Count(whole, c => c.B == 255));
                AssertNear(underCursor, v.ImagePixelAt(100, 60));
            });
        }

        [Fact]
        public void LeftDragPans()
        {
            Viewer.Run(v =>
            {
                v.Show(Viewer.Image(200, 100));
                v.Render.SetShowImageType(ShowImageType.Fill);
                // Dragging by (50, 30) moves pixel (100, 50) to (250, 180) and the image's
                // top-left to (50, 30), leaving (20, 20) off the image.
                v.Press(MouseButtons.Left, 200, 150);
                v.MoveTo(250, 180);
                v.Release(MouseButtons.Left, 250, 180);
                AssertNear(new Point(100, 50), v.ImagePixelAt(250, 180));
                Assert.Null(v.ImagePixelAt(20, 20));
            });
        }

        [Fact]
        public void OverlaysAreDrawnWithEveryFrame()
        {
            Viewer.Run(v =>
            {
                HImage image = Viewer.Image(200, 100);
                v.Show(image);
                v.Render.SetShowImageType(ShowImageType.Fill);
                // Both squares share Description "a" and only the later green one is drawn, so
                // (61, 52), inside the red square's place, still shows the image.
                v.Render.AddShowObject(new ObjectItem(Rectangle(20, 30, 5, 5), "red", "fill") { Description = "a" });
                v.Render.AddShowObject(new ObjectItem(Rectangle(20, 80, 5, 5), "green", "fill") { Description = "a" });
                // Blue margin rectangle: columns 40–160 and rows 20–80, which is window x 80–320,
                // y 60–240; the orange text sits at window (40, 240).
                v.Render.AddShowObjects(new List<ObjectItem>
                {
                    new ObjectItem(Rectangle(50, 100, 60, 30), "blue", "margin", true),
                    new ObjectItem("text", 80, 20, "orange"),
                });
                v.Render.TextList = new List<TextItem> { new TextItem(90, 150, "text") };
                // A found point (row 5) is labelled in yellow near y 15, and one not found (row
                // 35) in red near y 105.
                v.Render.LaserPoints.Add(new PCB.LaserPoint { MatchRow = 5, MatchColumn = 150, IsFound = true });
                v.Render.LaserPoints.Add(new PCB.LaserPoint { MatchRow = 35, MatchColumn = 150 });
                v.Render.DrawROI = new ROI(70, 10, 95, 60);
                v.Render.SetHImage(image);

                Assert.NotNull(v.ImagePixelAt(61, 52));
                Assert.Equal(Color.FromArgb(0, 128, 0), v.Shot().GetPixel(161, 52));
                // The top edge at y 60 spans 200 strip columns; 40 to 160 pure blue pixels means
                // the edge is dashed.
                int dashes = v.Count(new Rectangle(100, 59, 200, 6), c => c == Color.FromArgb(0, 0, 255));
                Assert.InRange(dashes, 40, 160);
                Assert.True(v.Count(new Rectangle(40, 240, 40, 15), c => c.R > 200 && c.G > 100 && c.G < 200 && c.B < 100) > 0);
                Assert.True(v.Count(new Rectangle(300, 270, 40, 15), Viewer.Yellow) > 0);
                Assert.True(v.Count(new Rectangle(300, 15, 40, 15), Viewer.Yellow) > 0);
                Assert.True(v.Count(new Rectangle(300, 105, 40, 15), Red) > 0);
                // The ROI's top edge, row 70, lies at y 210 from x 20 to 120, so non-image pixels
                // appear in this strip.
                int roiEdge = v.Count(new Rectangle(30, 209, 80, 6), c => c.B != 255);
                Assert.InRange(roiEdge, 40, 180);
            });
        }

        [Fact]
        public void CameraConfigClickPlacesAYellowSquare()
        {
            Viewer.Run(v =>
            {
                v.Show(Viewer.Image(200, 100));
                v.Render.SetShowImageType(ShowImageType.Fill);
                v.Render.IsCamCfg = true;
                v.Render.ROIGraySize = 10;
                // In camera configuration, a click at pixel (100, 50) makes RectRegion reach
                // ROIGraySize = 10 pixels each way, giving 21 x 21.
                v.Click(MouseButtons.Left, 200, 150);
                Assert.Equal(21 * 21, v.Render.RectRegion.Area);

                v.Render.SetHImage(Viewer.Image(200, 100));
                Viewer.Pump();
                // After the next frame, the square's sides at columns 90 and 110 are yellow near x
                // 180 and 220, and its centre stays unfilled.
                Assert.True(v.Count(new Rectangle(179, 130, 4, 40), Viewer.Yellow) > 30);
                Assert.True(v.Count(new Rectangle(219, 130, 4, 40), Viewer.Yellow) > 30);
                Assert.Equal(new Point(100, 50), v.ImagePixelAt(200, 150));
            });
        }
    }
}
