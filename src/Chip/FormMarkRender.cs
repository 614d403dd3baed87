/*
 * A WinForms user control that hosts a HALCON window and shows one large image with zoom, pan and
 * overlays. The visible part of the image is kept in _renderRect as fractions of the image size.
 * The wheel and drag handlers change that rectangle, and SetHImage turns it into a SetPart call
 * before it redraws the image, the yellow ROI border, graphics items, texts, laser point labels
 * and the drawn ROI. Each mouse handler maps the cursor to an image row and column the same way.
 * Mode flags then decide what happens: placing a gray ROI, raising events, previewing a brush or
 * eraser, or hit-testing small images. The Shift and Ctrl key flags change what a click or drag
 * does.
 */
using HalconDotNet;
using SunnyUI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Sense.Algorithm.CSP;

namespace Sense.Algorithm.Chip
{
    /// <summary>
    ///  大图预览
    /// </summary>
    [ToolboxItem(true)]
    public class FormMarkRender : UserControl
    {
        /// <summary>
        /// 是否能移动
        /// </summary>
        public bool CanMove { get; set; }
        /// <summary>
        /// 能不能用鼠标的滚轮缩放
        /// </summary>
        public bool CanWheel { get; set; }

        public bool CanPaint { get; set; }

        public bool NeedRestore { get; set; }

        public bool IsReducing { get; set; }

        /// <summary>
        /// Used as the circle radius and as both half-lengths of the square the eraser preview
        /// draws, so the default 2 gives a circle of radius 2 or a 4 by 4 square around the cursor.
        /// </summary>
        public double ReduceRadius { get; set; } = 2;
        /// <summary>
        /// Same role as ReduceRadius, but for the brush preview drawn in paint mode.
        /// </summary>
        public double PaintRadius { get; set; } = 2;
        /// <summary>
        /// Picks the brush and eraser shape: an axis-aligned square from GenRectangle2 with angle 0
        /// when true, a circle otherwise.
        /// </summary>
        public bool IsRect { get; set; } = false;

        /// <summary>
        /// Last brush preview region. It is replaced on every mouse move in paint mode, and DispObj
        /// draws it again while Shift is held during a paint stroke.
        /// </summary>
        private HRegion paint;
        /// <summary>
        /// Cleared at the start of each Ctrl-click hit test in small-image selection.
        /// </summary>
        List<HRegion> RoughRegion = new List<HRegion>();

        /// <summary>
        /// True from a left press in paint mode until the next mouse-up of either button; DispObj
        /// reads it together with Shift to overlay the brush.
        /// </summary>
        private bool _IsPaint { get; set; } = false;
        
        /// <summary>
        /// 显示
        /// </summary>
        public ShowImageType ShowImageType { get; set; }

        //缩放级别列表

        private const int DEFAULT_SCALE_INDEX = 9;
        /// <summary>
        /// Number of zoom levels. With DEFAULT_SCALE_INDEX 9, the levels run from 1.2^-9, about
        /// 0.19, at index 0 to 1.2^8, about 4.3, at index 17.
        /// </summary>
        private const int SCALE_MAX_COUNT = 18;
        /// <summary>
        /// Filled once in the constructor and read by the wheel handler, and by SetShowImageType
        /// when it keeps the current level.
        /// </summary>
        private float[] _scale_level;
        /// <summary>
        /// Current index into _scale_level. The wheel handler keeps it within 0..SCALE_MAX_COUNT-1,
        /// and a forced view change resets it to DEFAULT_SCALE_INDEX.
        /// </summary>
        private int _scale_index;



        private HWindowControl _hWin;

        /// <summary>
        /// Only flaws whose imgChannel equals this value are printed when a small image is picked.
        /// </summary>
        public int imgChannel { get; set; } = 1;
        /// <summary>
        /// 缩放图
        /// </summary>
        private HImage _hImage;

        /// <summary>
        /// Separate clones kept when SetHImage is called with isOImage or isSImage; each new clone
        /// disposes the previous one.
        /// </summary>
        private HImage _oImage;
        private HImage _sImage;
        /// <summary>
        /// Overlay items drawn by SetHImage after the image; AddShowObject replaces an item with
        /// the same Description.
        /// </summary>
        private List<ObjectItem> _lstGraphics;

        //显示的区域
        private RectangleF _renderRect;

        /// <summary>
        /// _renderRect holds the shown image part as fractions of image width and height, so
        /// 0,0,1,1 is the whole image and values outside 0..1 leave margins. _renderBaseRect is
        /// that rectangle at zoom factor 1 and is set by SetShowImageType.
        /// </summary>
        private RectangleF _renderBaseRect;

        /// <summary>
        /// _isMove marks an active pan. _oldPoint and _oldRect are the client point and the
        /// _renderRect captured on the left press; each move offsets from this snapshot, not from
        /// the previous move.
        /// </summary>
        private bool _isMove;
        private PointF _oldPoint;
        private RectangleF _oldRect;
        /// <summary>
        /// When true, the next SetHImage applies _defaultShowImageType instead of drawing with the
        /// current rectangle; it starts false and is set through IsFirst.
        /// </summary>
        private bool _isFirst;
        /// <summary>
        /// Holds a show type chosen by SetShowImageType while no image is loaded, so that the first
        /// display can apply it.
        /// </summary>
        private ShowImageType _defaultShowImageType;
        /// <summary>
        /// Selects which laser point coordinates SetHImage writes, and which flaw lists the Ctrl
        /// pick looks at.
        /// </summary>
        private ShowMarkType _defaultShowMarkType;
        private bool _mouseInter;
        /// <summary>
        /// Gray-value ROI placed by a left click in camera-config mode; SetHImage draws its border
        /// in yellow when its area is above zero.
        /// </summary>
        private HRegion rectRegion;


        /// <summary>
        /// Together with isMagic and isSelectSmall, this chooses what a left mouse-up does. They
        /// are tested in that order, so only the first true one acts.
        /// </summary>
        private bool isCamCfg;
        //图像是否放大
        private bool isMagic;
        //是否框选小图
        private bool isSelectSmall;
        //拖动标识小
        private int magicSize;
        //框选灰度值
        private double grayValue;
        //使用灰度值时ROI大小
        private double _ROIGraySize;

        /// <summary>
        /// Indices into PreFlaws by channel, transform and defect, used for the Pixel mark type;
        /// the constructor sets all three to 0.
        /// </summary>
        private int regionTransID;
        private int regionChannelID;
        private int regionDefectID;

        //小图draw
        private Dictionary<int, SmallInfoMap> smallsByRow;
        //临时Region记录
        HRegion tempRegion;
        /// <summary>
        /// tempRegion and tempXLD hold copies kept by DispXld or DispObj when isStay is set; a
        /// later call with bClear disposes them.
        /// </summary>
        HXLDCont tempXLD;

        /// <summary>
        /// Gives callers direct access to the hosted HALCON window, which SetColor and the display
        /// methods draw into.
        /// </summary>
        public HWindowControl HWin
        {
            get { return _hWin; }
            set { _hWin = value; }
        }
        private HRegion paintRegion;

