/*
 * Describes a configured product: its defect classes, of which one may be flagged OK, and its
 * positions with the size for cropping small images. ProductInfo looks each of them up by ID.
 */
using System.Collections.Generic;
using System.Linq;

namespace Sense.Algorithm.CSP
{
    /// <summary>
    /// 缺陷类别
    /// </summary>
    public class DefectClass
    {
        public int ID;

        public string DefectName;

        /// <summary>
        /// 是否是OK类别
        /// </summary>
        public bool IsOK;
    }

    /// <summary>
    /// 位置(工位)参数
    /// </summary>
    public class PosInfo
    {
        public int ID;

        /// <summary>
        /// 小图裁剪宽度
        /// </summary>
        public int CropWidth;

        /// <summary>
        /// 小图裁剪高度
        /// </summary>
        public int CropHeight;
    }

    /// <summary>
    /// 产品参数
    /// </summary>
    public class ProductInfo
    {
        public int id;

        public List<DefectClass> Defects = new List<DefectClass>();

        public List<PosInfo> Positions = new List<PosInfo>();

        /// <summary>
        /// OK类别的ID, 没有时为-1
        /// </summary>
        public int OKClassID()
        {
            // The first class with IsOK set wins, so any further OK classes are ignored.
            DefectClass ok = Defects.FirstOrDefault(d => d.IsOK);
            return ok == null ? -1 : ok.ID;
        }

        public PosInfo GetPos(int pos)
        {
            // Null when no position has that ID, so the result must be checked before CropWidth or
            // CropHeight is read.
            return Positions.FirstOrDefault(p => p.ID == pos);
        }

        public DefectClass GetDefectByID(int id)
        {
            // Null when no class has that ID; among duplicates only the first is found.
            return Defects.FirstOrDefault(d => d.ID == id);
        }
    }
}
