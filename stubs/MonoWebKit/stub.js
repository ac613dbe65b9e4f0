/* Part of the map API stand-ins (bmap.js, amap.js), run by the browser engine stand-in before either:
   what the two share. It is not a map API: it keeps the map's state (centre, zoom, overlays with
   their points, the open tool) and draws nothing. A run or a test acts as the user through
   __user_click(lng, lat), __user_draw("lng,lat;lng,lat", radius) and
   __user_box(lng1, lat1, lng2, lat2), and reads the state back with __map_state(). */
var __stub = (function (w) {
    var s = { map: null, tool: null };

    // Event methods under the API's own names; _fire calls the listeners.
    s.events = function (type, add, remove) {
        type.prototype[add] = function (name, f) {
            this._ev = this._ev || {};
            (this._ev[name] = this._ev[name] || []).push(f);
        };
        type.prototype[remove] = function (name, f) {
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
    };
    s.distance = function (a, b) {
        var r = Math.PI / 180, x = Math.sin((b.lat - a.lat) * r / 2), y = Math.sin((b.lng - a.lng) * r / 2);
        var h = x * x + Math.cos(a.lat * r) * Math.cos(b.lat * r) * y * y;
        return 2 * 6371000 * Math.asin(Math.sqrt(h));
    };
    s.corners = function (path) {
        var sw = { lng: 180, lat: 90 }, ne = { lng: -180, lat: -90 };
        for (var i = 0; i < path.length; i++) {
            sw = { lng: Math.min(sw.lng, path[i].lng), lat: Math.min(sw.lat, path[i].lat) };
            ne = { lng: Math.max(ne.lng, path[i].lng), lat: Math.max(ne.lat, path[i].lat) };
        }
        return [sw, ne];
    };

    // Overlays: a type for the state, the API's constructor arguments read by init.
    s.overlay = function (type, add, remove, init) {
        var o = s.events(function () { this.type = type; init.apply(this, arguments); }, add, remove);
        o.prototype.getPosition = function () { return this.point; };
        o.prototype.setPosition = function (p) { this.point = s.point(p); };
        o.prototype.getPath = function () { return this.path.slice(0); };
        o.prototype.setPath = function (path) { this.path = s.points(path); };
        o.prototype.getCenter = function () { return this.point; };
        o.prototype.getRadius = function () { return this.radius; };
        return o;
    };
    s.points = function (path) {
        var list = [];
        for (var i = 0; i < path.length; i++) list.push(s.point(path[i]));
        return list;
    };

    // The map: centre, zoom and overlays.
    s.Map = function (map) {
        map.center = s.point([116.397, 39.909]);
        map.zoom = 11;
        map.overlays = [];
        map.infoWindow = null;
        s.map = map;
    };
    s.setZoom = function (zoom) { s.map.zoom = Math.max(3, Math.min(19, Math.round(zoom))); };
    s.add = function (o) { o.map = s.map; s.map.overlays.push(o); };
    s.remove = function (o) {
        var list = s.map.overlays;
        for (var i = list.length - 1; i >= 0; i--) {
            if (list[i] === o) list.splice(i, 1);
        }
    };

    // What a tool does when the user finishes it: draw, measure or zoom to a box.
    s.shape = function (kind, pts, radius) {
        if (kind == 'marker') return s.make.marker(pts[0]);
        if (kind == 'polyline') return s.make.polyline(pts);
        if (kind == 'polygon') return s.make.polygon(pts);
        if (kind == 'circle') return s.make.circle(pts[0], radius || s.distance(pts[0], pts[1]));
        var c = s.corners(pts);
        return s.make.polygon([s.point([c[0].lng, c[0].lat]), s.point([c[1].lng, c[0].lat]), s.point([c[1].lng, c[1].lat]), s.point([c[0].lng, c[1].lat])]);
    };
    s.measure = function (pts) {
        var d = 0;
        for (var i = 1; i < pts.length; i++) d += s.distance(pts[i - 1], pts[i]);
        s.add(s.make.polyline(pts));
        s.add(s.make.label((d / 1000).toFixed(2) + 'km', pts[pts.length - 1]));
        return d;
    };
    s.zoomTo = function (pts, out) {
        var c = s.corners(pts);
        s.map.center = s.point([(c[0].lng + c[1].lng) / 2, (c[0].lat + c[1].lat) / 2]);
        s.setZoom(s.map.zoom + (out ? -1 : 1));
    };

    w.__user_click = function (lng, lat) {
        var p = s.point([lng, lat]), list = s.map.overlays;
        for (var i = list.length - 1; i >= 0; i--) {
            if (list[i].type == 'marker' && s.distance(list[i].point, p) < 1) {
                list[i]._fire('click', { type: 'click', target: list[i], point: p, lnglat: p });
                return;
            }
        }
        s.map._fire('click', { type: 'click', point: p, lnglat: p });
    };
    w.__user_draw = function (text, radius) {
        var list = [], parts = String(text).split(';');
        for (var i = 0; i < parts.length; i++) {
            if (parts[i].split(',').length == 2) list.push(s.point(parts[i].split(',')));
        }
        if (s.tool) s.tool.finish(list, radius);
    };
    w.__user_box = function (lng1, lat1, lng2, lat2) {
        w.__user_draw(lng1 + ',' + lat1 + ';' + lng2 + ',' + lat2);
    };
    w.__map_state = function () {
        var list = [];
        for (var i = 0; i < s.map.overlays.length; i++) {
            var o = s.map.overlays[i];
            list.push({ type: o.type, point: o.point, path: o.path, radius: o.radius, text: o.label ? o.label.content : o.content });
        }
        return JSON.stringify({ center: s.map.center, zoom: s.map.zoom, tool: s.tool ? s.tool.kind : null, overlays: list, infoWindow: s.map.infoWindow });
    };

    // The API's callback, named in its script address, once the script has run.
    s.loaded = function () {
        var src = document.currentScript ? document.currentScript.src : '', cb = /[?&]callback=(\w+)/.exec(src);
        if (cb) setTimeout(function () { w[cb[1]](); }, 0);
    };
    return s;
})(this);
