/* Stand-in for the Baidu Map JavaScript API v2 and its DrawingManager, DistanceTool and
   RectangleZoom libraries, run by the browser engine stand-in for the API's script addresses, on
   top of stub.js (the state it keeps and the user's functions). It is not the API and draws
   nothing. */
(function (w, s) {
    var B = w.BMap = {}, L = w.BMapLib = {};
    function overlay(type, init) { return s.overlay(type, 'addEventListener', 'removeEventListener', init); }

    B.Point = function (lng, lat) { this.lng = +lng; this.lat = +lat; };
    s.point = function (p) { return p instanceof B.Point ? p : new B.Point(p[0] === undefined ? p.lng : p[0], p[1] === undefined ? p.lat : p[1]); };
    B.Size = function (width, height) { this.width = width; this.height = height; };
    B.InfoWindow = function (content) { this.content = content; };
    B.InfoWindow.prototype.getContent = function () { return this.content; };
    B.Label = overlay('label', function (text, opts) { this.content = text; this.point = (opts || {}).position || null; });
    B.Marker = overlay('marker', function (p) { this.point = p; this.rotation = 0; });
    B.Marker.prototype.setLabel = function (label) { this.label = label; };
    B.Marker.prototype.setRotation = function (angle) { this.rotation = angle; };
    B.Polyline = overlay('polyline', function (path) { this.path = path.slice(0); });
    B.Polygon = overlay('polygon', function (path) { this.path = path.slice(0); });
    B.Circle = overlay('circle', function (c, r) { this.point = c; this.radius = +r; });
    s.make = {
        marker: function (p) { return new B.Marker(p); },
        polyline: function (path) { return new B.Polyline(path); },
        polygon: function (path) { return new B.Polygon(path); },
        circle: function (c, r) { return new B.Circle(c, r); },
        label: function (text, p) { return new B.Label(text, { position: p }); }
    };

    B.Map = s.events(function () { s.Map(this); }, 'addEventListener', 'removeEventListener');
    var M = B.Map.prototype;
    M.centerAndZoom = function (p, zoom) { this.center = p; s.setZoom(zoom); };
    M.panTo = function (p) { this.center = p; };
    M.getCenter = function () { return this.center; };
    M.getZoom = function () { return this.zoom; };
    M.zoomIn = function () { s.setZoom(this.zoom + 1); };
    M.zoomOut = function () { s.setZoom(this.zoom - 1); };
    M.checkResize = M.enableScrollWheelZoom = function () { };
    M.addOverlay = s.add;
    M.removeOverlay = s.remove;
    M.openInfoWindow = function (iw, p) { this.infoWindow = { content: iw.getContent(), point: p }; };
    M.closeInfoWindow = function () { this.infoWindow = null; };

    w.BMAP_DRAWING_MARKER = 'marker';
    w.BMAP_DRAWING_POLYLINE = 'polyline';
    w.BMAP_DRAWING_RECTANGLE = 'rectangle';
    w.BMAP_DRAWING_CIRCLE = 'circle';
    w.BMAP_DRAWING_POLYGON = 'polygon';

    function tool(init, finish) {
        var t = s.events(function (map, opts) { init.call(this, opts || {}); }, 'addEventListener', 'removeEventListener');
        t.prototype.open = function () { s.tool = this; };
        t.prototype.close = function () { if (s.tool === this) s.tool = null; };
        t.prototype.finish = finish;
        return t;
    }
    L.DrawingManager = tool(function (opts) { this.kind = opts.drawingMode || 'marker'; }, function (pts, radius) {
        var o = s.shape(this.kind, pts, radius);
        s.add(o);
        this._fire('overlaycomplete', { drawingMode: this.kind, overlay: o });
    });
    L.DrawingManager.prototype.setDrawingMode = function (mode) { this.kind = mode; };
    L.DistanceTool = tool(function () { this.kind = 'rule'; }, function (pts) {
        this._fire('drawend', { points: pts, distance: s.measure(pts) });
    });
    L.RectangleZoom = tool(function (opts) { this.kind = opts.zoomType == 1 ? 'rectZoomOut' : 'rectZoomIn'; }, function (pts) {
        s.zoomTo(pts, this.kind == 'rectZoomOut');
    });

    s.loaded();
})(this, __stub);
