/* Stand-in for the AMap (高德) JavaScript API 1.4 with its MouseTool plugin, run by the browser
   engine stand-in for the API's script address, on top of stub.js (the state it keeps and the
   user's functions). It is not the API and draws nothing. */
(function (w, s) {
    var A = w.AMap = {};
    function overlay(type, init) {
        var o = s.overlay(type, 'on', 'off', function (opts) { init.call(this, opts || {}); });
        o.prototype.setMap = function (map) { if (map) s.add(this); else s.remove(this); };
        return o;
    }

    A.LngLat = function (lng, lat) { this.lng = +lng; this.lat = +lat; };
    s.point = function (p) { return p instanceof A.LngLat ? p : new A.LngLat(p[0] === undefined ? p.lng : p[0], p[1] === undefined ? p.lat : p[1]); };
    A.Pixel = function (x, y) { this.x = x; this.y = y; };
    A.InfoWindow = function (opts) { this.content = opts.content; };
    A.InfoWindow.prototype.open = function (map, p) { map.infoWindow = { content: this.content, point: s.point(p) }; };
    A.Text = overlay('label', function (opts) { this.content = opts.text; this.point = s.point(opts.position); });
    A.Marker = overlay('marker', function (opts) { this.point = s.point(opts.position); this.angle = 0; this.label = opts.label; });
    A.Marker.prototype.setLabel = function (label) { this.label = label; };
    A.Marker.prototype.setAngle = function (angle) { this.angle = angle; };
    A.Polyline = overlay('polyline', function (opts) { this.path = s.points(opts.path || []); });
    A.Polygon = overlay('polygon', function (opts) { this.path = s.points(opts.path || []); });
    A.Circle = overlay('circle', function (opts) { this.point = s.point(opts.center); this.radius = +opts.radius; });
    s.make = {
        marker: function (p) { return new A.Marker({ position: p }); },
        polyline: function (path) { return new A.Polyline({ path: path }); },
        polygon: function (path) { return new A.Polygon({ path: path }); },
        circle: function (c, r) { return new A.Circle({ center: c, radius: r }); },
        label: function (text, p) { return new A.Text({ text: text, position: p }); }
    };

    A.Map = s.events(function (container, opts) {
        s.Map(this);
        opts = opts || {};
        if (opts.center) this.center = s.point(opts.center);
        if (opts.zoom) s.setZoom(opts.zoom);
    }, 'on', 'off');
    var M = A.Map.prototype;
    M.setZoomAndCenter = function (zoom, p) { s.setZoom(zoom); this.center = s.point(p); };
    M.panTo = function (p) { this.center = s.point(p); };
    M.getCenter = function () { return this.center; };
    M.getZoom = function () { return this.zoom; };
    M.zoomIn = function () { s.setZoom(this.zoom + 1); };
    M.zoomOut = function () { s.setZoom(this.zoom - 1); };
    M.clearInfoWindow = function () { this.infoWindow = null; };

    A.MouseTool = s.events(function (map) { this.map = map; }, 'on', 'off');
    var T = A.MouseTool.prototype;
    function mode(kind) { return function () { this.kind = kind; s.tool = this; }; }
    T.marker = mode('marker');
    T.polyline = mode('polyline');
    T.polygon = mode('polygon');
    T.rectangle = mode('rectangle');
    T.circle = mode('circle');
    T.rule = mode('rule');
    T.rectZoomIn = mode('rectZoomIn');
    T.rectZoomOut = mode('rectZoomOut');
    T.close = function () { if (s.tool === this) s.tool = null; };
    T.finish = function (pts, radius) {
        if (this.kind == 'rule') {
            s.measure(pts);
        } else if (this.kind == 'rectZoomIn' || this.kind == 'rectZoomOut') {
            s.zoomTo(pts, this.kind == 'rectZoomOut');
        } else {
            var o = s.shape(this.kind, pts, radius);
            s.add(o);
            this._fire('draw', { type: 'draw', obj: o });
        }
    };

    s.loaded();
})(this, __stub);
