using HalconDotNet;

namespace Sense.Algorithm.CSP
{
    /// <summary>
    /// Row and Col give where the text starts. The default colour here is "yellow", while
    /// ObjectItem defaults to "blue".
    /// </summary>
    public class TextItem
    {
        /// <summary>
        /// 文本行
        /// </summary>
        public int Row;

        /// <summary>
        /// 文本列
        /// </summary>
        public int Col;

        /// <summary>
        /// 文本的颜色 yellow red 
        /// </summary>
        public string Color;

        /// <summary>
        /// 需要显示的文本信息
        /// </summary>
        public string Msg;

        /// <summary>
        /// 展示文本的数据对象
        /// </summary>
        /// <param name="row">文本的行起始位置</param>
        /// <param name="col">文本的列起始位置</param>
        /// <param name="msg">需要显示的文本信息</param>
        /// <param name="color">文本的颜色 yellow red </param>
        public TextItem(int row, int col, string msg, string color = "yellow")
        {
            Row = row;
            Col = col;
            Msg = msg;
            Color = color;
        }
    }

    /// <summary>
    /// Holds either a HALCON object to draw or a text message placed at a row and column. Which
    /// constructor was used decides which fields are set.
    /// </summary>
    public class ObjectItem
    {
        /// <summary>
        /// 需要显示的Halcon对象
        /// </summary>
        public HObject Object;

        /// <summary>
        /// 需要显示的信息
        /// </summary>
        public string Message { get; set; } = string.Empty;

        /// <summary>
        /// 需要显示的对象的描述信息
        /// </summary>
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// 显示在那一行
        /// </summary>
        public int Row { get; set; } = 0;

        /// <summary>
        /// 显示在那一列
        /// </summary>
        public int Column { get; set; } = 0;

        /// <summary>
        /// 对象的颜色 red green yellow orange
        /// </summary>
        public string Color;

        /// <summary>
        /// 对象的绘画方式 fill 或者 margin
        /// </summary>
        public string Draw;

        /// <summary>
        /// 是否是显示一个点
        /// </summary>
        public bool IsDot = false;

        /// <summary>
        /// 展示Halcon对象
        /// </summary>
        /// <param name="hobj">需要显示的Halcon对象</param>
        /// <param name="color">需显示对象的颜色 默认blue</param>
        /// <param name="draw">对象的绘画方式 fill or margin</param>
        /// <param name="isDot">是否展示一个点 默认不展示</param>
        public ObjectItem(HObject hobj, string color = "blue", string draw = "margin", bool isDot = false)
        {
            // The reference is stored as given. Message and Description stay empty, and Row and
            // Column stay 0.
            Object = hobj;
            Color = color;
            Draw = draw;
            IsDot = isDot;
        }

        /// <summary>
        /// 展示文本信息
        /// </summary>
        /// <param name="message">需要展示的文本</param>
        /// <param name="row">行</param>
        /// <param name="column">列</param>
        /// <param name="color">颜色 green red</param>
        public ObjectItem(string message, int row, int column, string color = "blue")
        {
            // In this text form, Object and Draw stay null and IsDot stays false. Code consuming
            // an item must check Object before drawing it.
            Message = message;
            Row = row;
            Column = column;
            Color = color;
        }
    }
}
