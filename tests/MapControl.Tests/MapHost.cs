/*
 * Records every call the control makes on its host as a "Name:arg|arg" string in Calls, in call
 * order, so tests can assert on exact text. The three ShowAll callbacks answer by pushing one
 * fixed marker, line or rectangle back through Control, which PageTests sets before opening the
 * page. Pump, Heard and Last drive the Windows Forms message loop on the calling thread until an
 * expected entry appears or five seconds pass. This lets tests wait for replies that the page
 * makes from its own timers and events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using MapControl;
using MapControl.Entity;

namespace MapControl.Tests
{
    /// <summary>
    /// The host object that UCMapControl hands the page's calls to, with the methods that it looks
    /// up by name; each call is written down as "Name:arg|arg".
    /// </summary>
    public class MapHost
    {
        /// <summary>
        /// Appended to in call order; tests read, filter and clear it directly.
        /// </summary>
        public readonly List<string> Calls = new List<string>();
        /// <summary>
        /// Only the ShowAll callbacks use this. CallbackTests leaves it null and never reaches
        /// them.
        /// </summary>
        public UCMapControl Control;
        /// <summary>
        /// This is returned by GetWeiInfoByLatLng_CallBack, and tests compare page text against it.
        /// </summary>
        public string Address = "北京市东城区";

        void Note(string name, params object[] args)
        {
            // Arguments are joined by their string form, so a call with none records "Name:" with
            // an empty tail, which is what tests expect for Map_DocumentCompleted_CallBack.
            Calls.Add(name + ":" + string.Join("|", args));
        }

        public void Map_DocumentCompleted_CallBack() { Note("Map_DocumentCompleted_CallBack"); }
        public void GetMapDefaultView_CallBack(PointEntity pe) { Note("GetMapDefaultView_CallBack", pe.blng, pe.blat, pe.zoom); }
        /// <summary>
        /// The event name becomes the recorded name, so an event such as set_map_default_callback
        /// gets its own entry.
        /// </summary>
        public void MapControl_MapEvent(string name, string obj) { Note(name, obj); }
        public void DsipAreaVeh_CallBack(string ids) { Note("DsipAreaVeh_CallBack", ids); }
        public void SaveMarkerInMap_CallBack(string realLng, string realLat, string lng, string lat) { Note("SaveMarkerInMap_CallBack", realLng, realLat, lng, lat); }
        public void DelBookMarker_CallBack(string id) { Note("DelBookMarker_CallBack", id); }
        public void SaveLineInMap_CallBack(string points) { Note("SaveLineInMap_CallBack", points); }
        public void SaveKeyPointInMap_CallBack(string lng, string lat) { Note("SaveKeyPointInMap_CallBack", lng, lat); }
        public void SaveLuDuanPointInMap_CallBack(string lng, string lat) { Note("SaveLuDuanPointInMap_CallBack", lng, lat); }
        public void SaveRecAreaInMap_CallBack(string points) { Note("SaveRecAreaInMap_CallBack", points); }
        public void SaveCircleAreaInMap_CallBack(string lng, string lat, string radius) { Note("SaveCircleAreaInMap_CallBack", lng, lat, radius); }
        public void SaveAreaInMap_CallBack(string points) { Note("SaveAreaInMap_CallBack", points); }
        public void SortPlayRowNumber_CallBack(int num) { Note("SortPlayRowNumber_CallBack", num); }
        public void DispVehInTreeNode(string deviceid) { Note("DispVehInTreeNode", deviceid); }
        public void TempDrawRect_CallBack(string points, string tempAreaId) { Note("TempDrawRect_CallBack", points, tempAreaId); }
        public void TempDrawCircle_CallBack(double lng, double lat, int radius, string tempAreaId) { Note("TempDrawCircle_CallBack", lng, lat, radius, tempAreaId); }
        public void TempDrawPolygon_CallBack(string points, string tempAreaId) { Note("TempDrawPolygon_CallBack", points, tempAreaId); }

        public string GetWeiInfoByLatLng_CallBack(double lng, double lat)
        {
            Note("GetWeiInfoByLatLng_CallBack", lng, lat);
            return Address;
        }

        public void ShowAllMarkersInMap_CallBack()
        {
            // This is the single marker the ShowMark operation displays, and tests check its name
            // as the marker text.
            Control.ShowBookMark(new MarkerEntity { NewId = 7, MarkerName = "加油站", Lng = 116.4, Lat = 39.9, IconName = "", PosInfo = "东城", LxrName = "张三", LxrXB = "男", LxrTel = "110", No = "A1" });
        }

        public void ShowAllLinesInMap_CallBack()
        {
            // The points end with ';' and still give a two-point polyline on the page.
            Control.ShowLine(new LineEntity { LineId = 3, LineName = "一号线", LineCaption = "", ShouOrAutoLine = 0, Points = "116.1,39.1;116.2,39.2;" });
        }

        public void ShowAllAreaInMap_CallBack()
        {
            // The rectangle is given by two corners, and on the page its polygon has 116.3 at path
            // index 2.
            Control.ShowRecCircleArea(new AreaEntity { AreaType = "矩形区域", AreaName = "仓库", AreaCaption = "", LeftBottomLng = 116.1, LeftBottompLat = 39.1, RightTopLng = 116.3, RightTopLat = 39.3 });
        }

        /// <summary>
        /// Runs the message loop, where the page's timers and the engine's load run, until the
        /// condition holds or five seconds have passed.
        /// </summary>
        public static bool Pump(Func<bool> until)
        {
            // The deadline is five seconds after the first check.
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!until() && DateTime.Now < end)
            {
                // Processes pending messages so page timers and browser loading can advance; the
                // short sleep keeps the loop from spinning hard.
                Application.DoEvents();
                Thread.Sleep(2);
            }
            // The condition is checked once more so one met at the deadline still counts; false
            // means it never held in five seconds.
            return until();
        }

        public bool Heard(string call)
        {
            // Needs an exact entry, such as "Map_DocumentCompleted_CallBack:" for a call with no
            // arguments.
            return Pump(() => Calls.Contains(call));
        }

        public string Last(string name)
        {
            // Matching the name plus ':' stops a name from matching longer names that start the
            // same way.
            Pump(() => Calls.Any(c => c.StartsWith(name + ":")));
            // Returns the newest matching entry, or null when none arrived in time.
            return Calls.LastOrDefault(c => c.StartsWith(name + ":"));
        }
    }
}
