// Stand-in for a browser engine, not a browser. Mono's WebBrowser loads it when
// MONO_BROWSER_ENGINE=webkit (an assembly named mono-webkit beside the program). It reads the local
// page, runs its scripts in Jint (ES5) with the small window and document of dom.js, and runs the
// stand-ins of the map APIs (stub.js with bmap.js or amap.js) for their script addresses. Nothing is drawn.
// Mono's HtmlDocument.InvokeScript hands the engine eval ('name("a",1)'); with string arguments
// wrapped in double quotes but not escaped: when the page function declares one parameter, all that
// stands between the parentheses is that one argument, else the arguments are split at commas
// outside quotes.
// Reload leaves the page as it is: Mono's WebBrowser calls Refresh to repaint, and nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Jint;
using Jint.Native;
using Mono.WebBrowser;
using Mono.WebBrowser.DOM;

namespace Mono.WebKit
{
    public class WebBrowser : IWebBrowser, INavigation
    {
        /// <summary>
        /// Host names whose scripts are replaced by a stand-in resource, run once a page.
        /// </summary>
        static readonly Dictionary<string, string> ApiStandIns = new Dictionary<string, string>
        {
            { "api.map.baidu.com", "bmap.js" },
            { "webapi.amap.com", "amap.js" },
        };

        Control owner;
        Engine js;
        Document document;
        string url;
        List<string> apisRun = new List<string>();
        Dictionary<int, Timer> timers = new Dictionary<int, Timer>();
        int lastTimer;

        public bool Load(IntPtr handle, int width, int height)
        {
            owner = Control.FromHandle(handle);
            return true;
        }

        public void Go(string url)
        {
            Shutdown();
            apisRun.Clear();
            this.url = url;
            string page = new Uri(url).LocalPath;
            string html = File.ReadAllText(page);
            js = new Engine();
            js.SetValue("external", ((System.Windows.Forms.WebBrowser)owner).ObjectForScripting);
            js.SetValue("setTimeout", new Func<JsValue, double, int>((f, ms) => StartTimer(f, ms, false)));
            js.SetValue("setInterval", new Func<JsValue, double, int>((f, ms) => StartTimer(f, ms, true)));
            js.SetValue("clearTimeout", new Action<JsValue>(ClearTimer));
            js.SetValue("clearInterval", new Action<JsValue>(ClearTimer));
            js.SetValue("alert", new Action<string>(text => Console.Error.WriteLine("alert: " + text)));
            js.SetValue("__loadScript", new Action<JsValue>(LoadScript));
            js.Execute(Resource("dom.js"));
            foreach (Match m in Regex.Matches(html, "<script([^>]*)>([\\s\\S]*?)</script>", RegexOptions.IgnoreCase))
            {
                Match src = Regex.Match(m.Groups[1].Value, "src=\"([^\"]+)\"");
                if (src.Success)
                {
                    RunSource(new Uri(new Uri(url), src.Groups[1].Value));
                }
                else
                {
                    RunGlobal(m.Groups[2].Value);
                }
            }
            document = new Document(this);
            owner.BeginInvoke(new Action(() => LoadFinished?.Invoke(this, new LoadFinishedEventArgs(url))));
        }

        /// <summary>
        /// A script element appended by the page: runs its source, then its onload, as a browser does
        /// once the script has arrived.
        /// </summary>
        void LoadScript(JsValue element)
        {
            js.Invoke("__setCurrentScript", element);
            RunSource(new Uri(new Uri(url), js.GetValue(element, "src").AsString()));
            js.Invoke("__setCurrentScript", JsValue.Null);
            JsValue onload = js.GetValue(element, "onload");
            if (onload.Is<ICallable>())
            {
                StartTimer(onload, 0, false);
            }
        }

        void RunSource(Uri source)
        {
            if (source.IsFile)
            {
                RunGlobal(File.ReadAllText(source.LocalPath));
            }
            else if (ApiStandIns.ContainsKey(source.Host) && !apisRun.Contains(source.Host))
            {
                if (apisRun.Count == 0)
                {
                    RunGlobal(Resource("stub.js"));
                }
                apisRun.Add(source.Host);
                RunGlobal(Resource(ApiStandIns[source.Host]));
            }
        }

        /// <summary>
        /// Jint runs a script in the context of whatever is running; a loaded script belongs to the
        /// global scope, even when a page function appended it.
        /// </summary>
        void RunGlobal(string script)
        {
            js.EnterExecutionContext(js.GlobalEnvironment, js.GlobalEnvironment, js.Global);
            try
            {
                js.Execute(script);
            }
            finally
            {
                js.LeaveExecutionContext();
            }
        }

