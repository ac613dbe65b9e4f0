/*
 * Hosts a UCMapControl filling the window under a top strip, whose drop-down lists every MapMethod
 * value and whose button passes the chosen one to OperationMap. On Load the form hands itself and
 * "baidu" to OpenMap. Its public callback methods print their name and arguments to the console,
 * and a few also answer the map. The document-completed one calls InitMap, each ShowAll one sends
 * a single sample entity, and the address one returns a reverse-geocoded address.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MapControl;
using MapControl.Entity;

namespace MapControlDemo
{
    /// <summary>
    /// 示例宿主：承载UCMapControl，打开地图，接收并打印地图的回调，按所选MapMethod操作地图
    /// </summary>
    public class MainForm : Form
    {
        private UCMapControl ucMap = new UCMapControl();
        private ComboBox cmbMethod = new ComboBox();
        private Button btnRun = new Button();

        public MainForm()
        {
            Text = "MapControl 示例";
            Size = new Size(900, 600);
            ucMap.Dock = DockStyle.Fill;
            // DropDownList allows picking only listed items, so SelectedItem is always one of the
            // enum values bound below whenever there are any.
            cmbMethod.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbMethod.Width = 200;
            cmbMethod.DataSource = Enum.GetValues(typeof(MapMethod));
            btnRun.Text = "执行";
            btnRun.Click += (sender, e) => ucMap.OperationMap((MapMethod)cmbMethod.SelectedItem);
            FlowLayoutPanel pnlTop = new FlowLayoutPanel();
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Height = 32;
            pnlTop.Controls.Add(cmbMethod);
            pnlTop.Controls.Add(btnRun);
            // The map is added before the panel because WinForms docks controls from the back of
            // the z-order forward. The panel therefore claims its 32 pixels at the top first, and
            // the Fill map takes what is left instead of lying under the panel.
            Controls.Add(ucMap);
            Controls.Add(pnlTop);
            // Opening waits for Load, by which time the form's window handle exists, and the form
            // passes itself together with the string "baidu".
            Load += (sender, e) => ucMap.OpenMap(this, "baidu");
        }

        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread for its COM-based
        /// parts, such as hosted browser controls and the clipboard.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }

        private static void Print(string name, params object[] args)
        {
            // string.Join calls ToString on each argument, so Print("SaveKeyPointInMap_CallBack",
            // "116.4", "39.9") writes SaveKeyPointInMap_CallBack(116.4, 39.9). A call with no
            // arguments writes the name followed by ().
            Console.WriteLine(name + "(" + string.Join(", ", args) + ")");
        }

        #region 地图回调
        public void Map_DocumentCompleted_CallBack()
        {
            Print("Map_DocumentCompleted_CallBack");
            // Initialisation waits for this callback, after the page has finished loading, and
            // passes null as its argument.
            ucMap.InitMap(null);
        }

        public void GetMapDefaultView_CallBack(PointEntity pe)
        {
            Print("GetMapDefaultView_CallBack", pe.blng, pe.blat, pe.zoom);
        }

        public void MapControl_MapEvent(string eventName, string json)
        {
            Print("MapControl_MapEvent", eventName, json);
        }

        public void DsipAreaVeh_CallBack(string deviceIds)
        {
            Print("DsipAreaVeh_CallBack", deviceIds);
        }

        public void SaveMarkerInMap_CallBack(string realLng, string realLat, string lng, string lat)
        {
            Print("SaveMarkerInMap_CallBack", realLng, realLat, lng, lat);
        }

        public void DelBookMarker_CallBack(string id)
        {
            Print("DelBookMarker_CallBack", id);
        }

        public void SaveLineInMap_CallBack(string points)
        {
            Print("SaveLineInMap_CallBack", points);
        }

        public void SaveKeyPointInMap_CallBack(string lng, string lat)
        {
            Print("SaveKeyPointInMap_CallBack", lng, lat);
        }

        public void SaveLuDuanPointInMap_CallBack(string lng, string lat)
        {
            Print("SaveLuDuanPointInMap_CallBack", lng, lat);
        }

        public void SaveRecAreaInMap_CallBack(string points)
        {
            Print("SaveRecAreaInMap_CallBack", points);
        }

        public void SaveCircleAreaInMap_CallBack(string lng, string lat, string radius)
        {
            Print("SaveCircleAreaInMap_CallBack", lng, lat, radius);
        }

        public void SaveAreaInMap_CallBack(string points)
        {
            Print("SaveAreaInMap_CallBack", points);
        }

        public void DispVehInTreeNode(string deviceId)
        {
            Print("DispVehInTreeNode", deviceId);
        }

        public void SortPlayRowNumber_CallBack(int num)
        {
            Print("SortPlayRowNumber_CallBack", num);
        }

        public void TempDrawRect_CallBack(string points, string tempAreaId)
        {
            Print("TempDrawRect_CallBack", points, tempAreaId);
        }

        public void TempDrawCircle_CallBack(double lng, double lat, int radius, string tempAreaId)
        {
            Print("TempDrawCircle_CallBack", lng, lat, radius, tempAreaId);
        }

        public void TempDrawPolygon_CallBack(string points, string tempAreaId)
        {
            Print("TempDrawPolygon_CallBack", points, tempAreaId);
        }

        /// <summary>
        /// 点击车辆时的地址：百度逆地理编码
        /// </summary>
        public string GetWeiInfoByLatLng_CallBack(double lng, double lat)
        {
            // The address from BaiduMap.GetLocation is both printed and returned, so the caller
            // receives it as the callback's result.
            string address = BaiduMap.GetLocation(lng, lat);
            Print("GetWeiInfoByLatLng_CallBack", lng, lat, address);
            return address;
        }

        public void ShowAllMarkersInMap_CallBack()
        {
            Print("ShowAllMarkersInMap_CallBack");
            ucMap.ShowBookMark(new MarkerEntity { NewId = 1, MarkerName = "加油站", Lng = 116.40, Lat = 39.91, IconName = "", PosInfo = "东长安街", LxrName = "张三", LxrXB = "男", LxrTel = "010-12345678", IsPKC = 1, No = "P1" });
        }

        public void ShowAllLinesInMap_CallBack()
        {
            Print("ShowAllLinesInMap_CallBack");
            // Points is a semicolon-separated list of "lng,lat" pairs; this sample has three,
            // running from 116.32,39.90 to 116.45,39.91.
            ucMap.ShowLine(new LineEntity { LineId = 1, LineName = "一号线", LineCaption = "", ShouOrAutoLine = 0, Points = "116.32,39.90;116.40,39.91;116.45,39.91" });
        }

        public void ShowAllAreaInMap_CallBack()
        {
            Print("ShowAllAreaInMap_CallBack");
            // The rectangle is given by its left-bottom corner (116.30, 39.85) and its right-top
            // corner (116.35, 39.88).
            ucMap.ShowRecCircleArea(new AreaEntity { AreaType = "矩形区域", AreaName = "仓库", AreaCaption = "", LeftBottomLng = 116.30, LeftBottompLat = 39.85, RightTopLng = 116.35, RightTopLat = 39.88 });
        }
        #endregion
    }
}
