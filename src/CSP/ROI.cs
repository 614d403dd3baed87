/*
 * Keeps a rectangle in image coordinates and lets a pointer edit it. distToClosestHandle picks the
 * handle nearest a point and moveByHandle moves that handle, so they are called in that order.
 * draw shows the rectangle as a region.
 */
using HalconDotNet;
using System;

namespace Sense.Algorithm.CSP
{
    /// <summary>
    /// 矩形ROI, 由左上角和右下角给出; 手柄为四个角点和中心点。x为列, y为行
    /// </summary>
    public class ROI
    {
        private double row1, col1, row2, col2;

        //当前手柄 0..3 角点, 4 中心
        private int activeHandle = 4;

        public ROI(double row1, double col1, double row2, double col2)
        {
            this.row1 = row1;
            this.col1 = col1;
            this.row2 = row2;
            this.col2 = col2;
        }

        /// <summary>
        /// The order fixes the handle indices: 0 (col1,row1), 1 (col2,row1), 2 (col2,row2), 3
        /// (col1,row2), 4 the centre; moveByHandle's cases depend on it.
        /// </summary>
        private double[][] Handles()
        {
            return new[]
            {
                new[] { col1, row1 }, new[] { col2, row1 }, new[] { col2, row2 }, new[] { col1, row2 },
                new[] { (col1 + col2) / 2, (row1 + row2) / 2 }
            };
        }

        /// <summary>
        /// 到最近手柄的距离, 并把它设为当前手柄
        /// </summary>
        public double distToClosestHandle(double x, double y)
        {
            double[][] handles = Handles();
            double min = double.MaxValue;
            for (int i = 0; i < handles.Length; i++)
            {
                double dist = Math.Sqrt((handles[i][0] - x) * (handles[i][0] - x) + (handles[i][1] - y) * (handles[i][1] - y));
                // Strict < keeps the lower index on ties, so a corner beats the centre. Example:
                // rows 20..80, columns 40..160 and point (170, 90) pick handle 2 at (160, 80), at
                // distance about 14.1.
                if (dist < min)
                {
                    min = dist;
                    activeHandle = i;
                }
            }
            return min;
        }

        /// <summary>
        /// 把当前手柄移到(x, y): 角点改变大小, 中心移动整个矩形
        /// </summary>
        public void moveByHandle(double x, double y)
        {
            switch (activeHandle)
            {
                // A corner can be moved past the opposite one, leaving row1 > row2 or col1 > col2.
                case 0: col1 = x; row1 = y; break;
                case 1: col2 = x; row1 = y; break;
                case 2: col2 = x; row2 = y; break;
                case 3: col1 = x; row2 = y; break;
                default:
                    // Centre move: the offset from the current centre is added to all four edges,
                    // so the size is kept. Moving centre (100, 50) to (110, 60) shifts every edge
                    // by 10.
                    double dx = x - (col1 + col2) / 2, dy = y - (row1 + row2) / 2;
                    col1 += dx; col2 += dx; row1 += dy; row2 += dy;
                    break;
            }
        }

        public void draw(HWindow window)
        {
            HRegion rect = new HRegion();
            // Angle 0 with half lengths; Math.Abs keeps them non-negative when the corners are
            // swapped.
            rect.GenRectangle2((row1 + row2) / 2, (col1 + col2) / 2, 0, Math.Abs(col2 - col1) / 2, Math.Abs(row2 - row1) / 2);
            window.DispObj(rect);
            rect.Dispose();
        }
    }
}
