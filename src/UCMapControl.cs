/*
 * Hosts a map web page in the wbMap WebBrowser and relays calls both ways between that page and a
 * host object. Outward, public methods either call static MapHelper methods with wbMap or call a
 * named script function on the loaded document through InvokeScript. Inward, the _CallBack methods
 * and a few others use reflection to find a public method by name on objInvoke and invoke it with
 * the same or lightly processed arguments; when objInvoke is null they skip the host call. OpenMap
 * should run first, because it stores objInvoke and the map name before loading the page, and the
 * InvokeScript calls need a loaded Document. m_peDefaultView is the one piece of per-instance map
 * state: the default-view callbacks write it and OperationMap reads it when applying the default
 * view. The class is COM-visible, so COM clients can see its public members.
 */
using System;
using System.Data;
using System.Windows.Forms;
using MapControl.Entity;
using System.Reflection;
using System.Runtime.InteropServices;
using Newtonsoft.Json;
using System.Web;
using MapControl;

namespace MapControl
{
    [ComVisible(true)]
    public partial class UCMapControl : UserControl
    {
        /// <summary>
        /// Backing field for DefaultView. It stays null until DefaultView is set or a default-view
        /// callback fills it, and OperationMap passes it to MapHelper.SetMapDefaultView as it is,
        /// null included.
        /// </summary>
        private PointEntity m_peDefaultView = null;
        public PointEntity DefaultView
        {
            set
            {
                m_peDefaultView = value;
            }
            get 
            {
                return m_peDefaultView;
            }
        }

        /// <summary>
        /// 地图名称百度和高德 baidu,mapabc
        /// </summary>
        public string mapName = "baidu";
        /// <summary>
        /// Host object that receives every relayed callback. Type.GetMethod(string) finds only
        /// public methods, and it throws AmbiguousMatchException if the host has overloads with the
        /// same name. So the host needs exactly one public method per callback name, with parameter
        /// types that Invoke can accept.
        /// </summary>
        public object objInvoke = null;

        public UCMapControl()
        {
            InitializeComponent();
        }

        private void UCMapControl_Load(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// DocumentCompleted is raised after each completed load, so a RefreshMap reload notifies
        /// the host again. Only this handler checks for a missing host method; the host method
        /// takes no arguments.
        /// </summary>
        private void wbMap_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            if (objInvoke != null)
            {
                Type myType = objInvoke.GetType();
                MethodInfo method = myType.GetMethod("Map_DocumentCompleted_CallBack");
                if(method!=null)
                {
                    method.Invoke(objInvoke, new object[] { });
                } 
            }
        }

        /// <summary>
        /// MapHelper.ChangWindowSize gets the browser itself, so the map page can be resized to the
        /// control's new size. The handler is public, so the host can also call it directly.
        /// </summary>
        public void wbMap_Resize(object sender, EventArgs e)
        {
            MapHelper.ChangWindowSize(this.wbMap);
        }


        /// <summary>
        /// objInvoke is stored before LoadMap starts, so the DocumentCompleted raised by that load
        /// can reach the host. mapName is written to both the instance field and MapHelper's static
        /// field. Because the static field is shared, opening another UCMapControl with a different
        /// name changes what MapHelper sees for this one too.
        /// </summary>
        public void OpenMap(object oInvoke, string sMapName)
        {
            objInvoke = oInvoke;
            mapName = sMapName;
            MapHelper.mapName = sMapName;
            MapHelper.LoadMap(wbMap, this);
        }


        /// <summary>
        /// Generic script call. The array becomes the script function's arguments in order, and any
        /// value the script returns is discarded.
        /// </summary>
        public void ExecuteJs(string sFuncName, object[] sFuncParams)
        {
            this.wbMap.Document.InvokeScript(sFuncName, sFuncParams);
        }

