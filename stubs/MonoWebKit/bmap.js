/* Stand-in for the Baidu Map JavaScript API v2 and its DrawingManager, DistanceTool and
   RectangleZoom libraries, run by the browser engine stand-in for the API's script addresses. It is
   not the API: it keeps the map's state (centre, zoom, overlays with their points, the open tool)
   and draws nothing. A run or a test acts as the user through __user_click(lng, lat),
   __user_draw("lng,lat;lng,lat", radius) and __user_box(lng1, lat1, lng2, lat2), and reads the
   state back with __map_state(). */
(function (w) {
    var B = w.BMap = {}, L = w.BMapLib = {}, current = null, tool = null;

    function events(type) {
        type.prototype.addEventListener = function (name, f) {
            this._ev = this._ev || {};
            (this._ev[name] = this._ev[name] || []).push(f);
        };
        type.prototype.removeEventListener = function (name, f) {
            var list = (this._ev && this._ev[name]) || [];
            for (var i = list.length - 1; i >= 0; i--) {
                if (list[i] === f) list.splice(i, 1);
            }
        };
        type.prototype._fire = function (name, e) {
            var list = ((this._ev && this._ev[name]) || []).slice(0);
            for (var i = 0; i < list.length; i++) list[i].call(this, e);
        };
        return type;
    }
    function distance(a, b) {
        var r = Math.PI / 180, x = Math.sin((b.lat - a.lat) * r / 2), y = Math.sin((b.lng - a.lng) * r / 2);
        var h = x * x + Math.cos(a.lat * r) * Math.cos(b.lat * r) * y * y;
        return 2 * 6370996.81 * Math.asin(Math.sqrt(h));
    }

    B.Point = function (lng, lat) { this.lng = +lng; this.lat = +lat; };
    B.Size = function (width, height) { this.width = width; this.height = height; };
    B.Bounds = function (sw, ne) { this.sw = sw; this.ne = ne; };
    B.Bounds.prototype = {
        getSouthWest: function () { return this.sw; },
        getNorthEast: function () { return this.ne; },
        getCenter: function () { return new B.Point((this.sw.lng + this.ne.lng) / 2, (this.sw.lat + this.ne.lat) / 2); },
        containsPoint: function (p) {
            return p.lng >= this.sw.lng && p.lng <= this.ne.lng && p.lat >= this.sw.lat && p.lat <= this.ne.lat;
        }
    };
    function boundsOf(path) {
        var sw = new B.Point(180, 90), ne = new B.Point(-180, -90);
        for (var i = 0; i < path.length; i++) {
            sw = new B.Point(Math.min(sw.lng, path[i].lng), Math.min(sw.lat, path[i].lat));
            ne = new B.Point(Math.max(ne.lng, path[i].lng), Math.max(ne.lat, path[i].lat));
        }
        return new B.Bounds(sw, ne);
    }
    B.InfoWindow = function (content) { this.content = content; };
    B.InfoWindow.prototype.getContent = function () { return this.content; };
    B.InfoWindow.prototype.setContent = function (content) { this.content = content; };

    function overlay(type, init) {
        var o = events(function () { this.type = type; init.apply(this, arguments); });
        o.prototype.getPosition = function () { return this.point; };
        o.prototype.setPosition = function (p) { this.point = p; };
        o.prototype.getPath = function () { return this.path.slice(0); };
        o.prototype.setPath = function (path) { this.path = path.slice(0); };
        o.prototype.getBounds = function () { return boundsOf(this.path); };
        return o;
    }
    B.Label = overlay('label', function (text, opts) { this.content = text; this.point = (opts || {}).position || null; });
    B.Label.prototype.setContent = function (text) { this.content = text; };
    B.Marker = overlay('marker', function (p) { this.point = p; this.rotation = 0; });
    B.Marker.prototype.setLabel = function (label) { this.label = label; };
    B.Marker.prototype.getLabel = function () { return this.label; };
    B.Marker.prototype.setRotation = function (angle) { this.rotation = angle; };
    B.Marker.prototype.openInfoWindow = function (iw) { this.map.openInfoWindow(iw, this.point); };
    B.Polyline = overlay('polyline', function (path) { this.path = path.slice(0); });
    B.Polygon = overlay('polygon', function (path) { this.path = path.slice(0); });
    B.Circle = overlay('circle', function (c, r) { this.point = c; this.radius = +r; });
    B.Circle.prototype.getCenter = function () { return this.point; };
    B.Circle.prototype.getRadius = function () { return this.radius; };

    B.Map = events(function (container) {
        this.container = container;
        this.center = new B.Point(116.404, 39.915);
        this.zoom = 11;
        this.overlays = [];
        this.infoWindow = null;
        current = this;
    });
    var M = B.Map.prototype;
    M.centerAndZoom = function (p, zoom) { this.center = p; this.setZoom(zoom); };
    M.setCenter = M.panTo = function (p) { this.center = p; };
    M.getCenter = function () { return this.center; };
    M.getZoom = function () { return this.zoom; };
    M.setZoom = function (zoom) { this.zoom = Math.max(3, Math.min(19, Math.round(zoom))); };
    M.zoomIn = function () { this.setZoom(this.zoom + 1); };
    M.zoomOut = function () { this.setZoom(this.zoom - 1); };
    M.getDistance = distance;
    M.checkResize = M.enableScrollWheelZoom = M.addControl = function () { };
    M.addOverlay = function (o) { o.map = this; this.overlays.push(o); };
    M.removeOverlay = function (o) {
        for (var i = this.overlays.length - 1; i >= 0; i--) {
            if (this.overlays[i] === o) this.overlays.splice(i, 1);
        }
    };
    M.getOverlays = function () { return this.overlays.slice(0); };
    M.openInfoWindow = function (iw, p) { this.infoWindow = { content: iw.getContent(), point: p }; };
    M.closeInfoWindow = function () { this.infoWindow = null; };

    w.BMAP_DRAWING_MARKER = 'marker';
    w.BMAP_DRAWING_POLYLINE = 'polyline';
    w.BMAP_DRAWING_RECTANGLE = 'rectangle';
    w.BMAP_DRAWING_CIRCLE = 'circle';
    w.BMAP_DRAWING_POLYGON = 'polygon';

    function openable(name, init) {
        var t = events(function (map, opts) { this.map = map; this.name = name; init.call(this, opts || {}); });
        t.prototype.open = function () { tool = this; };
        t.prototype.close = function () { if (tool === this) tool = null; };
        return t;
    }
    L.DrawingManager = openable('DrawingManager', function (opts) {
        this.mode = opts.drawingMode || w.BMAP_DRAWING_MARKER;
        if (opts.isOpen) this.open();
    });
    L.DrawingManager.prototype.setDrawingMode = function (mode) { this.mode = mode; };
    L.DrawingManager.prototype.finish = function (pts, radius) {
        var o, m = this.mode;
        if (m == 'marker') o = new B.Marker(pts[0]);
        else if (m == 'polyline') o = new B.Polyline(pts);
        else if (m == 'polygon') o = new B.Polygon(pts);
        else if (m == 'circle') o = new B.Circle(pts[0], radius || distance(pts[0], pts[1]));
        else {
            var b = boundsOf(pts), sw = b.getSouthWest(), ne = b.getNorthEast();
            o = new B.Polygon([sw, new B.Point(ne.lng, sw.lat), ne, new B.Point(sw.lng, ne.lat)]);
        }
        this.map.addOverlay(o);
        this._fire(m + 'complete', o);
        this._fire('overlaycomplete', { drawingMode: m, overlay: o });
    };
    L.DistanceTool = openable('DistanceTool', function () { });
    L.DistanceTool.prototype.finish = function (pts) {
        var d = 0, line = new B.Polyline(pts), label;
        for (var i = 1; i < pts.length; i++) d += distance(pts[i - 1], pts[i]);
        label = new B.Label((d / 1000).toFixed(2) + 'km', { position: pts[pts.length - 1] });
        this.map.addOverlay(line);
        this.map.addOverlay(label);
        this._fire('drawend', { points: pts, overlays: [line, label], distance: d });
    };
    L.RectangleZoom = openable('RectangleZoom', function (opts) { this.zoomType = opts.zoomType || 0; });
    L.RectangleZoom.prototype.finish = function (pts) {
        this.map.setCenter(boundsOf(pts).getCenter());
        if (this.zoomType == 1) this.map.zoomOut(); else this.map.zoomIn();
    };

    function points(text) {
        var list = [], parts = String(text).split(';');
        for (var i = 0; i < parts.length; i++) {
            var a = parts[i].split(',');
            if (a.length == 2) list.push(new B.Point(a[0], a[1]));
        }
        return list;
    }
    w.__user_click = function (lng, lat) {
        var p = new B.Point(lng, lat), list = current.overlays;
        for (var i = list.length - 1; i >= 0; i--) {
            if (list[i].type == 'marker' && distance(list[i].point, p) < 1) {
                list[i]._fire('click', { type: 'onclick', target: list[i], point: p });
                return;
            }
        }
        current._fire('click', { type: 'onclick', point: p, overlay: null });
    };
    w.__user_draw = function (text, radius) {
        if (tool) tool.finish(points(text), radius);
    };
    w.__user_box = function (lng1, lat1, lng2, lat2) {
        w.__user_draw(lng1 + ',' + lat1 + ';' + lng2 + ',' + lat2);
    };
    w.__map_state = function () {
        var list = [];
        for (var i = 0; i < current.overlays.length; i++) {
            var o = current.overlays[i];
            list.push({ type: o.type, point: o.point, path: o.path, radius: o.radius, text: o.label ? o.label.content : o.content });
        }
        return JSON.stringify({ center: current.center, zoom: current.zoom, tool: tool ? tool.name + (tool.mode ? ':' + tool.mode : '') : null, overlays: list, infoWindow: current.infoWindow });
    };

    var src = document.currentScript ? document.currentScript.src : '', cb = /[?&]callback=(\w+)/.exec(src);
    if (cb) setTimeout(function () { w[cb[1]](); }, 0);
})(this);
