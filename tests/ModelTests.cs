/*
 * Checks values read from the shipped settings file, that an absent file loads as a configuration
 * without products, and dragging an ROI by its centre handle.
 */
using Sense.Algorithm.CSP;
using Xunit;

namespace Sense.Algorithm.Tests
{
    public class ModelTests
    {
        [Fact]
        public void SettingsFileIsShippedAndAMissingOneGivesAnEmptyConfiguration()
        {
            ProductInfo product = AppCfg.Cfg.GetProduct(AppCfg.Cfg.setProductID);
            Assert.Equal(0, product.OKClassID());
            Assert.Equal(100, product.GetPos(1).CropWidth);
            Assert.Null(product.GetDefectByID(7));
            Assert.Empty(AppCfg.Load("missing.xml").Products);
        }

        [Fact]
        public void RoiCentreHandleMovesTheWholeRectangle()
        {
            // The centre handle (100, 50) is 5 from (100, 55); dragging it to (120, 60) shifts the
            // corners (40, 20) and (160, 80) by (20, 10).
            ROI roi = new ROI(20, 40, 80, 160);
            Assert.Equal(5, roi.distToClosestHandle(100, 55), 3);
            roi.moveByHandle(120, 60);
            Assert.Equal(0, roi.distToClosestHandle(60, 30), 3);
            Assert.Equal(0, roi.distToClosestHandle(180, 90), 3);
        }
    }
}
