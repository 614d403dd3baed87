/*
 * Checks how FormMarkRender maps a 200 x 100 test image into the 400 x 300 window and draws
 * regions and contours over it, reading screen pixels back through Viewer. It also checks that
 * DisposeObj releases the images, regions and references the render holds.
 */
using HalconDotNet;
using Sense.Algorithm.CSP;
using System.Collections.Generic;
using System.Drawing;
using Xunit;

namespace Sense.Algorithm.Tests
{
    public class DisplayTests
    {
        [Fact]
        public void ShownImageFitsTheWindowInOriginSizeRateAndFill()
        {
            Viewer.Run(v =>
            {
                // A 2:1 image in a 4:3 window keeps its ratio: full width, rows 50 to 250.
                v.Show(Viewer.Image(200, 100));
                // Aspect fit scales by 2: x 200 gives column 100, y 150 gives row (150 - 50) / 2 =
                // 50, and y 30 and 270 lie in the empty bands.
                Assert.Null(v.ImagePixelAt(200, 30));
                Assert.Equal(new Point(100, 50), v.ImagePixelAt(200, 150));
                Assert.Equal(new Point(0, 0), v.ImagePixelAt(0, 51));
                Assert.Null(v.ImagePixelAt(200, 270));

                v.Render.SetShowImageType(ShowImageType.Fill);
                Assert.Equal(new Point(100, 10), v.ImagePixelAt(200, 30));
                Assert.Equal(new Point(199, 99), v.ImagePixelAt(399, 299));
            });
        }
        [Fact]
        public void DispObjAndDispXldShowRegionsObjectsAndContours()
        {
            Viewer.Run(v =>
            {
                // Fill: window x = 2 * column, y = 3 * row.
                v.Show(Viewer.Image(200, 100));
                v.Render.SetShowImageType(ShowImageType.Fill);
                HRegion region = new HRegion();
                // Half-lengths 20 along columns and 10 along rows give columns 80–120 and rows
                // 40–60, which is window x 160–240, y 120–180.
                region.GenRectangle2(50, 100, 0, 20, 10);
                HRegion small = new HRegion();
                small.GenRectangle2(20, 40, 0, 5, 5);

                v.Render.SetColor("green");
                v.Render.DispObj(region, true, true);
                // The whole centre square is green, so this call fills the region.
                Assert.Equal(0, v.Count(new Rectangle(195, 145, 10, 10), c => c != Color.FromArgb(0, 128, 0)));

                v.Render.SetColor("red");
                // This call draws an outline: red lies on the left edge near x 70, the inside at
                // (81, 61) still shows the image, and the green fill is kept.
                v.Render.DispObj((HObject)small, false);
                Assert.True(v.Count(new Rectangle(68, 45, 6, 34), c => c == Color.FromArgb(255, 0, 0)) > 20);
                Assert.NotNull(v.ImagePixelAt(81, 61));
                Assert.Equal(0, v.Count(new Rectangle(195, 145, 10, 10), c => c != Color.FromArgb(0, 128, 0)));

                // The contour replaces the earlier drawings: the centre shows the image again and
                // the small outline is gone, while the border is drawn red at x 160.
                v.Render.DispXld(region.GenContourRegionXld("border"));
                Assert.Equal(new Point(100, 50), v.ImagePixelAt(200, 150));
                Assert.True(v.Count(new Rectangle(158, 130, 6, 40), c => c == Color.FromArgb(255, 0, 0)) > 30);
                Assert.Equal(0, v.Count(new Rectangle(68, 45, 6, 34), c => c == Color.FromArgb(255, 0, 0)));
            });
        }

        [Fact]
        public void DisposeObjReleasesImageGraphicsAndSubImagesTwice()
        {
            Viewer.Run(v =>
            {
                HImage image = Viewer.Image(200, 100);
                v.Show(image);
                HRegion region = new HRegion();
                region.GenCircle(50, 50, 10);
                v.Render.AddShowObject(new ObjectItem(region));
                SmallInfo small = new SmallInfo { Rect = new HRegion() };
                small.Rect.GenRectangle2(10, 10, 0, 5, 5);
                SmallInfoMap row = new SmallInfoMap();
                row.SmallInfos.Add(small);
                v.Render.SmallsByRow = new Dictionary<int, SmallInfoMap> { { 1, row } };
                v.Render.SetHImage(image, true, true);
                // These are read after the first call; the second SetHImage must release them.
                HImage original = v.Field<HImage>("_oImage"), secondary = v.Field<HImage>("_sImage");
                v.Render.SetHImage(image, true, true);
                Assert.False(original.IsInitialized() || secondary.IsInitialized());

                // Releases the image, the show objects and the small rectangles and clears both
                // references; the repeated call must not throw.
                v.Render.DisposeObj();
                Assert.False(image.IsInitialized());
                Assert.False(region.IsInitialized());
                Assert.False(small.Rect.IsInitialized());
                Assert.Null(v.Render.SmallsByRow);
                Assert.Null(v.Render.RectRegion);
                v.Render.DisposeObj();
            });
        }
    }
}