        /// <summary>
        /// KeyDown sets these for Ctrl and Shift, and any key release clears both. Ctrl opens the
        /// detail dialog on a pick, and Shift blocks panning and handle drags.
        /// </summary>
        bool isKeyCtrl;
        bool isShiftKey;

        public HRegion RectRegion
        {
            get => rectRegion;
            set => rectRegion = value;
        }

        public bool IsCamCfg
        {
            get => isCamCfg;
            set => isCamCfg = value;
        }

        /// <summary>
        /// Each point is labeled at its match row and column, in yellow when found and red
        /// otherwise.
        /// </summary>
        public List<PCB.LaserPoint> LaserPoints { get; set; } = new List<PCB.LaserPoint>();

        public List<TextItem> TextList { get; set; }

        public double GrayValue
        {
            get => grayValue;
            set => grayValue = value;
        }

        /// <summary>
        /// MagicDown gets a row, a column and a cancel flag: a left release in magnifier mode sends
        /// the image point with false, and a right press sends 1,1 with true. ReduceDown gets the
        /// image point of a left press in eraser mode, and PaintUp fires when a right release
        /// leaves paint mode.
        /// </summary>
        public event MagicMouseDown MagicDown;
        public event ReduceMouseDown ReduceDown;
        public event PaintMouseUp PaintUp;
        public event ProcMouseUp ProcUp;

        /// <summary>
        /// Position number passed to GetPos to get the crop size used to place the defect text of a
        /// picked small image.
        /// </summary>
        public int CurPos { get; set; } = 1;

        Sense.Algorithm.CSP.FFeatures features;
        
        public ROI DrawROI { get { return drawROI; } set { drawROI = value; } }
        public ProductInfo CurrProduct
        {
            // Looked up from AppCfg on every access, so it follows changes of setProductID.
            get => AppCfg.Cfg.GetProduct(AppCfg.Cfg.setProductID);
        }

        public void SetROI(ROI roi)
        {
            this.drawROI = roi;
        }

        /// <summary>
        /// Creates the HALCON window as a child and hooks its mouse and key events. It sets the
        /// zoom index to the default level and both rectangles to the full image, and turns panning
        /// and wheel zoom on. rectRegion starts empty so that SetHImage can test its area.
        /// </summary>
        public FormMarkRender()
        {
            isKeyCtrl = false;
            isShiftKey = false;
            InitializeComponent();

            _hWin = new HWindowControl();
            _hWin.Parent = this;
            _hWin.HMouseDown += _hWin_HMouseDown;
            _hWin.HMouseWheel += HWindowControl_HMouseWheel;
            _hWin.HMouseMove += _hWin_HMouseMove;
            _hWin.HMouseUp += _hWin_HMouseUp;
            _hWin.MouseLeave += _hWin_MouseLeave;
            _hWin.HalconWindow.SetDraw("margin");
            _hWin.HalconWindow.SetColored(12);
            _hWin.KeyDown += _hWin_KeyDown;
            _hWin.KeyUp += _hWin_KeyUp;


            //级别 DEFAULT_SCALE_INDEX 为1, 越小越放大
            _scale_level = Enumerable.Range(0, SCALE_MAX_COUNT).Select(i => (float)Math.Pow(1.2, i - DEFAULT_SCALE_INDEX)).ToArray();
            _scale_index = DEFAULT_SCALE_INDEX;

            isCamCfg = false;
            isMagic = false;
            magicSize = 0;


            rectRegion = new HRegion();
            rectRegion.GenEmptyRegion();
            grayValue = 0;

            _renderRect = new RectangleF(0, 0, 1.0f, 1.0f);
            ////判断依据
            _renderBaseRect = new RectangleF(0, 0, 1.0f, 1.0f);

            this.CanMove = true;
            this.CanWheel = true;

            // OriginSizeRate keeps the image aspect ratio; the same value is stored as the default
            // for the first display.
            ShowImageType = ShowImageType.OriginSizeRate;
            this.NeedRestore = false;
            _defaultShowImageType = ShowImageType.OriginSizeRate;
            // Half-side of the square ROI placed in camera-config mode, so 20 gives a 40 by 40
            // pixel square.
            _ROIGraySize = 20;
            _defaultShowMarkType = ShowMarkType.Label;
            IsReducing = false;

            this.regionTransID = 0;
            this.regionChannelID = 0;
            this.regionDefectID = 0;
            this.CanPaint = false;
            RoughRegion.Clear();
            // The product id followed by a slash; with no current product the value is just the
            // slash.
            modelPath = CurrProduct?.id + "/";

        }

        /// <summary>
        /// 释放对象及空间
        /// </summary>
        public void DisposeObj()
        {
            // Releases every HALCON object this control holds and nulls the fields, so a second
            // call disposes nothing more. This includes _hImage, which SetHImage stores by
            // reference, so an image passed to SetHImage is disposed here too.
            if (paint != null)
            {
                paint.Dispose();
                paint = null;
            }
            if (_hImage != null)
            {
                _hImage.Dispose();
                _hImage = null;
            }
            if (_oImage != null)
            {
                _oImage.Dispose();
                _oImage = null;
            }
            if (_sImage != null)
            {
                _sImage.Dispose();
                _sImage = null;
            }
            // List entries are disposed and set to null but stay in the list; SetHImage skips null
            // entries.
            if (_lstGraphics != null && _lstGraphics.Count > 0)
            {
                for (int i = 0; i < _lstGraphics.Count; i++)
                {
                    if (_lstGraphics[i] != null)
                    {
                        if (_lstGraphics[i].Object != null)
                        {
                            _lstGraphics[i].Object.Dispose();
                            _lstGraphics[i].Object = null;
                        }
                        _lstGraphics[i] = null;
                    }
                }
            }
            if (rectRegion != null)
            {
                rectRegion.Dispose();
                rectRegion = null;
            }
            if (smallsByRow != null && smallsByRow.Count > 0)
            {
                // Keys are walked as 1..Count, so the dictionary must use consecutive keys
                // starting at 1, as the mouse-up pick also expects; the indexer throws on a
                // missing key.
                for (int i = 1; i < SmallsByRow.Count + 1; i++)
                {
                    if (SmallsByRow[i] != null)
                    {
                        SmallsByRow[i].Dispose();
                        SmallsByRow[i] = null;
                    }
                }
                SmallsByRow.Clear();
                SmallsByRow = null;

            }
            if (tempRegion != null)
            {
                tempRegion.Dispose();
                tempRegion = null;
            }
        }



        /// <summary>
        /// 按键抬起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _hWin_KeyUp(object sender, KeyEventArgs e)
        {
            // Any key release clears both modifier flags and turns panning back on, even while
            // another key is still held.
            isKeyCtrl = false;
            isShiftKey = false;
            this.CanMove = true;
        }
        /// <summary>
        /// 按键按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _hWin_KeyDown(object sender, KeyEventArgs e)
        {
            // Shift turns panning off until a key is released, so left drags do not move the view;
            // Ctrl only sets a flag that the small-image pick reads.
            if (e.KeyCode == Keys.ControlKey)
            {
                isKeyCtrl = true;
            }
            else if (e.KeyCode == Keys.ShiftKey)
            {
                this.CanMove = false;
                isShiftKey = true;

            }
        }
        public double ROIGraySize
        {
            get => _ROIGraySize;
            set => _ROIGraySize = value;
        }


