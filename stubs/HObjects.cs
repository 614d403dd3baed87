// Stand-in for HALCON's .NET library (HalconDotNet): the object, tuple and operator types the
// project calls, with plain working geometry. HALCON itself can't be had here (no registry
// serves it and its runtime needs a licence).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace HalconDotNet
{
    /// <summary>
    /// What an object holds: a Bitmap (image), a RegionShape (region) or a List of PointF[]
    /// (contours, x = column, y = row). Objects made from one another share it.
    /// </summary>
    internal class HObjectData
    {
        public object Value;
    }

    public class HObject : IDisposable
    {
        internal HObjectData data = new HObjectData();

        public bool IsInitialized()
        {
            return data.Value != null;
        }

        /// <summary>
        /// Drops what the object holds; a second call does nothing. A window that showed it keeps
        /// its picture.
        /// </summary>
        public void Dispose()
        {
            data.Value = null;
        }
    }

    public class HalconException : Exception
    {
        public HalconException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A rotated rectangle (half lengths Length1 along Phi, Length2 across) or a circle; pixels
    /// are counted by their centres.
    /// </summary>
    internal class RegionShape
    {
        public static readonly RegionShape Empty = new RegionShape();

        public double Row, Column, Phi, Length1, Length2;
        public bool IsCircle;

        public bool Contains(double row, double column)
        {
            if (this == Empty) return false;
            double dr = row - Row, dc = column - Column;
            if (IsCircle) return dr * dr + dc * dc <= Length1 * Length1 + 1e-9;
            double along = dc * Math.Cos(Phi) - dr * Math.Sin(Phi);
            double across = dc * Math.Sin(Phi) + dr * Math.Cos(Phi);
            return Math.Abs(along) <= Length1 + 1e-9 && Math.Abs(across) <= Length2 + 1e-9;
        }

        public PointF[] Outline()
        {
            if (this == Empty) return new PointF[0];
            if (IsCircle)
            {
                int n = Math.Max(16, (int)(2 * Math.PI * Length1));
                return Enumerable.Range(0, n).Select(i => new PointF(
                    (float)(Column + Length1 * Math.Cos(2 * Math.PI * i / n)),
                    (float)(Row + Length1 * Math.Sin(2 * Math.PI * i / n)))).ToArray();
            }
            double c = Math.Cos(Phi), s = Math.Sin(Phi);
            return new[] { 1, -1 }.SelectMany(a => new[] { a, -a }.Select(b => new PointF(
                (float)(Column + a * Length1 * c + b * Length2 * s),
                (float)(Row - a * Length1 * s + b * Length2 * c)))).ToArray();
        }
    }

    public class HRegion : HObject
    {
        public HRegion()
        {
        }

        /// <summary>
        /// The same region as obj, not a copy.
        /// </summary>
        public HRegion(HObject obj)
        {
            data = obj.data;
        }

        internal RegionShape Shape
        {
            get { return data.Value as RegionShape ?? RegionShape.Empty; }
        }

        public void GenEmptyRegion()
        {
            data.Value = RegionShape.Empty;
        }

        public void GenRectangle2(double row, double column, double phi, double length1, double length2)
        {
            data.Value = new RegionShape { Row = row, Column = column, Phi = phi, Length1 = length1, Length2 = length2 };
        }

        public void GenCircle(double row, double column, double radius)
        {
            data.Value = new RegionShape { Row = row, Column = column, Length1 = radius, IsCircle = true };
        }

        /// <summary>
        /// The number of pixels whose centres lie in the region.
        /// </summary>
        public int Area
        {
            get
            {
                PointF[] outline = Shape.Outline();
                if (outline.Length == 0) return 0;
                int area = 0, top = (int)Math.Floor(outline.Min(p => p.Y)) - 1, bottom = (int)Math.Ceiling(outline.Max(p => p.Y)) + 1;
                int left = (int)Math.Floor(outline.Min(p => p.X)) - 1, right = (int)Math.Ceiling(outline.Max(p => p.X)) + 1;
                for (int r = top; r <= bottom; r++)
                    for (int c = left; c <= right; c++)
                        if (Shape.Contains(r, c)) area++;
                return area;
            }
        }

        /// <summary>
        /// Distances from a point to the nearest and farthest point of the region; 0 and the
        /// farthest for a point inside.
        /// </summary>
        public void DistancePr(double row, double column, out double distanceMin, out double distanceMax)
        {
            PointF[] outline = Shape.Outline();
            if (outline.Length == 0) throw new HalconException("DistancePr: empty region");
            distanceMax = outline.Max(p => Math.Sqrt((p.X - column) * (p.X - column) + (p.Y - row) * (p.Y - row)));
            if (Shape.Contains(row, column))
            {
                distanceMin = 0;
                return;
            }
            distanceMin = double.MaxValue;
            for (int i = 0; i < outline.Length; i++)
            {
                PointF a = outline[i], b = outline[(i + 1) % outline.Length];
                double dx = b.X - a.X, dy = b.Y - a.Y;
                double t = Math.Max(0, Math.Min(1, ((column - a.X) * dx + (row - a.Y) * dy) / (dx * dx + dy * dy)));
                double ex = a.X + t * dx - column, ey = a.Y + t * dy - row;
                distanceMin = Math.Min(distanceMin, Math.Sqrt(ex * ex + ey * ey));
            }
        }

        public HXLDCont GenContourRegionXld(string mode)
        {
            HXLDCont contour = new HXLDCont();
            PointF[] outline = Shape.Outline();
            contour.data.Value = new List<PointF[]> { outline.Concat(outline.Take(1)).ToArray() };
            return contour;
        }

        public HRegion Clone()
        {
            HRegion copy = new HRegion();
            copy.data.Value = data.Value;
            return copy;
        }
    }

    public class HXLDCont : HObject
    {
        /// <summary>
        /// Copies number contours from the 1-based index on; -1 takes all the rest.
        /// </summary>
        public HXLDCont CopyObj(int index, int number)
        {
            List<PointF[]> contours = (List<PointF[]>)data.Value;
            HXLDCont copy = new HXLDCont();
            copy.data.Value = contours.Skip(index - 1).Take(number < 0 ? contours.Count : number).ToList();
            return copy;
        }
    }

    public class HImage : HObject
    {
        internal HImage()
        {
        }

        public HImage(string fileName)
        {
            using (Image file = Image.FromFile(fileName))
            {
                data.Value = new Bitmap(file);
            }
        }

        internal Bitmap Bitmap
        {
            get { return (Bitmap)data.Value; }
        }

        public void GetImageSize(out int width, out int height)
        {
            width = Bitmap.Width;
            height = Bitmap.Height;
        }

        public void GetImageSize(out HTuple width, out HTuple height)
        {
            GetImageSize(out int w, out int h);
            width = w;
            height = h;
        }

        public HImage Clone()
        {
            HImage copy = new HImage();
            copy.data.Value = new Bitmap(Bitmap);
            return copy;
        }
    }

    public class HTuple
    {
        internal readonly double[] Values;

        public HTuple(params double[] values)
        {
            Values = values;
        }

        public HTuple TupleConcat(HTuple tuple)
        {
            return new HTuple(Values.Concat(tuple.Values).ToArray());
        }

        public static implicit operator HTuple(double value)
        {
            return new HTuple(value);
        }

        public static explicit operator long(HTuple tuple)
        {
            return (long)tuple.Values[0];
        }

        public static HTuple operator *(HTuple tuple, double factor)
        {
            return new HTuple(tuple.Values.Select(v => v * factor).ToArray());
        }
    }

    public static class HOperatorSet
    {
        public static void GetImageSize(HObject image, out HTuple width, out HTuple height)
        {
            new HImage { data = image.data }.GetImageSize(out width, out height);
        }

        public static void SetPart(HWindow window, HTuple row1, HTuple column1, HTuple row2, HTuple column2)
        {
            window.SetPart(row1.Values[0], column1.Values[0], row2.Values[0], column2.Values[0]);
        }
    }
}