        public void OperationMap(MapMethod opType)
        {
            switch (opType)
            {
                case MapMethod.RefreshMap:
                    // RefreshMap reloads with the public mapName field, which OpenMap sets.
                    MapHelper.mapName = mapName;
                    MapHelper.LoadMap(wbMap, this);
                    break;
                case MapMethod.MapFullView:
                    MapHelper.SetMapFullView(wbMap);
                    break;
                case MapMethod.Pan:
                    MapHelper.SetPan(wbMap);
                    break;
                case MapMethod.PullFrameZoomIn:
                    MapHelper.SetZoomEnlarge(wbMap);
                    break;
                case MapMethod.PullFrameZoomOut:
                    MapHelper.SetZoonDecrease(wbMap);
                    break;
                case MapMethod.ZoomIn:
                    MapHelper.SetZoomIn(wbMap);
                    break;
                case MapMethod.ZoomOut:
                    MapHelper.SetZoomOut(wbMap);
                    break;
                case MapMethod.SetDefaultView:
                    // If nothing has set m_peDefaultView yet, this passes null.
                    MapHelper.SetMapDefaultView(wbMap, m_peDefaultView);
                    break;
                case MapMethod.GetDefaultView:
                    // This case gives nothing back to the caller of OperationMap.
                    MapHelper.GetMapDefaultView(wbMap);
                    break;
                case MapMethod.Rule:
                    MapHelper.SetRule(wbMap);
                    break;
                case MapMethod.LookUp:
                    MapHelper.SetLookUpMode(wbMap);
                    break;
                case MapMethod.AddMark:
                    // Codes given to AddDrawing in this switch: 1 marker, 2 line, 3 rectangle, 4
                    // circle, 5 polygon.
                    MapHelper.AddDrawing(wbMap, 1);
                    break;
                case MapMethod.ShowMark:
                    // Show clears the existing markers and then hands off to the host's
                    // parameterless ShowAllMarkersInMap_CallBack; Hide does only the clearing
                    // step. With no objInvoke, Show therefore acts the same as Hide. ShowLine
                    // follows the same pattern.
                    MapHelper.ClearMarker(wbMap);
                    if (objInvoke != null)
                    {
                        Type myType = objInvoke.GetType();
                        MethodInfo method = myType.GetMethod("ShowAllMarkersInMap_CallBack");
                        method.Invoke(objInvoke, null);
                    }
                    break;
                case MapMethod.HideMark:
                    MapHelper.ClearMarker(wbMap);
                    break;
                case MapMethod.AddLine:
                    MapHelper.AddDrawing(wbMap, 2);
                    break;
                case MapMethod.ShowLine:
                    MapHelper.ClearLine(wbMap);
                    if (objInvoke != null)
                    {
                        Type myType = objInvoke.GetType();
                        MethodInfo method = myType.GetMethod("ShowAllLinesInMap_CallBack");
                        method.Invoke(objInvoke, null);
                    }
                    break;
                case MapMethod.HideLine:
                    MapHelper.ClearLine(wbMap);
                    break;
                case MapMethod.AddRect:
                    MapHelper.AddDrawing(wbMap, 3);
                    break;
                case MapMethod.AddPolygon:
                    MapHelper.AddDrawing(wbMap, 5);
                    break;
                case MapMethod.AddCircle:
                    MapHelper.AddDrawing(wbMap, 4);
                    break;
                case MapMethod.ShowRect:
                    // Besides clearing areas, ShowRect also calls YinCangLuDuanPoint before asking
                    // the host to redraw. HideRect does only the area clearing.
                    MapHelper.ClearCirlceAndRedQuYu(wbMap);
                    MapHelper.YinCangLuDuanPoint(wbMap);
                    if (objInvoke != null)
                    {
                        Type myType = objInvoke.GetType();
                        MethodInfo method = myType.GetMethod("ShowAllAreaInMap_CallBack");
                        method.Invoke(objInvoke, null);
                    }
                    break;
                case MapMethod.HideRect:
                    MapHelper.ClearCirlceAndRedQuYu(wbMap);
                    break;
                
            }
        }

