/*
 * Calls UCMapControl's page-facing callbacks directly, with a MapHost as objInvoke so each
 * forwarded call lands in host.Calls. It also checks MapJiuPian's offset arithmetic against a
 * seeded HttpRuntime cache entry. xUnit builds a new instance for each test, so every test starts
 * with a fresh control and an empty Calls list.
 */
using System;
using System.IO;
using System.Web;
using MapControl;
using Xunit;

namespace MapControl.Tests
{
    /// <summary>
    /// The page-to-host callbacks of UCMapControl, called as the page calls them, and MapJiuPian on
    /// its cache. MapJiuPian's database path is never reached: under Mono an OleDbConnection ends the
    /// process from its finalizer.
    /// </summary>
    public class CallbackTests : IDisposable
    {
        readonly UCMapControl map = new UCMapControl();
        readonly MapHost host = new MapHost();

        public CallbackTests()
        {
            // Callbacks forward to objInvoke; the address test later sets it to null to reach the
            // empty fallback.
            map.objInvoke = host;
        }

        public void Dispose()
        {
            map.Dispose();
        }

        [Fact]
        public void DsipAreaVehTrimsTheLastCommaAndDropsEmpty()
        {
            map.DsipAreaVeh_CallBack("a,b,");
            map.DsipAreaVeh_CallBack("");
            // The trailing comma is cut to give a,b, and the empty call forwards nothing, so only
            // one entry is recorded.
            Assert.Equal(new[] { "DsipAreaVeh_CallBack:a,b" }, host.Calls);
        }

        [Fact]
        public void DefaultViewIsStoredAndHandedOn()
        {
            map.GetMapDefaultView_CallBack("116.4", "39.9", "11");
            Assert.Equal(39.9, map.DefaultView.blat);
            // The strings are parsed into DefaultView, then forwarded as a PointEntity that
            // MapHost records as blng|blat|zoom.
            Assert.Equal(new[] { "GetMapDefaultView_CallBack:116.4|39.9|11" }, host.Calls);
        }

        [Fact]
        public void DefaultViewThatDoesNotParseIsLogged()
        {
            // The message comes from double.Parse on the same text, so the expected log tail
            // matches the runtime's own wording.
            string message = Assert.Throws<FormatException>(() => double.Parse("北纬")).Message;
            // The log file sits under the working directory and is named by the two-digit day of
            // the month.
            string log = Path.Combine(Environment.CurrentDirectory, "Log", "Log" + DateTime.Now.ToString("dd") + ".log");
            map.GetMapDefaultView_CallBack("116.4", "北纬", "11");
            Assert.Empty(host.Calls);
            // A failed parse makes no host call, and its message ends the log's last line.
            Assert.EndsWith("---   " + message, File.ReadAllLines(log)[File.ReadAllLines(log).Length - 1]);
        }

        [Fact]
        public void SetMapDefaultStoresTheViewAndRaisesTheEvent()
        {
            string json = "{\"blng\":116.5,\"blat\":40.1,\"zoom\":9}";
            map.set_map_default_callback(json);
            Assert.Equal(9, map.DefaultView.zoom);
            // The JSON is read into DefaultView and reaches MapControl_MapEvent unchanged, with
            // the callback's name as the event name.
            Assert.Equal(new[] { "set_map_default_callback:" + json }, host.Calls);
        }

        [Fact]
        public void SaveBookMarkerKeepsTheRealPairFirst()
        {
            map.SaveBookMarkerBaiDu_CallBack("116.1", "39.1", "116.2", "39.2");
            Assert.Equal(new[] { "SaveMarkerInMap_CallBack:116.1|39.1|116.2|39.2" }, host.Calls);
        }

        [Fact]
        public void AddressComesFromTheHostOrIsEmpty()
        {
            Assert.Equal(host.Address, map.GetWeiInfoByLatLng_CallBack(116.4, 39.9));
            map.objInvoke = null;
            // With a host, its answer is returned as is; with no host, the result is an empty
            // string.
            Assert.Equal("", map.GetWeiInfoByLatLng_CallBack(116.4, 39.9));
        }

        [Fact]
        public void JiuPianAddsAndTakesTheCachedOffset()
        {
            // Stores an offset of 0.5 in longitude and 0.25 in latitude under the key that the
            // lookup for 116.38672,39.90805 reads; the cache is process-wide.
            HttpRuntime.Cache["116.339.9"] = new[] { "0.5", "0.25" };
            // 116.38672 + 0.5 gives 116.88672 and 39.90805 + 0.25 gives 40.15805, while 117,39 has
            // no entry and passes through unchanged.
            Assert.Equal("116.88672,40.15805;117,39", MapJiuPian.GetGpsPointToMap("116.38672,39.90805;117,39"));
            // The reverse direction subtracts the offset: 115.88672 and 39.65805.
            Assert.Equal("115.88672,39.65805", MapJiuPian.GetMapPointToGps("116.38672,39.90805"));
        }
    }
}
