using System.Data;
using System.ComponentModel;

namespace MapControl
{
    #region 地图枚举
    /// <summary>
    /// 地图操作类型枚举
    /// OperationMap has a case for every value from 0 to 21; any other int cast to MapMethod
    /// does nothing there. The Description text is only a label.
    /// </summary>
    public enum MapMethod
    {
        [Description("刷新地图")]
        RefreshMap = 0,
        [Description("全图")]
        MapFullView = 1,
        [Description("平移")]
        Pan = 2,
        [Description("拉框放大")]
        PullFrameZoomIn = 3,
        [Description("拉框缩小")]
        PullFrameZoomOut = 4,
        [Description("放大")]
        ZoomIn = 5,
        [Description("缩小")]
        ZoomOut = 6,
        [Description("设置默认视野")]
        SetDefaultView = 7,
        [Description("获取默认视野")]
        GetDefaultView = 8,
        [Description("测距")]
        Rule = 9,
        [Description("区域查车")]
        LookUp = 10,
        [Description("绘制标注")]
        AddMark = 11,
        [Description("标注显示")]
        ShowMark = 12,
        [Description("标注隐藏")]
        HideMark = 13,
        [Description("绘制线路")]
        AddLine = 14,
        [Description("线路显示")]
        ShowLine = 15,
        [Description("线路隐藏")]
        HideLine = 16,
        [Description("绘制矩形区域")]
        AddRect = 17,
        [Description("绘制多边形区域")]
        AddPolygon = 18,
        [Description("绘制圆形区域")]
        AddCircle = 19,
        [Description("区域显示")]
        ShowRect = 20,
        [Description("区域隐藏")]
        HideRect = 21,
    }

    public enum MapCoordinateType
    {
        /// <summary>
        /// 无法识别的坐标
        /// </summary>
        UNKNOWN = 0,
        /// <summary>
        /// GPS设备获取的角度坐标，wgs84坐标
        /// </summary>
        GPS_ANGLE = 1,
        /// <summary>
        /// GPS获取的米制坐标、sogou地图所用坐标
        /// </summary>
        GPS_METER_OR_SOGOU = 2,
        /// <summary>
        /// google地图、soso地图、aliyun地图、mapabc地图和amap地图所用坐标
        /// </summary>
        GOOGLE_SOSO_ALIYUN_MAPABC_AMAP = 3,
        /// <summary>
        /// google地图、aliyun地图、mapabc地图和amap地图所用坐标的墨卡托投影坐标
        /// </summary>
        GOOGLE_SOSO_ALIYUN_MAPABC_AMAP_METER = 4,
        /// <summary>
        /// 百度地图采用的经纬度坐标
        /// </summary>
        BAIDU = 5,
        /// <summary>
        /// 百度地图采用的墨卡托投影坐标
        /// </summary>
        BAIDU_METER = 6,
        /// <summary>
        /// mapbar地图所用坐标
        /// </summary>
        MAPBAR = 7,
        /// <summary>
        /// 51地图所用坐标
        /// </summary>
        _51 = 8
    }

    /// <summary>
    /// The codes are not contiguous: 0 and 1, then 21, 22, 24 and 25. Compare with the named
    /// members rather than numeric ranges.
    /// </summary>
    public enum CoordTransStatus
    {
        OK = 0,
        INTERNAL_ERROR = 1,
        FROM_ILLEGAL = 21,
        TO_ILLEGAL = 22,
        COORDS_ILLEGAL = 24,
        COORDS_COUNT_ILLEGAL = 25
    }
    #endregion
}
