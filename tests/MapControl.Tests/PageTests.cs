/*
 * Runs UCMapControl's page operations end to end against a map page loaded in a WebBrowser, once
 * for each page name through the two small subclasses. Each test gets a form holding the control,
 * opens the page with a MapHost, waits for the load callback, then initialises the map and waits
 * for the reported default view. Actions go through the control's public methods or MapHelper, and
 * user input goes through the page's __user_* script functions. Results are read back from
 * host.Calls or from the JSON snapshot that the page's __map_state function returns.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using MapControl;
using MapControl.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MapControl.Tests
{
    /// <summary>
    /// Runs every PageTests test on the baidu page.
    /// </summary>
    public class BaiduPageTests : PageTests
    {
        public BaiduPageTests() : base("baidu")
        {
        }
    }

    /// <summary>
    /// Runs the same tests on the mapabc page.
    /// </summary>
    public class MapabcPageTests : PageTests
    {
        public MapabcPageTests() : base("mapabc")
        {
        }
    }

    /// <summary>
    /// The page's jobs through UCMapControl as a host uses it, with Map/&lt;mapName&gt;.html in the
    /// browser engine stand-in and the map API stand-in.
    /// </summary>
    public abstract class PageTests : IDisposable
    {
        /// <summary>
        /// The form owns the control, so disposing it in Dispose tears down the control and its
        /// browser.
        /// </summary>
        readonly Form form = new Form();
        readonly UCMapControl map = new UCMapControl();
        readonly MapHost host = new MapHost();
        /// <summary>
        /// This is the control's only WebBrowser child, used to call page script directly.
        /// </summary>
        readonly WebBrowser browser;
        readonly string mapName;

        protected PageTests(string mapName)
        {
            this.mapName = mapName;
            host.Control = map;
            // The control joins a form before the map is opened; the form is shown only in the
            // test that needs it.
            form.Controls.Add(map);
            // Single throws unless the control holds exactly one browser.
            browser = map.Controls.OfType<WebBrowser>().Single();
            map.OpenMap(host, mapName);
            // Heard pumps the message loop until the load callback arrives or five seconds pass.
            Assert.True(host.Heard("Map_DocumentCompleted_CallBack:"));
            // The configured centre is 116.0,39.0 at zoom 10, and MapFullView and MoveToCenter
            // later return to these values.
            map.InitMap(new MapConfigEntity { map_key = "KEY", blng = 116.0, blat = 39.0, zoom = 10, is_get_address = 1 });
            // The reported view, 116.38672,39.90805 at zoom 8, differs from the configured one,
            // and later zoom checks count from 8.
            Assert.True(host.Heard("GetMapDefaultView_CallBack:116.38672|39.90805|8"));
        }

        public void Dispose()
        {
            form.Dispose();
        }

        JObject State()
        {
            // Parses a fresh snapshot of zoom, center, tool, overlays and infoWindow on each call.
            return JObject.Parse((string)browser.Document.InvokeScript("__map_state"));
        }

        void User(string function, params object[] args)
        {
            // Calls a page function that plays a user's box, click or drawing.
            browser.Document.InvokeScript(function, args);
        }

        JToken[] Overlays(string type)
        {
            return State()["overlays"].Where(o => (string)o["type"] == type).ToArray();
        }

        static string Vehicles(params VehicleEntity[] list)
        {
            // The control receives JSON with lower-case property names.
            return JsonConvert.SerializeObject(list, new JsonSerializerSettings { ContractResolver = new LowerCaseContractResolver() });
        }

        static VehicleEntity Vehicle(string id, double mapLng, double mapLat)
        {
            // Real coordinates sit 0.01 below the map ones, so a test can tell which pair a call
            // used: map 116.4,39.4 has real 116.39,39.39.
            return new VehicleEntity { DeviceID = id, Cph = "京A" + id, Lng = mapLng - 0.01, Lat = mapLat - 0.01, MapLng = mapLng, MapLat = mapLat, Angle = "90" };
        }

        /// <summary>
        /// Opens a map that has no page and closes the message box that this shows; gives the box's
        /// title, or null when none was shown.
        /// </summary>
        static string OpenUnknownMap(UCMapControl control, MapHost host)
        {
            string title = null;
            // A Windows Forms timer ticks on this thread even while OpenMap waits in a modal box,
            // so it can close that box.
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // The first open modal form is taken to be the message box.
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                    if (box != null)
                    {
                        title = box.Text;
                        box.Close();
                    }
                };
                timer.Start();
                // Returns once the timer has closed the box; the using then disposes the timer.
                control.OpenMap(host, "nosuch");
            }
            // Null means no modal form appeared.
            return title;
        }

        [Fact]
        public void OpenAndInitReportTheDefaultViewAndAnUnknownMapIsRefused()
        {
            // InitMap stored the reported view in DefaultView.
            Assert.Equal(116.38672, map.DefaultView.blng);
            Assert.Equal(8, (int)State()["zoom"]);
            // A control that was never opened, in its own shown form, refuses the unknown map with
            // this box title.
            using (Form other = new Form())
            {
                UCMapControl unopened = new UCMapControl();
                other.Controls.Add(unopened);
                other.Show();
                Assert.Equal("打开地图", OpenUnknownMap(unopened, new MapHost()));
            }
            // A marker now on the page shows whether the refusal below replaces the loaded page.
            map.OperationMap(MapMethod.ShowMark);
            form.Show();
            Assert.Equal("打开地图", OpenUnknownMap(map, host));
            // The unchanged zoom, the surviving marker and a single load callback show the page
            // was neither replaced nor reloaded.
            Assert.Equal(8, (int)State()["zoom"]);
            Assert.Single(Overlays("marker"));
            Assert.Single(host.Calls, "Map_DocumentCompleted_CallBack:");
        }

        [Fact]
        public void RefreshMapReloadsTheOpenedMap()
        {
            map.OperationMap(MapMethod.RefreshMap);
            // The count must reach exactly two, meaning one reload.
            Assert.True(MapHost.Pump(() => host.Calls.Count(c => c == "Map_DocumentCompleted_CallBack:") == 2));
            Assert.EndsWith(mapName + ".html", browser.Url.ToString());
        }

        [Fact]
        public void ZoomFullViewPanAndTools()
        {
            // Each zoom step is one level: 8 to 9 here, then down twice to 7.
            map.OperationMap(MapMethod.ZoomIn);
            Assert.Equal(9, (int)State()["zoom"]);
            map.OperationMap(MapMethod.ZoomOut);
            map.OperationMap(MapMethod.ZoomOut);
            Assert.Equal(7, (int)State()["zoom"]);
            map.OperationMap(MapMethod.PullFrameZoomIn);
            // A box from 116 to 117 and 39 to 40 zooms in one level, 7 to 8, and centres on its
            // middle, 116.5.
            User("__user_box", 116.0, 39.0, 117.0, 40.0);
            Assert.Equal(8, (int)State()["zoom"]);
            Assert.Equal(116.5, (double)State()["center"]["lng"]);
            map.OperationMap(MapMethod.PullFrameZoomOut);
            // A box zoom-out goes back one level, 8 to 7.
            User("__user_box", 116.0, 39.0, 117.0, 40.0);
            Assert.Equal(7, (int)State()["zoom"]);
            map.OperationMap(MapMethod.Rule);
            Assert.Equal("rule", (string)State()["tool"]);
            map.OperationMap(MapMethod.Pan);
            // Pan leaves no active tool.
            Assert.Equal(JTokenType.Null, State()["tool"].Type);
            map.OperationMap(MapMethod.MapFullView);
            // Full view restores InitMap's zoom 10 and latitude 39.0.
            Assert.Equal(10, (int)State()["zoom"]);
            Assert.Equal(39.0, (double)State()["center"]["lat"]);
        }

        [Fact]
        public void SetAndGetTheDefaultView()
        {
            map.DefaultView = new PointEntity { blng = 113.3, blat = 23.1, zoom = 12 };
            // Centres the page on DefaultView.
            map.OperationMap(MapMethod.SetDefaultView);
            Assert.Equal(113.3, (double)State()["center"]["lng"]);
            map.OperationMap(MapMethod.ZoomIn);
            // The page reports its current view, now at zoom 13 after the zoom-in, and the control
            // stores it as well.
            map.OperationMap(MapMethod.GetDefaultView);
            Assert.Equal("set_map_default_callback:{\"blng\":113.3,\"blat\":23.1,\"zoom\":13}", host.Last("set_map_default_callback"));
            Assert.Equal(13, map.DefaultView.zoom);
        }

        [Fact]
        public void LookUpFindsTheVehiclesInTheBox()
        {
            // The map positions 116.1,39.1 and 116.5,39.5 fall inside the box below, while 117.5
            // lies east of it.
            map.SetVehicleArray(Vehicles(Vehicle("1", 116.1, 39.1), Vehicle("2", 116.5, 39.5), Vehicle("3", 117.5, 39.5)));
            map.OperationMap(MapMethod.LookUp);
            User("__user_box", 116.0, 39.0, 117.0, 40.0);
            // Only the ids inside the box come back, joined by commas with no trailing comma.
            Assert.Equal("DsipAreaVeh_CallBack:1,2", host.Last("DsipAreaVeh_CallBack"));
            // The selection box leaves no polygon behind.
            Assert.Empty(Overlays("polygon"));
        }

        [Theory]
        [InlineData(MapMethod.AddMark, "116.1,39.1", "{\"type\":1,\"points\":[{\"lng\":116.1,\"lat\":39.1}]}")]
        [InlineData(MapMethod.AddLine, "116.1,39.1;116.2,39.2", "{\"type\":2,\"points\":[{\"lng\":116.1,\"lat\":39.1},{\"lng\":116.2,\"lat\":39.2}]}")]
        [InlineData(MapMethod.AddRect, "116.1,39.1;116.2,39.2", "{\"type\":3,\"points\":[{\"lng\":116.1,\"lat\":39.1},{\"lng\":116.2,\"lat\":39.1},{\"lng\":116.2,\"lat\":39.2},{\"lng\":116.1,\"lat\":39.2}]}")]
        [InlineData(MapMethod.AddCircle, "116.1,39.1", "{\"type\":4,\"center\":{\"lng\":116.1,\"lat\":39.1},\"radius\":500}")]
        [InlineData(MapMethod.AddPolygon, "116.1,39.1;116.2,39.2;116.3,39.1", "{\"type\":5,\"points\":[{\"lng\":116.1,\"lat\":39.1},{\"lng\":116.2,\"lat\":39.2},{\"lng\":116.3,\"lat\":39.1}]}")]
        public void AddDrawingReportsTheShape(MapMethod method, string points, string shape)
        {
            map.OperationMap(method);
            // The second argument is the circle's radius; the other shapes do not use it.
            User("__user_draw", points, 500);
            // Types 1 to 5 run mark, line, rectangle, circle, polygon, and a rectangle's two
            // corners come back as four, counter-clockwise from 116.1,39.1.
            Assert.Equal("add_drawing_callback:" + shape, host.Last("add_drawing_callback"));
        }

        [Fact]
        public void ShowAndHideMarkersLinesAndAreas()
        {
            // The items shown come from MapHost's ShowAll callbacks, which push them back through
            // host.Control.
            map.OperationMap(MapMethod.ShowMark);
            map.OperationMap(MapMethod.ShowLine);
            map.OperationMap(MapMethod.ShowRect);
            Assert.Equal("加油站", (string)Overlays("marker").Single()["text"]);
            // The trailing ';' in the line's points still gives two path points.
            Assert.Equal(2, Overlays("polyline").Single()["path"].Count());
            // Index 2 is the rectangle's right-top corner, at 116.3.
            Assert.Equal(116.3, (double)Overlays("polygon").Single()["path"][2]["lng"]);
            map.OperationMap(MapMethod.HideMark);
            map.OperationMap(MapMethod.HideLine);
            map.OperationMap(MapMethod.HideRect);
            Assert.Empty(State()["overlays"]);
        }

        [Theory]
        [InlineData("AddBookMarkMode", "__user_draw", "SaveMarkerInMap_CallBack:116.1|39.1|116.1|39.1")]
        [InlineData("SetDrawLineMode", "__user_draw", "SaveLineInMap_CallBack:116.1,39.1;116.2,39.2")]
        [InlineData("AddKeyPoint", "__user_click", "SaveKeyPointInMap_CallBack:116.1|39.1")]
        [InlineData("AddLuDuanPoint", "__user_click", "SaveLuDuanPointInMap_CallBack:116.1|39.1")]
        [InlineData("DrawRecArea3", "__user_draw", "SaveRecAreaInMap_CallBack:116.1,39.1;116.2,39.2")]
        [InlineData("DrawRecArea4", "__user_draw", "SaveCircleAreaInMap_CallBack:116.1|39.1|14071")]
        [InlineData("AddAreaMode", "__user_draw", "SaveAreaInMap_CallBack:116.1,39.1;116.2,39.2")]
        public void ModesReachTheirSaveCallbacksAndAreCancelled(string mode, string user, string saved)
        {
            // Puts the page into the chosen mode through MapHelper on the browser.
            switch (mode)
            {
                case "AddBookMarkMode": MapHelper.AddBookMarkMode(browser); break;
                case "SetDrawLineMode": MapHelper.SetDrawLineMode(browser); break;
                case "AddKeyPoint": MapHelper.AddKeyPoint(browser); break;
                case "AddLuDuanPoint": MapHelper.AddLuDuanPoint(browser); break;
                // Type 3 reaches SaveRecAreaInMap_CallBack and type 4 reaches
                // SaveCircleAreaInMap_CallBack.
                case "DrawRecArea3": MapHelper.DrawRecArea(browser, 3, 1); break;
                case "DrawRecArea4": MapHelper.DrawRecArea(browser, 4, 1); break;
                case "AddAreaMode": MapHelper.AddAreaMode(browser); break;
            }
            if (user == "__user_click")
            {
                User(user, 116.1, 39.1);
            }
            else
            {
                // Drawn modes get a two-point path, and click modes get a single point.
                User(user, "116.1,39.1;116.2,39.2");
            }
            // The entry name is the text before ':'; a bookmark reports the same pair twice, real
            // coordinates first.
            Assert.Equal(saved, host.Last(saved.Split(':')[0]));
            // Each mode leaves exactly one overlay.
            Assert.Single(State()["overlays"]);
            // All the cancels and both hides run whatever the mode, and together they must leave
            // the page empty.
            map.CancelKeyPointOrLuDuanPoint();
            map.CancelDrawRecQuYu(3);
            map.CancelDrawRecQuYu(4);
            map.CancelDrawAreaBaiDu();
            map.OperationMap(MapMethod.HideMark);
            map.OperationMap(MapMethod.HideLine);
            Assert.Empty(State()["overlays"]);
        }

        [Fact]
        public void ShowPointsLinesAndAreasThenClearThem()
        {
            map.ShowBookMark(new MarkerEntity { NewId = 5, MarkerName = "停车场", Lng = 116.2, Lat = 39.2, IconName = "", PosInfo = "西城", LxrName = "李四", LxrXB = "女", LxrTel = "120", IsPKC = 1, No = "P5" });
            // A click on the bookmark's point opens its info window.
            User("__user_click", 116.2, 39.2);
            // IsPKC = 1 and No P5 both show up in the content.
            Assert.Contains("停车场：是 P5", (string)State()["infoWindow"]["content"]);
            // Runs the page's DelBookMark with id 5, which reports back to the host.
            map.ExecuteJs("DelBookMark", new object[] { "5" });
            Assert.Equal("DelBookMarker_CallBack:5", host.Last("DelBookMarker_CallBack"));
            map.ShowLine(new LineEntity { LineId = 1, LineName = "环线", LineCaption = "", ShouOrAutoLine = 1, Points = "116.1,39.1;116.2,39.2;116.3,39.3" });
            // Without a trailing ';', three points give a three-point path.
            Assert.Equal(3, Overlays("polyline").Single()["path"].Count());
            map.ShowKeyPoint(new KeyPointEntity { Id = 1, KeyPointName = "收费站", Lng = 116.1, Lat = 39.1, LineWidth = 300, JinRuKeyPoint = true }, "环线");
            map.ShowLuDuanPoint(new LuDuanEntity { LuDuanId = 2, LuDuanName = "桥", PointLng = 116.3, PointLat = 39.3, LuDuanWidth = 200 }, "环线");
            // The marker text joins the line name, the key point name and a suffix for
            // JinRuKeyPoint true.
            Assert.Equal("环线 收费站 进入关键点", (string)Overlays("marker")[0]["text"]);
            // The circle radii come from LineWidth 300 and LuDuanWidth 200, in the order they were
            // shown.
            Assert.Equal(new[] { 300.0, 200.0 }, Overlays("circle").Select(c => (double)c["radius"]));
            map.ShowRecCircleArea(new AreaEntity { AreaType = "圆形区域", AreaName = "圆", AreaCaption = "", CircleLng = 116.5, CircleLat = 39.5, CircleBanJing = 1000 });
            map.ShowRecCircleArea(new AreaEntity { AreaId = 9, AreaType = "多边形区域", AreaName = "多边形", AreaCaption = "", AreaPoints = "116.1,39.1;116.2,39.2;116.3,39.1", Mark = "" });
            // The area's 1000 m circle joins the two point circles, three in all.
            Assert.Equal(3, Overlays("circle").Length);
            Assert.Equal(3, Overlays("polygon").Single()["path"].Count());
            MapHelper.YinCangKeyPoint(browser);
            MapHelper.YinCangLuDuanPoint(browser);
            MapHelper.ClearCirlceAndRedQuYu(browser);
            map.OperationMap(MapMethod.HideLine);
            // Together these calls remove every overlay added above.
            Assert.Empty(State()["overlays"]);
        }

        [Fact]
        public void VehiclesAreShownMovedTrackedAndRemoved()
        {
            map.AddVehToMap(Vehicles(Vehicle("1", 116.1, 39.1), Vehicle("2", 116.2, 39.2)));
            // The refresh moves vehicle 2 and ignores vehicle 3, which was never added.
            map.RefresgVehInMapExist(Vehicles(Vehicle("2", 116.4, 39.4), Vehicle("3", 116.5, 39.5)));
            // Markers sit at map longitudes: vehicle 1 stays at 116.1 and vehicle 2 has moved to
            // 116.4.
            Assert.Equal(new[] { 116.1, 116.4 }, Overlays("marker").Select(m => (double)m["point"]["lng"]));
            User("__user_click", 116.4, 39.4);
            Assert.Equal("DispVehInTreeNode:2", host.Last("DispVehInTreeNode"));
            // The address lookup gets the real coordinates, 0.01 below the clicked map point.
            Assert.Equal("GetWeiInfoByLatLng_CallBack:116.39|39.39", host.Last("GetWeiInfoByLatLng_CallBack"));
            // The info window shows the plate, <br/>, then the host's address.
            Assert.Equal("京A2<br/>" + host.Address, (string)State()["infoWindow"]["content"]);
            // The vehicle is removed by its plate, not by its device id.
            map.RemoveCancelCheckedVeh("京A1");
            Assert.Single(Overlays("marker"));
            map.MoveToLocation(Vehicle("7", 113.1, 23.1));
            // Centres on the vehicle's map coordinates.
            Assert.Equal(113.1, (double)State()["center"]["lng"]);
            map.ClientTrack(Vehicle("8", 113.2, 23.2));
            map.ClientTrack(Vehicle("8", 113.3, 23.3));
            // Two track calls give a two-point track line.
            Assert.Equal(2, Overlays("polyline").Single()["path"].Count());
            map.ClearTrackData();
            // Clearing the track leaves only vehicle 2's marker and no polyline.
            Assert.Equal("京A2", (string)Overlays("marker").Single()["text"]);
            Assert.Empty(Overlays("polyline"));
        }

        [Fact]
        public void PlaybackReportsEachPointReached()
        {
            map.PlayOpen(Vehicles(Vehicle("1", 116.1, 39.1), Vehicle("1", 116.2, 39.2), Vehicle("1", 116.3, 39.3)));
            map.PlayStep();
            map.PlayStep();
            map.PlayBack();
            map.MoveToLocationInHisMap(2);
            // Row reports from the two steps, the step back and the jump arrive in the order 0, 1,
            // 0, 2.
            Assert.Equal(new[] { 0, 1, 0, 2 }, host.Calls.Where(c => c.StartsWith("SortPlayRowNumber")).Select(c => int.Parse(c.Split(':')[1])));
            // Only the playback marker remains, at row 2's map longitude of 116.3.
            Assert.Equal(116.3, (double)Overlays("marker").Single()["point"]["lng"]);
            map.StopPlay();
            Assert.Empty(State()["overlays"]);
            // Cleared so that Heard below cannot match an earlier report.
            host.Calls.Clear();
            map.ChangeTimeStep(10);
            // Timed play runs on the page's timers, which Heard pumps until row 2 is reported.
            map.Play(true);
            Assert.True(host.Heard("SortPlayRowNumber_CallBack:2"));
            // Timed play draws the route through all three points.
            Assert.Equal(3, Overlays("polyline").Single()["path"].Count());
            map.PausePlay();
            map.PlayBack();
            // After the pause, a step back reports row 1 as the latest call.
            Assert.Equal("SortPlayRowNumber_CallBack:1", host.Calls.Last());
        }

        [Fact]
        public void TemporaryAreasAreDrawnNamedAndCleared()
        {
            map.TempDrawRect("矩形");
            User("__user_box", 116.1, 39.1, 116.2, 39.2);
            // The box's two corners become four, and ids count temp1, temp2, temp3 in drawing
            // order.
            Assert.Equal("TempDrawRect_CallBack:116.1,39.1;116.2,39.1;116.2,39.2;116.1,39.2|temp1", host.Last("TempDrawRect_CallBack"));
            map.TempDrawRect("圆形");
            User("__user_draw", "116.3,39.3", 800);
            // The circle reports its centre, radius 800 and its id.
            Assert.Equal("TempDrawCircle_CallBack:116.3|39.3|800|temp2", host.Last("TempDrawCircle_CallBack"));
            map.TempDrawRect("多边形");
            User("__user_draw", "116.1,39.1;116.2,39.2;116.3,39.1");
            Assert.Equal("TempDrawPolygon_CallBack:116.1,39.1;116.2,39.2;116.3,39.1|temp3", host.Last("TempDrawPolygon_CallBack"));
            map.TempDrawRect("矩形");
            map.TempDrawRect("平移");
            // Picking a drawing tool and then the pan tool leaves no active tool.
            Assert.Equal(JTokenType.Null, State()["tool"].Type);
            // Removes only temp2, the circle.
            map.ClearArea("temp2");
            Assert.Empty(Overlays("circle"));
            map.ClearTempDrawArea();
            Assert.Empty(State()["overlays"]);
        }

        [Fact]
        public void MoveToCenterGoesBackToTheInitialCentre()
        {
            map.MoveToLocation(Vehicle("1", 113.1, 23.1));
            map.MoveToCenter();
            // Returns to InitMap's longitude 116.0, not to the last move's 113.1.
            Assert.Equal(116.0, (double)State()["center"]["lng"]);
        }
    }
}
