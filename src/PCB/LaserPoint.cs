namespace Sense.Algorithm.PCB
{
    /// <summary>
    /// 激光点
    /// </summary>
    public class LaserPoint
    {
        /// <summary>
        /// 匹配到的像素行
        /// </summary>
        public double MatchRow;

        /// <summary>
        /// 匹配到的像素列
        /// </summary>
        public double MatchColumn;

        /// <summary>
        /// 是否找到
        /// </summary>
        public bool IsFound;

        /// <summary>
        /// Label坐标
        /// </summary>
        public int LabelX;

        public int LabelY;

        /// <summary>
        /// 激光(物理)坐标
        /// </summary>
        public double PhysicRow;

        public double PhysicColumn;
    }
}