        /// <summary>
        /// 地图控件初始化
        /// </summary>
        public void InitMap(MapConfigEntity view)
        {
            // The whole MapConfigEntity is handed to MapHelper unchanged; this control keeps none
            // of it.
            MapHelper.InitMap(wbMap, view);
        }
        /// <summary>
        /// 获取地图的默认视野，并返回结果
        /// </summary>
        /// <param name="pe"></param>
        public void GetMapDefaultView_CallBack(PointEntity pe)
        {
            try
            {
                // Exceptions from the reflection lookup or from the host method are caught and
                // only their Message is logged, so the caller never sees a failure.
                if (objInvoke != null)
                {
                    Type myType = objInvoke.GetType();
                    MethodInfo method = myType.GetMethod("GetMapDefaultView_CallBack");
                    method.Invoke(objInvoke, new object[] { pe });
                }
            }
            catch (Exception ex)
            {
                LogInfo.WriteLog(ex.Message);
            }
        }
         /// <summary>
        /// 获取地图的默认视野，并返回结果
        /// </summary>
        /// <param name="lng"></param>
        /// <param name="lat"></param>
        /// <param name="viewZoom"></param>
        public void GetMapDefaultView_CallBack(string lng,string lat,string viewZoom)
        {
            try
            {
                // The existing PointEntity is updated in place rather than replaced, so any
                // reference already taken from DefaultView sees the new values.
                if (m_peDefaultView == null)
                {
                    m_peDefaultView = new PointEntity();
                }
                // double.Parse and int.Parse use the current culture. On a parse failure, the
                // fields parsed before it keep their new values and the rest keep their old ones.
                // For example, with lng "116.4" and lat "x", blng is updated, blat and zoom are
                // unchanged, and the error is only logged.
                m_peDefaultView.blng = double.Parse(lng);
                m_peDefaultView.blat = double.Parse(lat);
                m_peDefaultView.zoom = int.Parse(viewZoom);

                if (objInvoke != null)
                {
                    Type myType = objInvoke.GetType();
                    MethodInfo method = myType.GetMethod("GetMapDefaultView_CallBack");
                    // The host gets the shared m_peDefaultView instance, so changes the host makes
                    // to it affect the view that SetDefaultView will apply later.
                    method.Invoke(objInvoke, new object[] { m_peDefaultView });
                }
            }
            catch (Exception ex)
            {
                LogInfo.WriteLog(ex.Message);
            }
        }

        /// <summary>
        /// 标注显示
        /// </summary>
        /// <param name="entity"></param>
        public void ShowBookMark(MapControl.Entity.MarkerEntity entity)
        {
            MapHelper.ShowBookMark(wbMap, entity);
        }
        /// <summary>
        /// 地图加载完成后会通过此函数设定初始位置
        /// </summary>
        public void OpenDefaultMapState_CallBack()
        {
            // Fixed literal arguments, two doubles then an int, are sent in that order;
            // m_peDefaultView is not consulted here.
            this.ExecuteJs("OpenDefaultMapState", new object[] { 116.38672 , 39.90805 , 8});
        }
        /// <summary>
        /// 设置地图默认视野的回调方法
        /// </summary>
        /// <param name="obj"></param>
        public void set_map_default_callback(string obj)
        {
            // Json.NET maps JSON members onto blng, blat and zoom, and any absent member stays 0.
            // A JSON null yields null and clears m_peDefaultView. There is no try/catch here, so
            // malformed JSON propagates to whoever called this method.
            PointEntity pointEntity = JsonConvert.DeserializeObject<PointEntity>(obj);
            m_peDefaultView = pointEntity;
            if (objInvoke != null)
            {
                Type myType = objInvoke.GetType();
                MethodInfo method = myType.GetMethod("MapControl_MapEvent");
                if (method != null)
                {
                    // The host's MapControl_MapEvent takes two strings: an event tag, then the raw
                    // JSON, not the parsed entity.
                    method.Invoke(objInvoke, new object[] { "set_map_default_callback", obj });
                }
            } 
        }
        /// <summary>
        /// 绘制区域回掉方法
        /// </summary>
        /// <param name="obj"></param>
        public void add_drawing_callback(string obj)
        {
            if (objInvoke != null)
            {
                Type myType = objInvoke.GetType();
                MethodInfo method = myType.GetMethod("MapControl_MapEvent");
                if (method != null)
                {
                    // Uses the same MapControl_MapEvent entry point as set_map_default_callback;
                    // only the tag string tells the host which event this is.
                    method.Invoke(objInvoke, new object[] { "add_drawing_callback", obj });
                }
            } 
        }


