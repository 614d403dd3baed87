using HalconDotNet;
using System.Collections.Generic;

namespace Sense.Algorithm.CSP
{
    /// <summary>
    /// 一张小图的检测结果
    /// </summary>
    public class SmallInfo
    {
        /// <summary>
        /// 小图中心行
        /// </summary>
        public double Row;

        /// <summary>
        /// 小图中心列
        /// </summary>
        public double Column;

        /// <summary>
        /// 小图在大图上的区域
        /// </summary>
        public HRegion Rect;

        /// <summary>
        /// 小图的缺陷类别ID
        /// </summary>
        public int defectID;

        /// <summary>
        /// 小图的缺陷数据
        /// </summary>
        public string defectData;

        /// <summary>
        /// 小图上的缺陷
        /// </summary>
        public List<FlawInfo> Flaws = new List<FlawInfo>();

        /// <summary>
        /// 预检缺陷 按通道、过渡区域、缺陷索引 [c][t][d]
        /// </summary>
        public List<List<List<List<PreFlawInfo>>>> PreFlaws = new List<List<List<List<PreFlawInfo>>>>();
    }

    /// <summary>
    /// 一行小图
    /// </summary>
    public class SmallInfoMap
    {
        public List<SmallInfo> SmallInfos = new List<SmallInfo>();

        /// <summary>
        /// 释放小图的区域
        /// </summary>
        public void Dispose()
        {
            foreach (SmallInfo small in SmallInfos)
            {
                small.Rect?.Dispose();
            }
        }
    }

    /// <summary>
    /// 小图上的一个缺陷
    /// </summary>
    public class FlawInfo
    {
        /// <summary>
        /// 图像通道
        /// </summary>
        public int imgChannel;

        /// <summary>
        /// 缺陷类别ID
        /// </summary>
        public int defectID;

        /// <summary>
        /// 区域ID
        /// </summary>
        public int regionID;

        /// <summary>
        /// 区域内的缺陷索引
        /// </summary>
        public int defectIndex;

        /// <summary>
        /// 缺陷描述
        /// </summary>
        public string desc;
    }

    /// <summary>
    /// 预检缺陷
    /// </summary>
    public class PreFlawInfo
    {
    }
}
