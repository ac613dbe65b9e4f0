using System;
using System.Linq;
using System.Windows.Forms;
using MapControl;
using MapControl.Entity;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MapControl.Tests
{
    /// <summary>
    /// The page's jobs through UCMapControl as a host uses it, with Map/baidu.html in the browser
    /// engine stand-in and the map API stand-in.
    /// </summary>
    public class PageTests : IDisposable
    {
        readonly Form form = new Form();
        readonly UCMapControl map = new UCMapControl();
        readonly MapHost host = new MapHost();
        readonly WebBrowser browser;

        public PageTests()
        {
            host.Control = map;
            form.Controls.Add(map);
            browser = map.Controls.OfType<WebBrowser>().Single();
            map.OpenMap(host, "baidu");
            Assert.True(host.Heard("Map_DocumentCompleted_CallBack:"));
            map.InitMap(new MapConfigEntity { map_key = "KEY", blng = 116.0, blat = 39.0, zoom = 10, is_get_address = 1 });
            Assert.True(host.Heard("GetMapDefaultView_CallBack:116.38672|39.90805|8"));
        }

        public void Dispose()
        {
            form.Dispose();
        }

        JObject State()
        {
            return JObject.Parse((string)browser.Document.InvokeScript("__map_state"));
        }

        void User(string function, params object[] args)
        {
            browser.Document.InvokeScript(function, args);
        }

        [Fact]
        public void OpenAndInitReportTheDefaultView()
        {
            Assert.Equal(116.38672, map.DefaultView.blng);
            Assert.Equal(8, (int)State()["zoom"]);
        }
    }
}