        /// <summary>
        /// 线路显示
        /// </summary>
        /// <param name="entity"></param>
        public void ShowLine(LineEntity entity)
        {
            MapHelper.ShowLine(wbMap, entity);
        }


        /// <summary>
        /// 显示关键点
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="lineName"></param>
        public void ShowKeyPoint(KeyPointEntity entity, string lineName)
        {
            MapHelper.DispKeyPoint(wbMap, entity, lineName);
        }

        public void ShowLuDuanPoint(LuDuanEntity entity, string lineName)
        {
            MapHelper.DispLuDuanPoint(wbMap, entity, lineName);
        }


        /// <summary>
        /// 显示矩形区域和圆形区域
        /// </summary>
        /// <param name="entity"></param>
        public void ShowRecCircleArea(AreaEntity entity)
        {
            MapHelper.ShowSingleRecAndCircleQuYu(wbMap, entity);
        }

        public void CancelDrawRecQuYu(int areaType)
        {
            MapHelper.CancelDrawRecQuYu(this.wbMap, areaType);
        }

        public void CancelDrawAreaBaiDu()
        {
            MapHelper.CancelDrawAreaBaiDu(this.wbMap);
        }

        public void CancelKeyPointOrLuDuanPoint()
        {
            MapHelper.RemoveKeyPointOrLuDuanPoint(this.wbMap);
        }

        public void DsipAreaVeh_CallBack(string strPuid)
        {
            try
            {
                // An empty string stops here before any host call. A null string throws, and that
                // exception is caught and logged below.
                if (strPuid.Length > 0)
                {
                    if (objInvoke != null)
                    {
                        Type myType = objInvoke.GetType();
                        MethodInfo method = myType.GetMethod("DsipAreaVeh_CallBack");
                        // TrimEnd removes every trailing comma, so "a,b," becomes "a,b" and "a,,"
                        // becomes "a".
                        method.Invoke(objInvoke, new object[] { strPuid.TrimEnd(new char[] { ',' }) });
                    }
                }
            }
            catch (Exception ex)
            {
                LogInfo.WriteLog(ex.Message);
            }
        }

        public void SaveBookMarkerBaiDu_CallBack(string realLng, string realLat, string Lng, string Lat)
        {
            if (objInvoke != null)
            {
                Type myType = objInvoke.GetType();
                // The host method name differs from this method's name. The four strings pass in
                // the same order, real coordinates first, without being parsed.
                MethodInfo method = myType.GetMethod("SaveMarkerInMap_CallBack");
                method.Invoke(objInvoke, new object[] { realLng, realLat, Lng, Lat });
            } 
        }

        public void DelBookMarker_CallBack(string id)
        {
            if (objInvoke != null)
            {
                Type myType = objInvoke.GetType();
                MethodInfo method = myType.GetMethod("DelBookMarker_CallBack");
                method.Invoke(objInvoke, new object[] { id });
            } 
        }

        public void SiWeiBySaveLine_CallBack(string points)
        {
            if (objInvoke != null)
            {
                Type myType = objInvoke.GetType();
                // Relays to SaveLineInMap_CallBack; the points string passes through unparsed.
                MethodInfo method = myType.GetMethod("SaveLineInMap_CallBack");
                method.Invoke(objInvoke, new object[] { points });
            } 
        }

        public void SaveKeyPoint_CallBack(string lng, string lat)
        {
            if (objInvoke != null)
            {
                Type myType = objInvoke.GetType();
                MethodInfo method = myType.GetMethod("SaveKeyPointInMap_CallBack");
                method.Invoke(objInvoke, new object[] { lng ,lat});
            }
        }

        public void SaveLuDuanPoint_CallBack(string lng, string lat)
        {
            if (objInvoke != null)
            {
                Type myType = objInvoke.GetType();
                MethodInfo method = myType.GetMethod("SaveLuDuanPointInMap_CallBack");
                method.Invoke(objInvoke, new object[] { lng, lat });
            }
        }

        public void FrmDrawRecQuYu_CallBack(string mes)
        {
            if (objInvoke != null)
            {
                Type myType = objInvoke.GetType();
                // Relays to SaveRecAreaInMap_CallBack with the message string unchanged.
                MethodInfo method = myType.GetMethod("SaveRecAreaInMap_CallBack");
                method.Invoke(objInvoke, new object[] { mes });
            } 
        }