        public List<ObjectItem> LstGraphics
        {
            get => _lstGraphics;
            set => _lstGraphics = value;
        }

        public bool IsMagic
        {
            get => isMagic;
            set => isMagic = value;
        }

        public int MagicSize
        {
            get => magicSize;
            set => magicSize = value;
        }


        public List<SmallInfo> MarkSmall { get; set; }

        public bool IsSelectSmall
        {
            get => isSelectSmall;
            set => isSelectSmall = value;
        }

        public Dictionary<int, SmallInfoMap> SmallsByRow
        {
            get => smallsByRow;
            set => smallsByRow = value;
        }

        private void _hWin_MouseLeave(object sender, EventArgs e)
        {
            // Leaving the window ends the pan marker; mousePressed keeps its value until the next
            // release.
            _isMove = false;
        }
        private void _hWin_HMouseUp(object sender, HMouseEventArgs e)
        {
            // Mouse-up does nothing until an image is set. The press flag is cleared before the
            // mode checks, so no later move drags a handle or pans.
            if (_hImage == null) return;

            if (_isMove)
            {
                _isMove = false;
            }
            mousePressed = false;

            // A left release handles the click modes; a right release leaves eraser and paint
            // modes.
            if (e.Button == MouseButtons.Left)
            {
                if (isCamCfg || isMagic || isSelectSmall)
                {
                    int widthWin = _hWin.WindowSize.Width;
                    int heightWin = _hWin.WindowSize.Height;

                    Point mousePos = Control.MousePosition; //屏幕坐标
                    Point point = this._hWin.PointToClient(mousePos);   //客户端坐标
                    double mouseY = point.Y; double mouseX = point.X;//控件坐标
                    // Same mapping as mouse-down: the window fraction is scaled into _renderRect.
                    // With an 800 pixel wide window, the cursor at 400 and a rectangle at X 0.25
                    // and width 0.5, px becomes 0.25 + 0.5 * 0.5 = 0.5, which on a 2000 pixel wide
                    // image is column 1000.
                    double px = mouseX / widthWin;
                    double py = mouseY / heightWin;

                    px = _renderRect.X + _renderRect.Width * px;
                    py = _renderRect.Y + _renderRect.Height * py;
                    // A point outside the image, for example in a margin left by OriginSizeRate,
                    // ends the handler here, before _IsPaint is cleared.
                    if (px < 0 || px > 1 || py < 0 || py > 1)
                    {
                        System.Console.Write("超限");
                        return;
                    }

                    // 屏幕坐标

                    // 图像坐标
                    _hImage.GetImageSize(out int srcWidth, out int srcHeight);

                    //重新定位
                    int newRow = (int)(py * srcHeight);
                    // Truncation to int gives the pixel the point falls in.
                    int newCol = (int)(px * srcWidth);

                    //数值小图选中对象的坐标数据
                    if (isCamCfg)
                    {
                        // Angle 0 with equal half-lengths gives an axis-aligned square centered on
                        // the clicked pixel; SetHImage shows it on the next redraw.
                        rectRegion.GenRectangle2(newRow, newCol, 0, _ROIGraySize, _ROIGraySize);
                    }
                    else if (isMagic)
                    {
                        // The false flag tells the listener this is a pick, not a cancel; nothing
                        // is sent when no one listens.
                        if (MagicDown != null)
                        {
                            MagicDown(newRow, newCol, false);
                        }
                    }
                    else if (isSelectSmall)
                    {
                        // Rows are read by keys 1..Count, and each row's small images in order;
                        // isBreak stops both scans after the first hit.
                        if (smallsByRow != null && smallsByRow.Count > 0)
                        {
                            bool isBreak = false;
                            for (int i = 1; i <= smallsByRow.Count; i++)
                            {
                                if (isBreak) break;
                                List<SmallInfo> smallInfos = smallsByRow[i].SmallInfos;
                                bool isOut = false;
                                for (int j = 0; j < smallInfos.Count; j++)
                                {
                                    if (isOut) break;
                                    double dis = 1000, phi = 0;
                                    bool flag = false;
                                    if (isKeyCtrl)
                                    {
                                        // With Ctrl held, the flaw lists that match the mark type
                                        // are looked at; flag stays false here, so the detail
                                        // dialog below can open.
                                        RoughRegion.Clear();
                                        if (smallInfos[j].Flaws.Count > 0 && _defaultShowMarkType == ShowMarkType.Label)
                                        {
                                            foreach (FlawInfo flaw in smallInfos[j].Flaws)
                                            {
                                            }
                                        }
                                        if (!flag && smallInfos[j].PreFlaws.Count > 0 && _defaultShowMarkType == ShowMarkType.Pixel)
                                        {
                                            // regionTransID is 1-based here, as the -1 index
                                            // shows, so 0 names no region and is skipped.
                                            if (smallInfos[j].PreFlaws.Count > regionChannelID && regionTransID > 0 && smallInfos[j].PreFlaws[regionChannelID].Count >= regionTransID
                                                && smallInfos[j].PreFlaws[regionChannelID][regionTransID - 1].Count > regionDefectID)
                                            {
                                                foreach (PreFlawInfo flaw in smallInfos[j].PreFlaws[regionChannelID][regionTransID - 1][regionDefectID])
                                                {
                                                }
                                            }
                                        }
                                    }
                                    if (smallInfos[j].Rect != null)
                                    {
                                        // DistancePr gives the smallest distance from the point to
                                        // the region, which is 0 when the point lies inside it, so
                                        // dis == 0 is the hit test. dis starts at 1000, so an item
                                        // without a Rect never matches.
                                        smallInfos[j].Rect.DistancePr(newRow, newCol, out dis, out phi);
                                        if (dis == 0)
                                        {
                                            // The view is redrawn first so that an earlier
                                            // highlight goes away, and then the hit rectangle is
                                            // drawn in orange red on top.
                                            SetHImage(_hImage);
                                            SetColor("orange red");

                                            DispObj(smallInfos[j].Rect);

                                            // Items of the OK class only get the outline; other
                                            // classes also get a text line.
                                            if (smallInfos[j].defectID != CurrProduct.OKClassID())
                                            {
                                                // The text starts half a crop above and left of the
                                                // item's center, 10 rows lower. For a crop 200 high
                                                // and 100 wide around row 500, column 300, it starts
                                                // at row 410, column 250.
                                                _hWin.HalconWindow.SetTposition((int)smallInfos[j].Row - CurrProduct.GetPos(CurPos).CropHeight / 2 + 10, (int)smallInfos[j].Column - CurrProduct.GetPos(CurPos).CropWidth / 2);

                                                DefectClass classification = CurrProduct.GetDefectByID(smallInfos[j].defectID);
                                                if (classification != null)
                                                {
                                                    // Only the first flaw of the shown channel is
                                                    // written, because the break stops after it; if none
                                                    // matches, a known class gets no text.
                                                    if (smallInfos[j].Flaws.Count > 0)
                                                    {
                                                        foreach (FlawInfo flaw in smallInfos[j].Flaws)
                                                        {
                                                            if (flaw.imgChannel == imgChannel)
                                                            {
                                                                var curClassification = CurrProduct.GetDefectByID(flaw.defectID);
                                                                string name = curClassification == null ? "未知" : curClassification.DefectName;

                                                                _hWin.HalconWindow.WriteString("Level类别:" + classification.DefectName+ "|Current类别:"
                                                                    +name+",通道" + flaw.imgChannel + ",区域:" + flaw.regionID +
                                                                    ",缺陷:" + flaw.defectIndex + "," + flaw.desc);

                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    _hWin.HalconWindow.WriteString("未知," + smallInfos[j].defectData);
                                                }
                                                // Ctrl-click opens a modal detail window for the
                                                // picked item and then clears the Ctrl flag, so the
                                                // next click needs Ctrl pressed again.
                                                if (isKeyCtrl && !flag)
                                                {
                                                    var fshow = new FSingleImage();
                                                    fshow.RefreshData(smallInfos[j]);
                                                    fshow.ShowDialog();

                                                    isKeyCtrl = false;
                                                }

                                            }
                                            // A hit ends both the row scan and the item scan.
                                            isBreak = true;
                                            break;
                                        }
                                    }
                                    // Shift-click shows a folder dialog once per release, clears
                                    // the Shift flag and ends the scan of the current row.
                                    if (isShiftKey)
                                    {
                                        FolderBrowserDialog openFeatureDialog = new FolderBrowserDialog();
                                        if (openFeatureDialog.ShowDialog() != DialogResult.Cancel)
                                        {
                                            String localFilePath = openFeatureDialog.SelectedPath.ToString();
                                        }
                                        isShiftKey = false;
                                        break;
                                    }
                                }
                            }
                        }

                    }
                }
                // Any left release ends a paint stroke, so DispObj stops drawing the brush
                // overlay.
                if (_IsPaint) _IsPaint = false;
            }
            else if (e.Button == MouseButtons.Right)
            {
                //鼠标右击取消橡皮擦状态
                if (IsReducing)
                {
                    // Leaving eraser mode turns panning back on; leaving paint mode tells
                    // listeners through PaintUp.
                    IsReducing = false;
                    CanMove = true;
                }

                if (_IsPaint) _IsPaint = false;
                //鼠标右击取消当前画笔
                if (CanPaint)
                {
                    CanPaint = false;
                    if (PaintUp != null)
                    {
                        PaintUp();
                    }
                }
            }
        }

        private void _hWin_HMouseMove(object sender, HMouseEventArgs e)
        {
            // Each move maps the cursor to an image row and column like mouse-down. It then does
            // at most one thing, tested in this order: drag a ROI handle or pan while the left
            // button is down without Shift, preview the eraser, or preview the brush.
            if (_hImage == null) return;
            if (IsMagic)
                _hWin.Cursor = System.Windows.Forms.Cursors.Hand;
            else
                _hWin.Cursor = System.Windows.Forms.Cursors.Default;
            int widthWin = _hWin.WindowSize.Width;
            int heightWin = _hWin.WindowSize.Height;
            Point mousePos = Control.MousePosition; //屏幕坐标
            Point point = this._hWin.PointToClient(mousePos);   //客户端坐标
            double mouseY = point.Y; double mouseX = point.X;//控件坐标
            double px = mouseX / widthWin;
            double py = mouseY / heightWin;

            //截取细节图时的坐标
            px = _renderRect.X + _renderRect.Width * px;
            py = _renderRect.Y + _renderRect.Height * py;

            // Out-of-image positions do nothing, so previews and drags pause while the cursor is
            // in a margin.
            if (px < 0 || px > 1 || py < 0 || py > 1)
            {
                return;
            }

            // Row and column are truncated to int, so fractional positions round toward zero.
            _hImage.GetImageSize(out int srcWidth, out int srcHeight);
            int newRow = (int)(py * srcHeight);
            int newColumn = (int)(px * srcWidth);

            if (_hImage != null && mousePressed && !isShiftKey)
            {
                try
                {

                    // isDraw was set on the press when a ROI handle was close enough; the handle
                    // then follows the cursor in image coordinates.
                    if (isDraw)
                    {
                        drawROI.moveByHandle(newColumn, newRow);
                    }
                    else if (CanMove)
                    {
                        // Panning turns the pixel drag since the press into a fraction of the
                        // window, then of the shown width, and moves the rectangle the other way
                        // so the image follows the cursor. Dragging 100 pixels right in an 800
                        // pixel window at width 0.5 lowers X by 0.125 * 0.5 = 0.0625.
                        float offsetX = point.X - _oldPoint.X;
                        float offsetY = point.Y - _oldPoint.Y;

                        float renderX = (offsetX / _hWin.WindowSize.Width);
                        float renderY = (offsetY / _hWin.WindowSize.Height);

                        //放大级别时的偏差
                        float levelOffsetX = renderX * _renderRect.Width;
                        float levelOffsetY = renderY * _renderRect.Height;
                        //设置目前FrameRenderRect的值
                        _renderRect.X = _oldRect.X - levelOffsetX;
                        _renderRect.Y = _oldRect.Y - levelOffsetY;
                    }

                    // Redraws with the new rectangle or the moved handle.
                    SetHImage(_hImage);


                }
                catch (HalconException ex)
                {
                    Console.WriteLine(ex);
                }
            }
            else if (_hImage != null && IsReducing)
            {
                // The image is redrawn first to wipe the previous preview, and then the new
                // outline is drawn.
                SetHImage(_hImage);
                // A new eraser region is made on every move and disposed once it is shown.
                HRegion reduceRegion = new HRegion();

                reduceRegion.GenEmptyRegion();
                if (IsRect)
                {
                    reduceRegion.GenRectangle2(newRow, newColumn, 0, ReduceRadius, ReduceRadius);
                }
                else
                {
                    reduceRegion.GenCircle(newRow, newColumn, ReduceRadius);
                }
                _hWin.HalconWindow.SetColor("yellow");
                _hWin.HalconWindow.DispObj(reduceRegion);
                reduceRegion.Dispose();
                // SetColored(12) restores the multi-color mode the constructor set, so later
                // overlays are not all yellow.
                _hWin.HalconWindow.SetColored(12);

                System.Console.WriteLine("橡皮擦位置：x:" + newColumn + ",y:" + newRow);
            }
            else if (_hImage != null && CanPaint)
            {
                System.Console.WriteLine("画笔位置：x:" + newColumn + ",y:" + newRow);
                SetHImage(_hImage);
                // The brush region replaces the field on each move and the old one is disposed.
                // The last region stays available so DispObj can redraw it.
                paint?.Dispose();
                paint = new HRegion();
                paint.GenEmptyRegion();
                if (IsRect)
                {
                    paint.GenRectangle2(newRow, newColumn, 0, PaintRadius, PaintRadius);
                }
                else
                {
                    paint.GenCircle(newRow, newColumn, PaintRadius);
                }
                _hWin.HalconWindow.SetColor("yellow");
                _hWin.HalconWindow.DispObj(paint);
                _hWin.HalconWindow.SetColored(12);
            }
        }

        /// <summary>
        /// Returns 0 when the drawn ROI has a handle closer than 25 to the point, else -1. minDist
        /// starts at 10000, so the tolerance is the real limit. Arguments are column then row, and
        /// with no ROI the result is -1.
        /// </summary>
        private int mouseDownAction(double imgX, double imgY)
        {
            double dist;
            double minDist = 10000;
            double distTolerance = 25;
            int minIdx = -1;

            if (drawROI != null)
            {
                dist = drawROI.distToClosestHandle(imgX, imgY);
                if (dist < minDist && dist < distTolerance)
                {
                    minDist = dist;
                    minIdx = 0;                   
                }
            }
            return minIdx;
        }

        ~FormMarkRender()
        {
            // Unhooks the mouse handlers added in the constructor.
            _hWin.Refresh();
            _hWin.HMouseDown -= _hWin_HMouseDown;
            _hWin.HMouseWheel -= HWindowControl_HMouseWheel;
            _hWin.HMouseMove -= _hWin_HMouseMove;
            _hWin.HMouseUp -= _hWin_HMouseUp;
            _hWin.MouseLeave -= _hWin_MouseLeave;
        }

        /// <summary>
        /// Set on a left press with an image and cleared on any release; while it is true, moves
        /// drag a handle or pan.
        /// </summary>
        bool mousePressed = false;
        /// <summary>
        /// ROI that SetHImage draws in thick dashed lines, set through DrawROI or SetROI; its
        /// handles are hit-tested on each left press.
        /// </summary>
        Sense.Algorithm.CSP.ROI drawROI;
        private void _hWin_HMouseDown(object sender, HMouseEventArgs e)
        {
            // OnMouseClick is raised with null event arguments, so handlers of this control's
            // MouseClick must not read them.
            this.OnMouseClick(null);

            int widthWin = _hWin.WindowSize.Width;
            int heightWin = _hWin.WindowSize.Height;
            Point mousePos = Control.MousePosition; //屏幕坐标
            Point point = this._hWin.PointToClient(mousePos);   //客户端坐标
            double mouseY = point.Y; double mouseX = point.X;//控件坐标
            double px = mouseX / widthWin;
            double py = mouseY / heightWin;

            //截取细节图时的坐标
            px = _renderRect.X + _renderRect.Width * px;
            py = _renderRect.Y + _renderRect.Height * py;

            // Unlike mouse-up, an out-of-image point only logs here; the left-button branch still
            // computes a row and column, which then lie outside the image.
            if (px < 0 || px > 1 || py < 0 || py > 1)
            {
                System.Console.Write("超限");
            }
            if (e.Button == MouseButtons.Right)
            {
                // While DrawRectangle1 runs, the right button belongs to HALCON's drawing, so the
                // menu stays closed. Otherwise the check marks are synced to the current show and
                // mark types before the menu opens.
                if (!this.IsDrawing)
                {
                    if (ShowImageType == ShowImageType.Fill)
                    {
                        menFill.CheckState = CheckState.Checked;
                        menOriginSizeRate.CheckState = CheckState.Unchecked;
                    }
                    else
                    {
                        menOriginSizeRate.CheckState = CheckState.Checked;
                        menFill.CheckState = CheckState.Unchecked;
                    }

                    menLabel.CheckState = _defaultShowMarkType == ShowMarkType.Label ? CheckState.Checked : CheckState.Unchecked;
                    menPixel.CheckState = _defaultShowMarkType == ShowMarkType.Pixel ? CheckState.Checked : CheckState.Unchecked;

                    menReal.CheckState = _defaultShowMarkType == ShowMarkType.Real ? CheckState.Checked : CheckState.Unchecked;

                    contextMenuStrip1.Show(this, point);
                }

                // Any right press leaves magnifier mode and sends MagicDown a cancel with the
                // dummy position 1,1.
                isMagic = false;
                if (MagicDown != null)
                {
                    MagicDown(1, 1, true);
                }

            }
            else if (e.Button == MouseButtons.Left && _hImage != null)
            {
                _hImage.GetImageSize(out int srcWidth, out int srcHeight);

                int newRow = (int)(py * srcHeight);
                int newColumn = (int)(px * srcWidth);


                // The handle hit test decides between handle drag and pan. A hit sets isDraw and
                // turns panning off; a miss sets CanMove true again, overriding the value Shift
                // left, although the move handler checks Shift itself.
                this.mousePressed = true;
                int mode = mouseDownAction(newColumn, newRow);
                isDraw = mode == 0;
                CanMove = mode != 0;

                // Eraser mode reports the press point through ReduceDown, paint mode starts a
                // stroke, and otherwise the pan snapshot is taken; only the first matching case
                // runs.
                if (IsReducing)
                {
                    if (ReduceDown != null) ReduceDown(newRow, newColumn);
                }
                else if (CanPaint)
                {
                    _IsPaint = true;
                }
                else if (CanMove)
                {
                    _oldPoint = this._hWin.PointToClient(mousePos);
                    _oldRect = _renderRect;
                    _isMove = true;
                }
            }

        }
        /// <summary>
        /// 滚轮模块
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HWindowControl_HMouseWheel(object sender, HMouseEventArgs e)
        {
            // Zooms around the cursor: the rectangle size becomes the base size times the new
            // level, and its corner shifts so that the image point under the cursor stays in
            // place.
            if (_hImage != null && _hImage.IsInitialized() && this.CanWheel)
            {
                try
                {
                    int widthWin = _hWin.WindowSize.Width;
                    int heightWin = _hWin.WindowSize.Height;


                    Point mousePos = Control.MousePosition; //屏幕坐标
                    Point point = this._hWin.PointToClient(mousePos);   //客户端坐标
                    double mouseY = point.Y; double mouseX = point.X;//控件坐标
                    double px = mouseX / widthWin;
                    double py = mouseY / heightWin;

                    //滚动的方向
                    if (e.Delta < 0)
                    {
                        // Scrolling down raises the index and scrolling up lowers it. _scale_level
                        // holds SCALE_MAX_COUNT ascending levels, set in the constructor.
                        _scale_index++;
                    }
                    else
                    {
                        _scale_index--;
                    }

                    // The index is clamped to 0..SCALE_MAX_COUNT-1. At either end the method
                    // returns before the rectangle changes, so the view stays put.
                    if (_scale_index < 0)
                    {
                        _scale_index = 0;
                        return;
                    }

                    if (_scale_index >= SCALE_MAX_COUNT)
                    {
                        _scale_index = SCALE_MAX_COUNT - 1;
                        return;
                    }


                    //放大级别RECT
                    float currRenderRectWidth = _renderRect.Width;
                    float currRenderRectHeight = _renderRect.Height;


                    // The level multiplies the base rectangle, not the current one, so repeated
                    // steps do not compound and each index always gives the same size.
                    _renderRect.Width = _renderBaseRect.Width * _scale_level[_scale_index];
                    _renderRect.Height = _renderBaseRect.Height * _scale_level[_scale_index];

                    //偏移量
                    float offsetX = currRenderRectWidth - _renderRect.Width;
                    float offsetY = currRenderRectHeight - _renderRect.Height;

                    // The size change is split in the ratio of the cursor's window fraction.
                    // Zooming in from index 9 to 8 takes width 1 to 1/1.2, about 0.833; with the
                    // cursor at mid-window, X grows by 0.167 * 0.5, about 0.083, so the center
                    // stays the center.
                    double offsetNewX = offsetX * px;
                    double offsetNewY = offsetY * py;

                    _renderRect.X += (float)offsetNewX;
                    _renderRect.Y += (float)offsetNewY; 
                    SetHImage(_hImage);
                }
                catch (HalconException ex)
                {
                    Console.WriteLine(ex);

                }
            }

        }
        /// <summary>
        /// 设置颜色
        /// </summary>
        /// <param name="sColor"></param>
        public void SetColor(string sColor)
        {
            this.HWin.HalconWindow.SetColor(sColor);
        }

        /// <summary>
        /// Draws one contour over the image. bClear clears the window, redraws the current image
        /// with the part already set and drops any kept region, so earlier overlays from SetHImage
        /// disappear. isFill only sets a 3 pixel line width, and isStay keeps a copy in tempXLD.
        /// Exceptions are logged to the console.
        /// </summary>
        public void DispXld(HXLDCont ObjXld, bool bClear = true, bool isFill = false, bool isStay = false)
        {
            try
            {
                if (bClear)
                {
                    _hWin.HalconWindow.ClearWindow();

                    if (_hImage != null)
                    {
                        _hWin.HalconWindow.DispObj(_hImage);
                    }
                    if (tempRegion != null)
                    {
                        tempRegion.Dispose();
                        tempRegion = null;
                    }
                    tempXLD?.Dispose();

                }
                if (isStay)
                {
                    tempXLD = ObjXld.CopyObj(1, -1);
                }
                if (isFill)
                {
                    _hWin.HalconWindow.SetLineWidth(3);
                }
                else
                {
                    _hWin.HalconWindow.SetLineWidth(1);
                }
                _hWin.HalconWindow.DispObj(ObjXld);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }

        }
    /// <summary>
    /// 显示HRegion
    /// </summary>
    /// <param name="ObjVal">待显示的Obj</param>
    /// <param name="bClear">是否清除残留</param>
    /// <param name="isFill">是否绘制填充</param>
    /// <param name="isStay">是否分开</param>
    public void DispObj(HRegion ObjVal, bool bClear = true, bool isFill = false, bool isStay = false)
        {
            // Clears the same way as DispXld. isFill switches the draw mode between fill and
            // margin, and the mode stays set for later drawing. isStay keeps a clone in
            // tempRegion. While Shift is held during a paint stroke, the last brush region is
            // drawn on top in yellow. Exceptions are caught and ignored.
            try
            {
                if (bClear)
                {
                    _hWin.HalconWindow.ClearWindow();

                    if (_hImage != null)
                    {
                        _hWin.HalconWindow.DispObj(_hImage);
                    }
                    if (tempRegion != null)
                    {
                        tempRegion.Dispose();
                        tempRegion = null;
                    }
                    tempXLD?.Dispose();

                }
                if (isFill)
                {
                    _hWin.HalconWindow.SetDraw("fill");
                }
                else
                {
                    _hWin.HalconWindow.SetDraw("margin");
                }
                if (isStay)
                {
                    tempRegion = ObjVal.Clone();
                }
                _hWin.HalconWindow.DispObj(ObjVal);
                if (isShiftKey && _IsPaint)
                {
                    _hWin.HalconWindow.SetColor("yellow");
                    _hWin.HalconWindow.DispObj(paint);
                }
                
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Variant for any HALCON object; with isStay the object is wrapped as an HRegion to be
        /// kept in tempRegion.
        /// </summary>
        public void DispObj(HObject ObjVal, bool bClear = true, bool isFill = false, bool isStay = false)
        {
            try
            {
                if (bClear)
                {
                    _hWin.HalconWindow.ClearWindow();

                    if (_hImage != null)
                    {
                        _hWin.HalconWindow.DispObj(_hImage);
                    }
                    if (tempRegion != null)
                    {
                        tempRegion.Dispose();
                        tempRegion = null;
                    }

                }
                if (isFill)
                {
                    _hWin.HalconWindow.SetDraw("fill");
                }
                else
                {
                    _hWin.HalconWindow.SetDraw("margin");
                }
                if (isStay)
                {
                    tempRegion = new HRegion(ObjVal);
                }
                _hWin.HalconWindow.DispObj(ObjVal);
                if (isShiftKey && _IsPaint)
                {
                    _hWin.HalconWindow.SetColor("yellow");
                    _hWin.HalconWindow.DispObj(paint);
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void ItemAll_MouseMove(object sender, MouseEventArgs e)
        {
            _mouseInter = true;
        }


        private void ItemAll_MouseLeave(object sender, EventArgs e)
        {
            _mouseInter = false;
        }

        private void ItemAll_MouseEnter(object sender, EventArgs e)
        {
            _mouseInter = true;
        }





        /// <summary>
        /// Main redraw. The given image becomes the current one by reference, and the optional
        /// flags also store clones. On the first call after IsFirst is set, it applies the default
        /// show type, which sets the rectangles and calls back here once. Otherwise it sets the
        /// window part from _renderRect and draws the image, ROI border, graphics items, texts,
        /// laser labels and ROI in that order, so later ones cover earlier ones.
        /// </summary>
        public void SetHImage(HImage imgGrab, bool isOImage = false, bool isSImage = false)
        {
            try
            {
                // A null image returns at once, so redraw calls made before any image is set do
                // nothing.
                if (imgGrab == null)
                    return;
                _hImage = imgGrab;
                if (isOImage)
                {
                    // The clones are independent of the caller's image; the previous clone is
                    // disposed first.
                    _oImage?.Dispose();
                    _oImage = imgGrab.Clone();
                }
                if (isSImage)
                {
                    _sImage?.Dispose();
                    _sImage = imgGrab.Clone();
                }

                _hWin.HalconWindow.ClearWindow();
                if (_hImage != null && _hImage.IsInitialized())
                {

                    if (_isFirst)
                    {
                        _isFirst = false;

                        //设置默认图像显示类型
                        SetShowImageType(_defaultShowImageType);
                    }
                    else
                    {

                        HOperatorSet.GetImageSize(_hImage, out HTuple imageWidth, out HTuple imageHeight);

                        _hWin.HalconWindow.SetPaint("default");
                        // A rectangle with an infinite edge stops the redraw after the window was
                        // cleared, which leaves it blank.
                        if (float.IsInfinity(_renderRect.Top) || float.IsInfinity(_renderRect.Left) || float.IsInfinity(_renderRect.Bottom) || float.IsInfinity(_renderRect.Right))
                        {
                            return;
                        }
                        // SetPart takes row1, column1, row2, column2, so Top and Bottom scale by
                        // height and Left and Right by width. On an image 2000 wide and 1000 high,
                        // a rectangle at 0.25, 0.25 with size 0.5 by 0.5 shows rows 250 to 750 and
                        // columns 500 to 1500.
                        HOperatorSet.SetPart(_hWin.HalconWindow, imageHeight * _renderRect.Top, imageWidth * _renderRect.Left,
                                         imageHeight * _renderRect.Bottom, imageWidth * _renderRect.Right);
                        _hWin.HalconWindow.DispObj(imgGrab);


                        HXLDCont RectContour = null;
                        // Only a non-empty region is drawn; its border contour is made, shown and
                        // disposed on each redraw.
                        if (rectRegion != null && rectRegion.Area > 0)
                        {
                            RectContour = rectRegion.GenContourRegionXld("border");

                            _hWin.HalconWindow.SetColor("yellow");
                            _hWin.HalconWindow.DispObj(RectContour);
                            RectContour.Dispose();
                        }

                        if (LstGraphics != null && LstGraphics.Count > 0)
                        {
                            _hWin.HalconWindow.SetColor("red");
                            foreach (ObjectItem obj in LstGraphics)
                            {
                                if (obj != null)
                                {
                                    if (obj.Object != null && obj.Object.IsInitialized())
                                    {
                                        _hWin.HalconWindow.SetColor(obj.Color);
                                        _hWin.HalconWindow.SetDraw(obj.Draw);
                                        // Dotted items use a 6 on, 6 off dash pattern; the empty
                                        // tuple sets solid lines back so the style does not carry
                                        // over to the next item.
                                        if (obj.IsDot)
                                        {
                                            _hWin.HalconWindow.SetLineStyle(new HTuple(6).TupleConcat(6).TupleConcat(6).TupleConcat(6));
                                        }
                                        else
                                        {
                                            _hWin.HalconWindow.SetLineStyle(new HTuple());
                                        }
                                        _hWin.HalconWindow.SetLineWidth(1);
                                        _hWin.HalconWindow.DispObj(obj.Object);
                                    }
                                    // A message is written at the item's row and column even when
                                    // its object is missing.
                                    if (!string.IsNullOrEmpty(obj.Message))
                                    {
                                        _hWin.HalconWindow.SetColor(obj.Color);
                                        _hWin.HalconWindow.SetTposition(obj.Row, obj.Column);
                                        _hWin.HalconWindow.WriteString(obj.Message);
                                    }

                                }
                            }
                        }
                        // Text positions are given in image rows and columns of the current part,
                        // so the texts move with pan and zoom.
                        if (TextList != null && TextList.Count > 0)
                        {
                            foreach (TextItem text in TextList)
                            {
                                _hWin.HalconWindow.SetColor(text.Color);
                                _hWin.HalconWindow.SetTposition(text.Row, text.Col);
                                _hWin.HalconWindow.WriteString(text.Msg);
                            }
                        }
                        if (LaserPoints != null && LaserPoints.Count > 0)
                        {
                            foreach (PCB.LaserPoint laserPoint in LaserPoints)
                            {
                                _hWin.HalconWindow.SetTposition((int)laserPoint.MatchRow, (int)laserPoint.MatchColumn);
                                if (laserPoint.IsFound)
                                {
                                    _hWin.HalconWindow.SetColor("yellow");
                                }
                                else
                                {
                                    _hWin.HalconWindow.SetColor("red");
                                }

                                // Label mode writes the label coordinates, Pixel the match row and
                                // column, and Real the physical values with three decimals.
                                switch (this.DefaultShowMarkType)
                                {
                                    case ShowMarkType.Label:
                                        _hWin.HalconWindow.WriteString($"{laserPoint.LabelX},{laserPoint.LabelY}");
                                        break;
                                    case ShowMarkType.Pixel:
                                        _hWin.HalconWindow.WriteString($"{laserPoint.MatchRow},{laserPoint.MatchColumn}"); //像素坐标
                                        break;
                                    case ShowMarkType.Real:
                                        _hWin.HalconWindow.WriteString(laserPoint.PhysicRow.ToString("0.000") + "," + laserPoint.PhysicColumn.ToString("0.000"));
                                        break;
                                }

                            }
                        }

                        // The ROI is drawn last, dashed at width 3, and the width then goes back
                        // to 1; the dash style stays set afterwards.
                        if (drawROI != null)
                        {
                            _hWin.HalconWindow.SetDraw("margin");
                            _hWin.HalconWindow.SetLineWidth(3);
                            _hWin.HalconWindow.SetLineStyle(new HTuple(6).TupleConcat(6).TupleConcat(6).TupleConcat(6));
                            drawROI.draw(_hWin.HalconWindow);
                            _hWin.HalconWindow.SetLineWidth(1);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
            }

        }

        /// <summary>
        /// Appends without checking for duplicates, then redraws.
        /// </summary>
        public void AddShowObjects(List<ObjectItem> objs)
        {
            if (LstGraphics == null)
            {
                LstGraphics = new List<ObjectItem>();
            }
            LstGraphics.AddRange(objs);
            SetHImage(_hImage);
        }

        public void AddShowObject(ObjectItem obj)
        {
            if (LstGraphics == null)
            {
                LstGraphics = new List<ObjectItem>();
            }
            // Replaces the first item with the same Description, so repeated calls update one
            // overlay; two items with a null Description count as the same, and the removed item
            // is not disposed here.
            ObjectItem ret = LstGraphics.FirstOrDefault(o => o.Description == obj.Description);
            if (ret != null)
            {
                LstGraphics.Remove(ret);
            }
            LstGraphics.Add(obj);
            SetHImage(_hImage);
        }

        public ShowMarkType DefaultShowMarkType
        {
            get => _defaultShowMarkType;
            set => _defaultShowMarkType = value;
        }

        /// <summary>
        /// Turns off wheel zoom and sets IsDrawing so a right press does not open the menu, then
        /// lets the user draw a yellow rectangle through HALCON. The corners come back in image
        /// coordinates once the user finishes, and then the flags and colors are restored.
        /// </summary>
        public void DrawRectangle1(out double row1, out double column1, out double row2, out double column2)
        {
            this.CanWheel = false;
            this.IsDrawing = true;

            this._hWin.HalconWindow.SetColor("yellow");
            _hWin.HalconWindow.DrawRectangle1(out row1, out column1, out row2, out column2);

            this.IsDrawing = false;

            this._hWin.HalconWindow.SetColored(12);

            this.CanWheel = true;
        }

        /// <summary>
        /// The On resize.
        /// </summary>
        /// <param name="e">The e<see cref="EventArgs"/>.</param>
        protected override void OnResize(EventArgs e)
        {
            // Keeps the HALCON window one pixel smaller than the control and recomputes the base
            // rectangle for the new aspect ratio without resetting the zoom level.
            base.OnResize(e);

            if (this.Width <= 0 || this.Height <= 0)
            {
                return;
            }

            _hWin?.SetBounds(0, 0, this.Width - 1, this.Height - 1);

            if (_hImage != null && _hImage.IsInitialized())
            {
                //图片显示类型
                SetShowImageType(this.ShowImageType, false);

            }

        }
        /// <summary>
        /// Sets the base rectangle for the chosen type, derives the render rectangle from it and
        /// redraws. Fill stretches the whole image over the window, while OriginSizeRate widens one
        /// axis so the image keeps its aspect ratio and sits centered. With isForceChangedLevel the
        /// zoom returns to the default level; without it the current level is kept.
        /// </summary>
        public void SetShowImageType(ShowImageType type, bool isForceChangedLevel = true)
        {
            this.ShowImageType = type;

            if (_hImage != null && _hImage.IsInitialized())
            {
                if (type == ShowImageType.Fill)
                {
                    _renderBaseRect = new RectangleF(0, 0, 1.0f, 1.0f);

                    //强制改变级别
                    if (isForceChangedLevel)
                    {
                        _renderRect = new RectangleF(0, 0, 1.0f, 1.0f);
                        _scale_index = DEFAULT_SCALE_INDEX;
                    }
                    else
                    {
                        //相当于当前级别*基础
                        _renderRect = new RectangleF(_renderRect.X, _renderRect.Y,
                            _renderBaseRect.Width * _scale_level[_scale_index], _renderBaseRect.Height * _scale_level[_scale_index]);
                    }
                }
                else
                {
                    float X, Y, Width, Height;

                    //屏幕比例
                    float screenRatio = (float)_hWin.WindowSize.Width / _hWin.WindowSize.Height;
                    //图片比例
                    _hImage.GetImageSize(out HTuple hv_Width, out HTuple hv_Height);
                    float imageRatio = (float)(long)hv_Width / (long)hv_Height;
                    //显示出来的图片基本大小
                    if (screenRatio > imageRatio)
                    {
                        // A window wider than the image keeps the full height and widens the shown
                        // range. A 1600 by 900 window, ratio about 1.78, with a square image gives
                        // width 1.78 and X = -0.39, so equal margins appear left and right.
                        Height = 1;
                        Width = 1 / imageRatio * screenRatio;
                        Y = 0;
                        X = -((Width - 1) / 2);
                    }
                    else
                    {

                        // A window narrower than the image keeps the full width and grows the
                        // height, centering the image vertically the same way.
                        Width = 1;
                        Height = imageRatio / screenRatio;
                        X = 0;
                        Y = -((Height - 1) / 2);
                    }
                    //保证默认显示等比例的级别的基本大小
                    _renderBaseRect = new RectangleF(X, Y, Width, Height);

                    //强制改变级别
                    if (isForceChangedLevel)
                    {
                        _renderRect = new RectangleF(X, Y, Width, Height);
                        _scale_index = DEFAULT_SCALE_INDEX;
                    }
                    else
                    {
                        //级别下的大小
                        float levelWidth = _renderBaseRect.Width * _scale_level[_scale_index];
                        float levelHeight = _renderBaseRect.Height * _scale_level[_scale_index];
                        // The current center is kept and the rectangle is resized to the level, so
                        // a resize does not shift the view.
                        _renderRect = new RectangleF(_renderRect.X + _renderRect.Width / 2 - levelWidth / 2,
                            _renderRect.Y + _renderRect.Height / 2 - levelHeight / 2, levelWidth, levelHeight);

                    }

                }

                this.SetHImage(_hImage);
            }
            else
            {
                // With no image, only the default is stored; it takes effect once IsFirst is set
                // and an image is shown.
                _defaultShowImageType = type;
            }
        }

        private void menOriginSizeRate_Click(object sender, EventArgs e)
        {
            SetShowImageType(ShowImageType.OriginSizeRate);
        }

        private void menFill_Click(object sender, EventArgs e)
        {
            SetShowImageType(ShowImageType.Fill);
        }



        private void menPixel_Click(object sender, EventArgs e)
        {
            // Mark type changes only relabel the laser points, so a redraw is enough and the view
            // stays the same.
            _defaultShowMarkType = ShowMarkType.Pixel;
            SetHImage(_hImage);
        }

        private void menReal_Click(object sender, EventArgs e)
        {
            _defaultShowMarkType = ShowMarkType.Real;
            SetHImage(_hImage);
        }

        private void menLabel_Click(object sender, EventArgs e)
        {
            _defaultShowMarkType = ShowMarkType.Label;
            SetHImage(_hImage);
        }


        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menFill = new System.Windows.Forms.ToolStripMenuItem();
            this.menOriginSizeRate = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menLabel = new System.Windows.Forms.ToolStripMenuItem();
            this.menPixel = new System.Windows.Forms.ToolStripMenuItem();
            this.menReal = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menFill,
            this.menOriginSizeRate,
            this.toolStripSeparator1,
            this.menLabel,
            this.menPixel,
            this.menReal});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(156, 120);
            // 
            // menFill
            // 
            this.menFill.Name = "menFill";
            this.menFill.Size = new System.Drawing.Size(155, 22);
            this.menFill.Text = "填充";
            this.menFill.Click += new System.EventHandler(this.menFill_Click);
            // 
            // menOriginSizeRate
            // 
            this.menOriginSizeRate.Name = "menOriginSizeRate";
            this.menOriginSizeRate.Size = new System.Drawing.Size(155, 22);
            this.menOriginSizeRate.Text = "原比例";
            this.menOriginSizeRate.Click += new System.EventHandler(this.menOriginSizeRate_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(152, 6);
            // 
            // menLabel
            // 
            this.menLabel.Name = "menLabel";
            this.menLabel.Size = new System.Drawing.Size(155, 22);
            this.menLabel.Text = "显示Label坐标";
            this.menLabel.Click += new System.EventHandler(this.menLabel_Click);
            // 
            // menPixel
            // 
            this.menPixel.Name = "menPixel";
            this.menPixel.Size = new System.Drawing.Size(155, 22);
            this.menPixel.Text = "显示像素坐标";
            this.menPixel.Click += new System.EventHandler(this.menPixel_Click);
            // 
            // menReal
            // 
            this.menReal.Name = "menReal";
            this.menReal.Size = new System.Drawing.Size(155, 22);
            this.menReal.Text = "显示激光坐标";
            this.menReal.Click += new System.EventHandler(this.menReal_Click);
            // 
            // FormMarkRender
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "FormMarkRender";
            this.Size = new System.Drawing.Size(175, 212);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem menFill;
        private ToolStripMenuItem menOriginSizeRate;
        private ToolStripMenuItem menLabel;
        private ToolStripMenuItem menPixel;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem menReal;

        /// <summary>
        /// True only while DrawRectangle1 runs; the right-press handler reads it to keep the menu
        /// closed.
        /// </summary>
        public bool IsDrawing { get; set; }
        public bool ShowResult { get => showResult; set => showResult = value; }
        /// <summary>
        /// Set it to true before showing a new image, so that the next SetHImage applies the
        /// default show type and resets the zoom level.
        /// </summary>
        public bool IsFirst { get => _isFirst; set => _isFirst = value; }

        






        /// <summary>
        /// True when the last left press hit a ROI handle; moves then drag that handle instead of
        /// panning.
        /// </summary>
        bool isDraw = false;
        List<HXLDCont> ModelContours;
        private bool showResult = false;
        string modelPath;
    }

}
