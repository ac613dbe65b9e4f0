namespace MapControl.Entity
{
    /// <summary>
    /// 区域类
    /// Each shape in an area is stored twice: map coordinates for display and Real values for
    /// the device coordinates, as the comments below describe. Point lists are held as single
    /// strings in AreaPoints and AreaRealPoints, not as collections.
    /// </summary>
    public class AreaEntity
    {
        public int VehGroupID { get; set; }
        /// <summary>
        /// 区域Id
        /// </summary>
        public int AreaId { get; set; }
        /// <summary>
        /// 区域名称
        /// </summary>
        public string AreaName { get; set; }
        /// <summary>
        /// 区域点坐标
        /// </summary>
        public string AreaPoints { get; set; }
        /// <summary>
        /// 区域实际点坐标
        /// </summary>
        public string AreaRealPoints { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Mark { get; set; }
        /// <summary>
        /// 区域说明
        /// </summary>
        public string AreaCaption { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public string StartTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndTime { get; set; }
        /// <summary>
        /// 最高速度
        /// </summary>
        public int MaxSpeed { get; set; }
        /// <summary>
        /// 超限时间
        /// </summary>
        public int OverSpeedTime { get; set; }
        /// <summary>
        /// 总的点数
        /// </summary>
        public int ZongDingDianShu { get; set; }
        /// <summary>
        /// 区域类型
        /// </summary>
        public string AreaType { get; set; }
        /// <summary>
        /// 圆心点的百度坐标
        /// </summary>
        public double CircleLng { get; set; }
        /// <summary>
        /// Latitude of the circle centre, in the same map coordinates as CircleLng.
        /// </summary>
        public double CircleLat { get; set; }
        /// <summary>
        /// 半径
        /// </summary>
        public int CircleBanJing { get; set; }
        /// <summary>
        /// 圆心点的GPS坐标
        /// </summary>
        public double CircleRealLng { get; set; }
        /// <summary>
        /// GPS latitude paired with CircleRealLng.
        /// </summary>
        public double CircleRealLat { get; set; }
        /// <summary>
        /// 左下角的百度坐标
        /// </summary>
        public double LeftBottomLng { get; set; }
        /// <summary>
        /// Latitude of the lower-left corner in map coordinates. The extra "p" is part of the
        /// member name and must be used as written.
        /// </summary>
        public double LeftBottompLat { get; set; }
        /// <summary>
        /// 右上角的百度坐标
        /// </summary>
        public double RightTopLng { get; set; }
        /// <summary>
        /// Upper-right latitude, paired with RightTopLng in map coordinates.
        /// </summary>
        public double RightTopLat { get; set; }
        /// <summary>
        /// 左下角的GPS坐标
        /// </summary>
        public double LeftBottomRealLng { get; set; }
        /// <summary>
        /// GPS latitude paired with LeftBottomRealLng.
        /// </summary>
        public double LeftBottomRealLat { get; set; }
        /// <summary>
        /// 右上角的GPS坐标
        /// </summary>
        public double RightTopRealLng { get; set; }
        /// <summary>
        /// GPS latitude paired with RightTopRealLng.
        /// </summary>
        public double RightTopRealLat { get; set; }

        public string AreaXingZhi { get; set; }

    }

    /// <summary>
    /// Key point with a map pair (Lng, Lat) and a Real pair. ShowKeyPoint displays it under a line
    /// name that is passed separately.
    /// </summary>
    public class KeyPointEntity
    {
        /// <summary>
        /// 关键点Id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 关键点名称
        /// </summary>
        public string KeyPointName { get; set; }
        /// <summary>
        /// 关键点坐标
        /// </summary>
        public double Lng { get; set; }
        /// <summary>
        /// Latitude in map coordinates, paired with Lng.
        /// </summary>
        public double Lat { get; set; }
        /// <summary>
        /// 关键点实际点坐标
        /// </summary>
        public double RealLng { get; set; }
        /// <summary>
        /// Latitude paired with RealLng.
        /// </summary>
        public double RealLat { get; set; }
        /// <summary>
        /// 线宽
        /// </summary>
        public int LineWidth { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public string StartTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndTime { get; set; }
        /// <summary>
        /// 允许进入
        /// </summary>
        public bool JinRuKeyPoint { get; set; }
        /// <summary>
        /// 线路Id
        /// </summary>
        public int LineId { get; set; }
        /// <summary>
        /// 用户Id
        /// </summary>
        public int UserId { get; set; }
    }

    /// <summary>
    /// 线路信息类
    /// </summary>
    public class LineEntity
    {
        /// <summary>
        /// 线路Id
        /// </summary>
        public int LineId { get; set; }
        /// <summary>
        /// 线路名称
        /// </summary>
        public string LineName { get; set; }
        /// <summary>
        /// 线路说明
        /// </summary>
        public string LineCaption { get; set; }
        /// <summary>
        /// 是否手动切换路段
        /// </summary>
        public int ShouOrAutoLine { get; set; }
        /// <summary>
        /// 线路坐标
        /// </summary>
        public string Points { get; set; }
        /// <summary>
        /// Counterpart of Points in real coordinates, held as one string like Points.
        /// </summary>
        public string RealPoints {get;set;}
        /// <summary>
        /// 用户Id
        /// </summary>
        public int UserId { get; set; }

    }


    /// <summary>
    /// 路段相关
    /// </summary>
    public class LuDuanEntity
    {
        /// <summary>
        /// 路段ID
        /// </summary>
        public int LuDuanId { get; set; }
        /// <summary>
        /// 路段名称
        /// </summary>
        public string LuDuanName { get; set; }
        /// <summary>
        /// 进入与离开路段的标志（0-为进入点，1-离开点）
        /// </summary>
        public int LuDuanFlag { get; set; }
        /// <summary>
        /// 百度地图上点的位置Lng坐标
        /// </summary>
        public double PointLng { get; set; }
        /// <summary>
        /// 百度地图上点的位置Lat坐标
        /// </summary>
        public double PointLat { get; set; }
        /// <summary>
        /// 车辆定位的实际坐标lng
        /// </summary>
        public double RealPointLng { get; set; }
        /// <summary>
        /// 车辆定位的实际坐标Lat
        /// </summary>
        public double RealPointLat { get; set; }

        /// <summary>
        /// Times are kept as strings, not DateTime, so their format is whatever the producer
        /// writes.
        /// </summary>
        public string StartTime { get; set; }

        public string EndTime { get; set; }

        public int LuDuanWidth { get; set; }

        public int LuDuanMaxSpeed { get; set; }
    }

    /// <summary>
    /// Passed to MapHelper.InitMap. blng, blat and zoom use the same names as in PointEntity.
    /// </summary>
    public class MapConfigEntity
    {
        public int lang { get; set; }
        public string map_key { get; set; }
        public int is_get_address { get; set; }
        public double blng{get;set;}
        public double blat { get; set; }
        public int zoom { get; set; }
    }

    /// <summary>
    /// 经纬度信息
    /// </summary>
    public class PointEntity
    {
        /// <summary>
        /// 经度
        /// </summary>
        public double blng { get; set; }
        /// <summary>
        /// 纬度
        /// </summary>
        public double blat { get; set; }
        /// <summary>
        /// 缩放级别
        /// </summary>
        public int zoom { get; set; }
    }

    /// <summary>
    /// 地图标注类
    /// Lng/Lat and RealLng/RealLat carry the same comments below but are separate pairs. As in
    /// the other entities, one pair holds map coordinates and the other holds real coordinates.
    /// </summary>
    public class MarkerEntity
    {
        public int NewId { get; set; }
        /// <summary>
        /// 标注名（）
        /// </summary>
        public string MarkerName { get; set; }
        /// <summary>
        /// 经度
        /// </summary>
        public double Lng { get; set; }
        /// <summary>
        /// 纬度
        /// </summary>
        public double Lat { get; set; }
        /// <summary>
        /// 图标名称
        /// </summary>
        public string IconName { get; set; }
        /// <summary>
        /// 经度
        /// </summary>
        public double RealLng { get; set; }
        /// <summary>
        /// 纬度
        /// </summary>
        public double RealLat { get; set; }
        /// <summary>
        /// 车辆编号
        /// </summary>
        public int VehGroupID { get; set; }
        /// <summary>
        /// 标注联系人姓名
        /// </summary>
        public string LxrName { get; set; }
        /// <summary>
        /// 联系人性别
        /// </summary>
        public string LxrXB { get; set; }
        /// <summary>
        /// 联系人电话
        /// </summary>
        public string LxrTel { get; set; }
        /// <summary>
        /// 是否加油站或者停车场
        /// </summary>
        public int IsPKC { get; set; }
        /// <summary>
        /// 停车场编号
        /// </summary>
        public string No { get; set; }
        public string PosInfo { get; set; }
    }

    /// <summary>
    /// 车辆信息类 status = 1
    /// Passed to MoveToLocation and ClientTrack. Lng/Lat hold GPS coordinates and MapLng/MapLat
    /// the map ones; the two pairs are not interchangeable.
    /// </summary>
    public class VehicleEntity
    {
        public int No { get; set; }

        public string Cph {get;set;}

        public string PlateColor { get; set; }

        //图标的样式 box红色 unitWhole黄色 unitWhole_box红色 blueTruck 蓝色
        public string IconType { get; set; }
        //颜色
        public string TempColor { get; set; }
        public string DeviceID { get; set; }

        public string SimID { get; set; }
        /// <summary>
        /// 司机姓名
        /// </summary>
        public string DriverName { get; set; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string WayBill { get; set; }
        /// <summary>
        /// 定位时间
        /// </summary>
        public string Rtime { get; set; }
        public double Speed { get; set; }
        /// <summary>
        /// Angle is a string while Speed is double and Altitude is int, so producers must supply
        /// the angle as text.
        /// </summary>
        public string Angle { get; set; }
        public int Altitude { get; set; }
        /// <summary>
        /// 登录、拍照的标志，入位、出位标志
        /// </summary>
        public string AlarmContent { get; set; }
        /// <summary>
        /// 经度 GPS全球卫星定位系统坐标
        /// </summary>
        public double Lng { get; set; }
        /// <summary>
        /// 纬度 GPS全球卫星定位系统坐标
        /// </summary>
        public double Lat { get; set; }
        /// <summary>
        /// 百度地图上的经度
        /// </summary>
        public double MapLng { get; set; }
        /// <summary>
        /// 百度地图上的纬度
        /// </summary>
        public double MapLat { get; set; }

        public string Pos { get; set; }

        public string GroupName { get; set; }

        public string LastVisitTime { get; set; }

        public bool OnLine { get; set; }
    }
}