        public void FrmDrawCircleQuYu_CallBack(string lng, string lat, string banJing)
        {
            if (objInvoke != null)
            {
                Type myType = objInvoke.GetType();
                MethodInfo method = myType.GetMethod("SaveCircleAreaInMap_CallBack");
                // Radius and centre stay strings here, unlike TempDrawCircle_CallBack, which takes
                // typed numbers.
                method.Invoke(objInvoke, new object[] {lng,lat,banJing });
            } 
        }
        public void SaveArea_CallBack(string areaPoint)
        {
            if (objInvoke != null)
            {
                Type myType = objInvoke.GetType();
                MethodInfo method = myType.GetMethod("SaveAreaInMap_CallBack");
                method.Invoke(objInvoke, new object[] { areaPoint });
            } 
        }

        public void MoveToCenter()
        {
            MapHelper.MoveToCenter(wbMap);
        }

        /// <summary>
        /// 移除取消选中的车辆
        /// </summary>
        /// <param name="cph"></param>
        public void RemoveCancelCheckedVeh(string cph)
        {
            // Calls the script directly by name rather than through MapHelper; the plate string is
            // the only argument.
            this.wbMap.Document.InvokeScript("RemoveCancelCheckedVeh", new object[] { cph });
        }

        /// <summary>
        /// 移动到车辆定位
        /// </summary>
        /// <param name="ve"></param>
        public void MoveToLocation(VehicleEntity ve)
        {
            MapHelper.MoveToLocation(wbMap, ve);
        }

        public void MoveToLocationInHisMap(int iNO)
        {
            this.wbMap.Document.InvokeScript("MoveToLocationInHisMap", new object[] { iNO });
        }
        
        /// <summary>
        /// 播放空监窗体的打开
        /// </summary>
        /// <param name="sJson"></param>
        public void PlayOpen(string sJson)
        {
            // The JSON is passed as one string argument; this control neither parses nor checks
            // it.
            this.wbMap.Document.InvokeScript("playOpen", new object[] { sJson});
        }

        public void Play(bool bDrawTrackPoints)
        {
            this.wbMap.Document.InvokeScript("play", new object[] { bDrawTrackPoints });
        }