        static string Resource(string name)
        {
            using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(name)))
            {
                return reader.ReadToEnd();
            }
        }

        int StartTimer(JsValue callback, double ms, bool repeat)
        {
            int id = ++lastTimer;
            Timer timer = new Timer { Interval = Math.Max(1, (int)ms) };
            timer.Tick += (s, e) =>
            {
                if (!repeat)
                {
                    StopTimer(id);
                }
                Call(() => callback.Invoke());
            };
            timers[id] = timer;
            timer.Start();
            return id;
        }

        /// <summary>
        /// clearTimeout and clearInterval: as in a browser, a value that is no timer's id is ignored.
        /// </summary>
        void ClearTimer(JsValue id)
        {
            if (id.IsNumber())
            {
                StopTimer((int)id.AsNumber());
            }
        }

        void StopTimer(int id)
        {
            Timer timer;
            if (timers.TryGetValue(id, out timer))
            {
                timer.Dispose();
                timers.Remove(id);
            }
        }

        /// <summary>
        /// A script error is reported on the console and the call gives null, as a browser that
        /// suppresses script errors does.
        /// </summary>
        static JsValue Call(Func<JsValue> call)
        {
            try
            {
                return call();
            }
            catch (System.Exception ex)
            {
                Console.Error.WriteLine("script error: " + ex.Message);
                return JsValue.Null;
            }
        }

        internal string InvokeScript(string script)
        {
            Match m = Regex.Match(script, "^eval \\('(\\w+)\\(([\\s\\S]*)\\)'\\);$");
            JsValue function = js.GetValue(m.Groups[1].Value);
            if (!function.Is<ICallable>())
            {
                return null;
            }
            string text = m.Groups[2].Value;
            List<string> parts = new List<string>();
            if (js.GetValue(function, "length").AsNumber() == 1)
            {
                parts.Add(text);
            }
            else if (text.Length > 0)
            {
                parts.AddRange(Regex.Split(text, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)"));
            }
            JsValue[] args = parts.ConvertAll(Argument).ToArray();
            JsValue result = Call(() => function.Invoke(args));
            return result.IsNull() || result.IsUndefined() ? null : result.ToString();
        }

        static JsValue Argument(string text)
        {
            double number;
            if (text.Length > 1 && text[0] == '"' && text[text.Length - 1] == '"')
            {
                return new JsValue(text.Substring(1, text.Length - 2));
            }
            if (text == "True" || text == "False")
            {
                return new JsValue(text == "True");
            }
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
            {
                return new JsValue(number);
            }
            return new JsValue(text);
        }

        internal string Url
        {
            get { return url; }
        }

        public IDocument Document
        {
            get { return document; }
        }

        public INavigation Navigation
        {
            get { return this; }
        }

        public bool Initialized
        {
            get { return owner != null; }
        }

        public void Go(string url, LoadFlags flags)
        {
            Go(url);
        }

        public void Reload()
        {
            Reload(ReloadOption.None);
        }

        /// <summary>
        /// Mono's WebBrowser calls Refresh to repaint, as when a dialog disables the form, and forgets
        /// its document first. Nothing is drawn, so the page stays as it is and the control gets its
        /// document back; with no page loaded, nothing happens.
        /// </summary>
        public void Reload(ReloadOption option)
        {
            if (document != null)
            {
                typeof(WebBrowserBase).GetField("documentReady", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(owner, true);
            }
        }

        public void Resize(int width, int height)
        {
        }

        public void Activate()
        {
        }

        public void Deactivate()
        {
        }

        public void FocusOut()
        {
        }

        public void Shutdown()
        {
            foreach (Timer t in timers.Values)
            {
                t.Dispose();
            }
            timers.Clear();
        }

        public void FocusIn(FocusOption focus) => throw new NotSupportedException();
        public void Render(byte[] data) => throw new NotSupportedException();
        public void Render(string html) => throw new NotSupportedException();
        public void Render(string html, string uri, string contentType) => throw new NotSupportedException();
        public void ExecuteScript(string script) => throw new NotSupportedException();
        public IWindow Window => throw new NotSupportedException();
        public bool Offline { get => false; set => throw new NotSupportedException(); }
        public bool Back() => throw new NotSupportedException();
        public bool Forward() => throw new NotSupportedException();
        public void Home() => throw new NotSupportedException();
        public void Stop() => throw new NotSupportedException();
        public void Go(int offset) => throw new NotSupportedException();
        public void Go(int offset, bool relative) => throw new NotSupportedException();
        public bool CanGoBack => false;
        public bool CanGoForward => false;
        public int HistoryCount => 0;

#pragma warning disable 0067
        public event NodeEventHandler KeyDown, KeyPress, KeyUp, MouseClick, MouseDoubleClick, MouseDown, MouseEnter, MouseLeave, MouseMove, MouseUp;
        public event EventHandler Focus;
        public event CreateNewWindowEventHandler CreateNewWindow;
        public event AlertEventHandler Alert;
        public event LoadStartedEventHandler LoadStarted;
        public event LoadCommitedEventHandler LoadCommited;
        public event ProgressChangedEventHandler ProgressChanged;
        public event LoadFinishedEventHandler LoadFinished;
        public event StatusChangedEventHandler StatusChanged;
        public event SecurityChangedEventHandler SecurityChanged;
        public event ContextMenuEventHandler ContextMenuShown;
        public event NavigationRequestedEventHandler NavigationRequested;
#pragma warning restore 0067
    }
}
