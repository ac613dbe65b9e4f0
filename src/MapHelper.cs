/*
 * Drives an HTML map page hosted in a WinForms WebBrowser from C#. LoadMap points the browser at a
 * local HTML file and sets the UCMapControl as the page's scripting object so the page can call
 * back into it. Every other method calls a named JavaScript function on that page through
 * Document.InvokeScript and passes its data either as a Json.NET string, as a hand-built
 * object-literal string, or as positional arguments. The page must be loaded before any script
 * call. Methods wrapped in try log any exception through LogInfo and return, while those from
 * ShowBookMark onward let exceptions reach the caller.
 */
using MapControl.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Windows.Forms;

namespace MapControl
{
    //百度地图帮助类 
    public class MapHelper
    {

        /// <summary>
        /// Read once when the class is first used, so a later change of working directory does not
        /// move it. It ends with a backslash, so mapName is appended directly.
        /// </summary>
        public static string mapPath = Environment.CurrentDirectory + @"\Map\";

        /// <summary>
        /// Must be set before LoadMap; with "baidu" the file loaded is &lt;working
        /// dir&gt;\Map\baidu.html.
        /// </summary>
        public static string mapName = string.Empty;

        #region 初始化地图
        /// <summary>
        /// 初始化html
        /// </summary>
        /// <param name="wbMap"></param>
        public static void LoadMap(WebBrowser wbMap, UCMapControl frmShowMap)
        {
            try
            {
                //加载地图
                string filePath = mapPath + mapName + ".html";
                // A missing file shows a message box and returns without touching the browser, so
                // later script calls find no map page.
                if (!File.Exists(filePath))
                {
                    MessageBoxHelper.MsgShow("地图文件路径错误!", "打开地图");
                    return;
                }
                //允许window窗体调用URL中方法
                wbMap.ObjectForScripting = frmShowMap;
                // The scripting object is set before navigation starts, so it is already in place
                // when the page's script runs.
                wbMap.Url = new Uri(filePath);

            }
            catch (Exception ex)
            {
                LogInfo.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// 改变地图大小
        /// </summary>
        /// <param name="wbMap">WebBrowser控件</param>
        public static void ChangWindowSize(WebBrowser wbMap)
        {
            try
            {
                // The only method that checks for a missing browser or document first; the others
                // rely on the page having loaded.
                if (wbMap != null && wbMap.Document != null)
                {
                    wbMap.Document.InvokeScript("SetResize");
                }
            }
            catch (Exception ex)
            {
                LogInfo.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// 初始化地图
        /// </summary>
        /// <param name="wbMap">WebBrowser控件</param>
        public static void InitMap(WebBrowser wbMap, MapConfigEntity view)
        {
            try
            {
                // With no configuration, the defaults below are used: a fixed center, zoom 5, lang
                // 1 and is_get_address 0.
                if (view == null)
                {
                    view = new MapConfigEntity();
                    view.blat = 39.90805;
                    view.blng = 116.38672;
                    view.lang = 1;
                    view.map_key = "YOUR_BAIDU_MAP_JS_AK";
                    view.is_get_address = 0;
                    view.zoom = 5;

                
                }


                // The whole configuration goes to map_init as one JSON string, using the entity's
                // property names unchanged, since no contract resolver is set.
                string jsInit = JsonConvert.SerializeObject(view);
                wbMap.Document.InvokeScript("map_init", new object[] { jsInit });
            }
            catch (Exception ex)
            {
                LogInfo.WriteLog(ex.Message);
            }
        }
        #endregion

        #region button事件
        /// <summary>
        /// 回到地图起始界面
        /// </summary>
        /// <param name="wbMap">WebBrowser控件</param>
        public static void SetMapFullView(System.Windows.Forms.WebBrowser wbMap)
        {
            try
            {
                // Each button method below calls one page function with no arguments. The C#
                // method and the script name must stay in step, because the link between them
                // exists only as this string.
                wbMap.Document.InvokeScript("map_full_view");
            }
            catch (Exception ex)
            {
                LogInfo.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// 拖动地图
        /// </summary>
        /// <param name="wbMap">WebBrowser控件</param>
        public static void SetPan(System.Windows.Forms.WebBrowser wbMap)
        {
            try
            {
                wbMap.Document.InvokeScript("map_pan");
            }
            catch (Exception ex)
            {
                LogInfo.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// 放大同比例缩放地图
        /// </summary>
        /// <param name="wbMap">WebBrowser控件</param>
        public static void SetZoomEnlarge(System.Windows.Forms.WebBrowser wbMap)
        {
            try
            {
                // map_frame_enlarge and map_enlarge (used by SetZoomIn) are separate page
                // functions.
                wbMap.Document.InvokeScript("map_frame_enlarge");
            }
            catch (Exception ex)
            {
                LogInfo.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// 缩小同比例缩放地图
        /// </summary>
        /// <param name="wbMap">WebBrowser控件</param>
        public static void SetZoonDecrease(System.Windows.Forms.WebBrowser wbMap)
        {
            try
            {
                wbMap.Document.InvokeScript("map_frame_narrow");
            }
            catch (Exception ex)
            {
                LogInfo.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// 放大地图
        /// </summary>
        /// <param name="wbMap">WebBrowser控件</param>
        public static void SetZoomIn(System.Windows.Forms.WebBrowser wbMap)
        {
            try
            {
                wbMap.Document.InvokeScript("map_enlarge");
            }
            catch (Exception ex)
            {
                LogInfo.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// 缩小地图
        /// </summary>
        /// <param name="wbMap">WebBrowser控件</param>
        public static void SetZoomOut(System.Windows.Forms.WebBrowser wbMap)
        {
            try
            {
                wbMap.Document.InvokeScript("map_narrow");
            }
            catch (Exception ex)
            {
                LogInfo.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// 地图默认显示
        /// </summary>
        /// <param name="wbMap">WebBrowser控件</param>
        public static void SetMapDefaultView(System.Windows.Forms.WebBrowser wbMap, PointEntity pe)
        {
            try
            {
                // Same default center and zoom as InitMap when no point is given.
                if (pe == null)
                {
                    pe = new PointEntity();
                    pe.blat = 39.90805;
                    pe.blng = 116.38672;
                    pe.zoom = 5;
                }

                // Sent as one JSON string to go_map_default.
                string strJsonParam = JsonConvert.SerializeObject(pe);
                wbMap.Document.InvokeScript("go_map_default", new object[] { strJsonParam });
            }
            catch (Exception ex)
            {
                LogInfo.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// 测距
        /// </summary>
        /// <param name="wbMap">WebBrowser控件</param>
        public static void SetRule(System.Windows.Forms.WebBrowser wbMap)
        {
            try
            {
                wbMap.Document.InvokeScript("map_ranging");
            }
            catch (Exception ex)
            {
                LogInfo.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// 获取地图默认显示
        /// </summary>
        /// <param name="wbMap">WebBrowser控件</param>
        public static void GetMapDefaultView(System.Windows.Forms.WebBrowser wbMap)
        {
            try
            {
                // Calls the page function set_map_default, whatever the C# name says. Nothing is
                // returned to the caller.
                wbMap.Document.InvokeScript("set_map_default");
            }
            catch (Exception ex)
            {
                LogInfo.WriteLog(ex.Message);
            }
        }
        #endregion

        #region 添加标注
        /// <summary>
        /// 设置查看模式
        /// </summary>
        /// <param name="wbMap"></param>
        public static void SetLookUpMode(WebBrowser wbMap)
        {
            try
            {
                // Passes the number 1 as the single argument of setLookUpMode.
                wbMap.Document.InvokeScript("setLookUpMode", new object[] { 1 });
            }
            catch (Exception ex)
            {
                LogInfo.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// 添加地图绘图方法
        /// </summary>
        /// <param name="wbMap">WebBrowser控件</param>
        /// <param name="iType">绘图类型（1-添加标注 2-添加折线 3-添加矩形区域 4-添加圆形区域 5-添加多边形区域）</param>
        public static void AddDrawing(System.Windows.Forms.WebBrowser wbMap, int iType)
        {
            try
            {
                // iType is passed through unchecked. Meaningful values are the 1 to 5 listed
                // above.
                wbMap.Document.InvokeScript("add_drawing", new object[] { iType });
            }
            catch (Exception ex)
            {
                LogInfo.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// 添加标注方法
        /// </summary>
        /// <param name="wbMap">WebBrowser控件</param>
        public static void AddBookMarkMode(System.Windows.Forms.WebBrowser wbMap)
        {
            try
            {
                // Calls the page's AddDrawing, which is a different function from add_drawing used
                // by the method above. It is given type 1.
                wbMap.Document.InvokeScript("AddDrawing", new object[] { 1 });
            }
            catch (Exception ex)
            {
                LogInfo.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// 展示标注方法
        /// </summary>
        /// <param name="wbMap">WebBrowser控件</param>
        /// <param name="entity">标注实体</param>
        public static void ShowBookMark(System.Windows.Forms.WebBrowser wbMap, MarkerEntity entity)
        {
            // Seventeen positional arguments whose order must match the page function's
            // parameters. Positions 9 to 12 are always empty strings, and IsPKC 1 becomes "是"
            // while any other value becomes "否".
            wbMap.Document.InvokeScript("ShowBookMark", new object[] { entity.NewId, entity.MarkerName, entity.Lng, entity.Lat, entity.IconName, entity.PosInfo, entity.RealLng, entity.RealLat,
                "", "", "", "", entity.LxrName, entity.LxrXB, entity.LxrTel, entity.IsPKC == 1 ? "是" : "否", entity.No });
        }

        /// <summary>
        /// 清除标注
        /// </summary>
        /// <param name="wbMap">WebBrowser控件</param>
        public static void ClearMarker(System.Windows.Forms.WebBrowser wbMap)
        {
            wbMap.Document.InvokeScript("ClearMarker");
        }
        #endregion

        #region 添加划线
        /// <summary>
        /// 设置标绘路线模式
        /// </summary>
        /// <param name="wbMap"></param>
        public static void SetDrawLineMode(System.Windows.Forms.WebBrowser wbMap)
        {
            // Same AddDrawing call as AddBookMarkMode, with type 2.
            wbMap.Document.InvokeScript("AddDrawing", new object[] { 2 });
        }

        /// <summary>
        /// 展示划线
        /// </summary>
        /// <param name="wbMap"></param>
        /// <param name="entity"></param>
        public static void ShowLine(WebBrowser wbMap, LineEntity entity)
        {
            // Builds a JavaScript object literal, not strict JSON: keys are unquoted and values
            // are in single quotes. It is wrapped in a one-element array and sent as a single
            // string.
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            sb.Append("{");
            // Only names and captions are escaped, so a LineName of a'b becomes a\'b and cannot
            // end the quoted value. Ids and points are inserted as they are.
            sb.Append("lineName:'" + HttpUtility.JavaScriptStringEncode(entity.LineName) + "',");
            sb.Append("lineCaption:'" + HttpUtility.JavaScriptStringEncode(entity.LineCaption) + "',");
            sb.Append("id:'" + entity.LineId + "',");
            sb.Append("shouOrAutoLine:'" + entity.ShouOrAutoLine + "',");
            sb.Append("userId:'" + entity.UserId + "',");
            // Trailing semicolons are removed, so "1,2;3,4;" is sent as "1,2;3,4".
            sb.Append("points:'" + entity.Points.TrimEnd(new Char[] { ';' }) + "'");
            sb.Append("}");
            sb.Append("]");

            wbMap.Document.InvokeScript("showLine", new object[] { sb.ToString() });
        }

        /// <summary>
        /// 清除绘线
        /// </summary>
        /// <param name="wbMap"></param>
        public static void ClearLine(WebBrowser wbMap)
        {
            wbMap.Document.InvokeScript("clearLine");
        }

        /// <summary>
        /// 添加关键点模式
        /// </summary>
        /// <param name="wbMap"></param>
        public static void AddKeyPoint(WebBrowser wbMap)
        {
            wbMap.Document.InvokeScript("AddKeyPoint");
        }

        /// <summary>
        /// 展示关键点
        /// </summary>
        /// <param name="wbMap"></param>
        public static void DispKeyPoint(WebBrowser wbMap, KeyPointEntity entity, string lineName)
        {
            // Same literal-in-array form as ShowLine. Here the key point's name and the line name
            // are escaped.
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            sb.Append("{");
            sb.Append("Id:'" + entity.Id + "',");
            sb.Append("KeyPointName:'" + HttpUtility.JavaScriptStringEncode(entity.KeyPointName) + "',");
            sb.Append("lineWidth:'" + entity.LineWidth + "',");
            sb.Append("lineName:'" + HttpUtility.JavaScriptStringEncode(lineName) + "',");
            sb.Append("lng:'" + entity.Lng + "',");
            sb.Append("lat:'" + entity.Lat + "',");
            sb.Append("basicLng:'" + entity.RealLng + "',");
            sb.Append("basicLat:'" + entity.RealLat + "',");
            // The boolean becomes text: true gives "进入关键点" and false gives "离开关键点".
            sb.Append("jinru:'" + (entity.JinRuKeyPoint ? "进入关键点" : "离开关键点") + "',");
            sb.Append("st:'" + entity.StartTime + "',");
            sb.Append("ed:'" + entity.EndTime + "'");
            sb.Append("}");
            sb.Append("]");

            // The second argument to DispKeyPoint is always 1.
            wbMap.Document.InvokeScript("DispKeyPoint", new object[] { sb.ToString(), 1 });
        }

        /// <summary>
        /// 隐藏关键点
        /// </summary>
        /// <param name="wbMap"></param>
        public static void YinCangKeyPoint(WebBrowser wbMap)
        {
            wbMap.Document.InvokeScript("YinCangKeyPoint");
        }

        /// <summary>
        /// 添加路段点
        /// </summary>
        /// <param name="wbMap"></param>
        public static void AddLuDuanPoint(WebBrowser wbMap)
        {
            // Passes the number 2 to AddLuDuanPoint.
            wbMap.Document.InvokeScript("AddLuDuanPoint", new object[] { 2 });
        }

        /// <summary>
        /// 展示路段点
        /// </summary>
        /// <param name="wbMap"></param>
        public static void DispLuDuanPoint(WebBrowser wbMap, LuDuanEntity entity, string lineName)
        {
            // Same literal form as DispKeyPoint, with the road-section fields. Only names are
            // escaped.
            StringBuilder sb = new StringBuilder();
            sb.Append("[");
            sb.Append("{");
            sb.Append("Id:'" + entity.LuDuanId + "',");
            sb.Append("PointName:'" + HttpUtility.JavaScriptStringEncode(entity.LuDuanName) + "',");
            sb.Append("PointWidth:'" + entity.LuDuanWidth + "',");
            sb.Append("lineName:'" + HttpUtility.JavaScriptStringEncode(lineName) + "',");
            sb.Append("StartTime:'" + entity.StartTime + "',");
            sb.Append("EndTime:'" + entity.EndTime + "',");
            sb.Append("MaxSpeed:'" + entity.LuDuanMaxSpeed + "',");
            sb.Append("basicLng:'" + entity.RealPointLng + "',");
            sb.Append("basicLat:'" + entity.RealPointLat + "',");
            sb.Append("lng:'" + entity.PointLng + "',");
            sb.Append("lat:'" + entity.PointLat + "'");
            sb.Append("}");
            sb.Append("]");
            
            // As with key points, the second argument is always 1.
            wbMap.Document.InvokeScript("DispLuDuanPoint", new object[] { sb.ToString(), 1 });
        }

        /// <summary>
        /// 隐藏路段点
        /// </summary>
        /// <param name="wbMap"></param>
        public static void YinCangLuDuanPoint(WebBrowser wbMap)
        {
            wbMap.Document.InvokeScript("YinCangLuDuanPoint");
        }

        /// <summary>
        /// 展示矩形区域，有相关赋值操作（注意：开始结束时间的显示格式）
        /// </summary>
        /// <param name="wbMap"></param>
        /// <param name="areaType"></param>
        public static void DrawRecArea(WebBrowser wbMap, int areaType, int areaOpId) 
        {
            // Passes areaType and areaOpId through, in that order, as two positional arguments.
            wbMap.Document.InvokeScript("DrawRecQuYu", new object[] { areaType, areaOpId});
        }

        public static void ShowSingleRecAndCircleQuYu(WebBrowser wbMap, AreaEntity entity)
        {

            // AreaType is matched by exact text. The rectangle text fills the four corner slots
            // and zeroes the three circle slots, the circle text does the reverse, and any other
            // text is drawn as a polygon through ShowArea.
            if (entity.AreaType.Equals("矩形区域")) {

                // Ten arguments: type, name, caption, left-bottom lng/lat, right-top lng/lat, then
                // 0 for the circle's center and radius.
                wbMap.Document.InvokeScript("ShowSingleRecAndCircleQuYu", new object[] { entity.AreaType, entity.AreaName, entity.AreaCaption, entity.LeftBottomLng, entity.LeftBottompLat,
                entity.RightTopLng, entity.RightTopLat, 0, 0, 0 });

            } else if (entity.AreaType.Equals("圆形区域")) {

                // The same ten-slot order as above, with 0 in the four corner slots and the
                // circle's center and radius last.
                wbMap.Document.InvokeScript("ShowSingleRecAndCircleQuYu", new object[] { entity.AreaType, entity.AreaName, entity.AreaCaption, 0, 0, 0, 0,
                    entity.CircleLng, entity.CircleLat, entity.CircleBanJing });
            }
            else
            {
                // The polygon's points go as one AreaPoints value, together with its id, name,
                // caption and Mark.
                wbMap.Document.InvokeScript("ShowArea", new object[] { entity.AreaId, entity.AreaName, entity.AreaPoints, entity.AreaCaption, entity.Mark });
            }
        }

        /// <summary>
        /// 添加区域模式
        /// </summary>
        /// <param name="wbMap"></param>
        public static void AddAreaMode(WebBrowser wbMap)
        {
            wbMap.Document.InvokeScript("AddAreaMode");
        }

        /// <summary>
        /// 清除图形，用于在关闭添加区域窗口时候
        /// </summary>
        /// <param name="wbMap"></param>
        public static void ClearCirlceAndRedQuYu(WebBrowser wbMap)
        {
            // Two page functions are called in turn; if the first throws, ClearArea is not
            // reached.
            wbMap.Document.InvokeScript("ClearCirlceAndRedQuYu");
            wbMap.Document.InvokeScript("ClearArea");
        }

        /// <summary>
        /// 取消矩形区域和圆形区域的绘制
        /// </summary>
        /// <param name="wbMap"></param>
        /// <param name="areaType"></param>
        public static void CancelDrawRecQuYu(WebBrowser wbMap, int areaType)
        {
            wbMap.Document.InvokeScript("CancelDrawRecQuYu",new object[] { areaType});
        }

        /// <summary>
        /// 移除多边形绘制的点。
        /// </summary>
        /// <param name="wbMap"></param>
        public static void CancelDrawAreaBaiDu(WebBrowser wbMap) {
            // Calls the page function RemoveBaidDuTuXing, spelled as it stands.
            wbMap.Document.InvokeScript("RemoveBaidDuTuXing");
        }

        /// <summary>
        /// 移除关键点和路段点在地图上绘制的图形
        /// </summary>
        /// <param name="wbMap"></param>
        public static void RemoveKeyPointOrLuDuanPoint(WebBrowser wbMap)
        {
            wbMap.Document.InvokeScript("RemoveKeyPointOrLuDuanPoint");
        }

        #endregion

        #region 车辆定位
        public static void MoveToLocation(System.Windows.Forms.WebBrowser wbMap, VehicleEntity ve)
        {
            // A new settings object is built for each call. The resolver lowers every property
            // name, so a property Lng is sent as "lng".
            JsonSerializerSettings jsonSetting = new JsonSerializerSettings() { ContractResolver = new LowerCaseContractResolver() };
            // Indented formatting only adds whitespace to the string the page receives.
            string strJson = JsonConvert.SerializeObject(ve, Formatting.Indented, jsonSetting);

            wbMap.Document.InvokeScript("MoveToLocation", new object[] { strJson });
        }

        /// <summary>
        /// 客户端轨迹
        /// </summary>
        /// <param name="wbMap"></param>
        /// <param name="ve"></param>
        public static void ClientTrack(System.Windows.Forms.WebBrowser wbMap, VehicleEntity ve)
        {
            JsonSerializerSettings jsonSetting = new JsonSerializerSettings() { ContractResolver = new LowerCaseContractResolver() };
            // Same lower-case JSON as MoveToLocation, sent to ClientTrack instead.
            string strJson = JsonConvert.SerializeObject(ve, Formatting.Indented, jsonSetting);

            wbMap.Document.InvokeScript("ClientTrack", new object[] { strJson });
        }

        /// <summary>
        /// 清除轨迹
        /// </summary>
        /// <param name="wbMap"></param>
        public static void ClearTrackData(System.Windows.Forms.WebBrowser wbMap)
        {
            wbMap.Document.InvokeScript("ClearTrackData");
        }

        /// <summary>
        /// 复位到中心点
        /// </summary>
        /// <param name="wbMap"></param>
        public static void MoveToCenter(System.Windows.Forms.WebBrowser wbMap)
        {
            wbMap.Document.InvokeScript("MoveToCenter");
        }
        #endregion
    }

    //设置属性为小写的类
    public class LowerCaseContractResolver : DefaultContractResolver
    {
        /// <summary>
        /// Used by MoveToLocation and ClientTrack so the page receives all-lower-case keys; e.g.
        /// "RealLat" becomes "reallat".
        /// </summary>
        protected override string ResolvePropertyName(string propertyName)
        {
            return propertyName.ToLower();
        }
    }
}