        /// <summary>
        /// 改变时间间隔
        /// </summary>
        /// <param name="iTime"></param>
        public void ChangeTimeStep(int iTime)
        {
            this.wbMap.Document.InvokeScript("changeTimeStep",new object[]{ iTime});
        }
        /// <summary>
        /// 暂停播放
        /// </summary>
        public void PausePlay()
        {
            // With no argument array, InvokeScript calls the script function with no arguments.
            // Several script names differ from the C# names, for example playStop for StopPlay.
            this.wbMap.Document.InvokeScript("pausePlay");
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        public void StopPlay()
        {
            this.wbMap.Document.InvokeScript("playStop");
        }

        public void PlayStep()
        {
            this.wbMap.Document.InvokeScript("playStep");
        }

        public void PlayBack()
        {
            this.wbMap.Document.InvokeScript("playBack");
        }

        /// <summary>
        /// 改变播放序号
        /// </summary>
        /// <param name="num"></param>
        public void SortPlayRowNumber_CallBack(int num)
        {
            if (objInvoke != null)
            {
                Type myType = objInvoke.GetType();
                MethodInfo method = myType.GetMethod("SortPlayRowNumber_CallBack");
                // The int passes through boxed, so the host parameter must accept an int.
                method.Invoke(objInvoke, new object[] { num });
            } 
        }

        public string GetWeiInfoByLatLng_CallBack(double lng,double lat)
        {
            if (objInvoke != null)
            {
                Type myType = objInvoke.GetType();
                MethodInfo method = myType.GetMethod("GetWeiInfoByLatLng_CallBack");
                // This is the only relay that returns a value. The host's result is converted with
                // ToString, and the method returns an empty string when there is no host.
                return method.Invoke(objInvoke, new object[] { lng, lat }).ToString();
            }
            else
                return ""; 
        }

        public void DispVehInTreeNode(string deviceid)
        {
            if (objInvoke != null)
            {
                Type myType = objInvoke.GetType();
                MethodInfo method = myType.GetMethod("DispVehInTreeNode");
                method.Invoke(objInvoke, new object[] { deviceid });
            }
        }

        /// <summary>
        /// 单点车辆跟踪
        /// </summary>
        /// <param name="ve"></param>
        public void ClientTrack(VehicleEntity ve)
        {
            // Like MoveToLocation, this passes the whole VehicleEntity to MapHelper, which decides
            // which coordinate pair to use.
            MapHelper.ClientTrack(wbMap, ve);
        }

        /// <summary>
        /// 清除轨迹定位、车辆定位的数据
        /// </summary>
        public void ClearTrackData()
        {
            MapHelper.ClearTrackData(wbMap);
        }

        /// <summary>
        /// 加载车辆到地图上
        /// </summary>
        /// <param name="sJson">车辆的json字符串</param>
        public void AddVehToMap(string sJson)
        {
            // The vehicle JSON passes through as one string. The three vehicle methods here differ
            // only in which script function receives it.
            this.wbMap.Document.InvokeScript("addVehToMap", new object[] { sJson });
        }

        public void RefresgVehInMapExist(string sJson)
        {
            this.wbMap.Document.InvokeScript("RefresgVehInMapExist", new object[] { sJson });
        }

        public void SetVehicleArray(string sJson)
        {
            this.wbMap.Document.InvokeScript("setVehicleArray", new object[] { sJson });
        }

        /// <summary>
        /// 临时绘制区域
        /// </summary>
        public void TempDrawRect(string drawArea)
        {
            // The switch matches exact Chinese labels; any other string, including null, does
            // nothing. The "平移" label switches the map to pan mode instead of starting a drawing.
            switch (drawArea)
            {
                case "矩形":
                    this.wbMap.Document.InvokeScript("TempDrawRecQuYu");
                    break;
                case "圆形":
                    this.wbMap.Document.InvokeScript("TempDrawCircle");
                    break;
                case "多边形":
                    this.wbMap.Document.InvokeScript("TempDrawDuoBianXing");
                    break;
                case "平移":
                    this.wbMap.Document.InvokeScript("setPan");
                    break;
            }

        }

        public void TempDrawRect_CallBack(string points,string tempAreaId)
        {
            if (objInvoke != null)
            {
                Type myType = objInvoke.GetType();
                MethodInfo method = myType.GetMethod("TempDrawRect_CallBack");
                // Points and tempAreaId are forwarded unchanged, in that order.
                method.Invoke(objInvoke, new object[] { points ,tempAreaId });
            }
        }


        public void TempDrawCircle_CallBack(double lng, double lat,int banjing,string tempAreaId)
        {
            if (objInvoke != null)
            {
                Type myType = objInvoke.GetType();
                MethodInfo method = myType.GetMethod("TempDrawCircle_CallBack");
                // These arguments are typed (double, double, int, string), so the host's
                // TempDrawCircle_CallBack must declare compatible parameter types or Invoke
                // throws.
                method.Invoke(objInvoke, new object[] { lng,lat,banjing,tempAreaId });
            }
        }

        public void TempDrawPolygon_CallBack(string points,string tempAreaId)
        {
            if (objInvoke != null)
            {
                Type myType = objInvoke.GetType();
                MethodInfo method = myType.GetMethod("TempDrawPolygon_CallBack");
                method.Invoke(objInvoke, new object[] { points,tempAreaId});
            }
        }

        /// <summary>
        /// 清除所有的临时绘制的区域
        /// </summary>
        public void ClearTempDrawArea()
        {
            // Removes every temporary area at once, whereas ClearArea removes only the one with
            // the given id.
            this.wbMap.Document.InvokeScript("ClearTempDrewArea");
        }
        /// <summary>
        /// Removes the single temporary area identified by tempAreaId; ClearTempDrawArea removes
        /// all of them.
        /// </summary>
        public void ClearArea(string tempAreaId)
        {
            this.wbMap.Document.InvokeScript("ClearZhiDingTempDrawArea",new object[]{tempAreaId});
        }
    }
}
