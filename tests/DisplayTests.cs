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
                Assert.Null(v.ImagePixelAt(200, 30));
                Assert.Equal(new Point(100, 50), v.ImagePixelAt(200, 150));
                Assert.Equal(new Point(0, 0), v.ImagePixelAt(0, 51));
                Assert.Null(v.ImagePixelAt(200, 270));

                v.Render.SetShowImageType(ShowImageType.Fill);
                Assert.Equal(new Point(100, 10), v.ImagePixelAt(200, 30));
                Assert.Equal(new Point(199, 99), v.ImagePixelAt(399, 299));
            });
        }
    }
}
