// 地图页面的公共脚本：baidu.html、mapabc.html先定义各自地图API的api对象，再引用本脚本。
// UCMapControl通过InvokeScript调用这里的函数，回调通过window.external交给宿主
var cfg, onDrawn, onPick;
var marks = [], lines = [], keyPoints = [], luDuanPoints = [], picked = [], shapes = [], areas = [];
var editing = {}, vehicles = {}, vehArray = [], tracks = {}, temps = {}, tempCount = 0;
var replay = { points: [], index: -1, step: 1000, timer: null, draw: false, marker: null, line: null };
// 区域（矩形、圆形、多边形）的样式，由各页面的api使用
var areaStyle = { strokeColor: 'red', strokeWeight: 2, fillOpacity: 0.2 };

function P(lng, lat) { return api.point(parseFloat(lng), parseFloat(lat)); }
function toPoints(text) {
    var list = [], parts = text.split(';');
    for (var i = 0; i < parts.length; i++) {
        if (parts[i]) list.push(P(parts[i].split(',')[0], parts[i].split(',')[1]));
    }
    return list;
}
function pathText(path) {
    var parts = [];
    for (var i = 0; i < path.length; i++) parts.push(path[i].lng + ',' + path[i].lat);
    return parts.join(';');
}
function plain(path) {
    var list = [];
    for (var i = 0; i < path.length; i++) list.push({ lng: path[i].lng, lat: path[i].lat });
    return list;
}
// 路径的西南角和东北角
function corners(path) {
    var sw = { lng: 180, lat: 90 }, ne = { lng: -180, lat: -90 };
    for (var i = 0; i < path.length; i++) {
        sw = { lng: Math.min(sw.lng, path[i].lng), lat: Math.min(sw.lat, path[i].lat) };
        ne = { lng: Math.max(ne.lng, path[i].lng), lat: Math.max(ne.lat, path[i].lat) };
    }
    return [sw, ne];
}
function show(list, overlay) { api.add(overlay); list.push(overlay); return overlay; }
function remove(list) {
    for (var i = 0; i < list.length; i++) api.remove(list[i]);
    list.length = 0;
}
function unedit(key) {
    if (editing[key]) api.remove(editing[key]);
    delete editing[key];
}
function loadScript(src, done) {
    var script = document.createElement('script');
    script.type = 'text/javascript';
    script.src = src;
    script.onload = done;
    document.getElementsByTagName('head')[0].appendChild(script);
}

// 工具：绘制、点选
function closeTools() {
    api.close();
    onPick = null;
}
function draw(mode, done) {
    closeTools();
    onDrawn = done;
    api.draw(mode);
}
function pick(done) {
    closeTools();
    onPick = done;
}

// 初始化
function map_init(json) {
    cfg = JSON.parse(json);
    loadScript(api.script(cfg));
}
function map_api_ready() {
    api.ready(function () {
        api.create(cfg, function (point) {
            var done = onPick;
            onPick = null;
            if (done) done(point);
        });
        window.external.OpenDefaultMapState_CallBack();
    });
}
function OpenDefaultMapState(lng, lat, zoom) {
    api.setView(P(lng, lat), zoom);
    var c = api.center();
    window.external.GetMapDefaultView_CallBack(String(c.lng), String(c.lat), String(api.zoom()));
}
function SetResize() { if (cfg) api.resize(); }

// 地图操作
function map_full_view() {
    closeTools();
    api.setView(P(cfg.blng, cfg.blat), cfg.zoom);
}
function map_pan() { closeTools(); }
function map_frame_enlarge() {
    closeTools();
    api.box(0);
}
function map_frame_narrow() {
    closeTools();
    api.box(1);
}
function map_enlarge() { api.zoomIn(); }
function map_narrow() { api.zoomOut(); }
function go_map_default(json) {
    var view = JSON.parse(json);
    api.setView(P(view.blng, view.blat), view.zoom);
}
function set_map_default() {
    var c = api.center();
    window.external.set_map_default_callback(JSON.stringify({ blng: c.lng, blat: c.lat, zoom: api.zoom() }));
}
function map_ranging() {
    closeTools();
    api.rule();
}
function MoveToCenter() { api.setCenter(P(cfg.blng, cfg.blat)); }
function setLookUpMode(mode) {
    draw('rectangle', function (box) {
        var c = corners(box.getPath()), ids = '';
        api.remove(box);
        for (var i = 0; i < vehArray.length; i++) {
            var lng = vehArray[i].maplng, lat = vehArray[i].maplat;
            if (lng >= c[0].lng && lng <= c[1].lng && lat >= c[0].lat && lat <= c[1].lat) ids += vehArray[i].deviceid + ',';
        }
        window.external.DsipAreaVeh_CallBack(ids);
    });
}

// 绘图：1标注 2折线 3矩形 4圆形 5多边形
function add_drawing(type) {
    draw([null, 'marker', 'polyline', 'rectangle', 'circle', 'polygon'][type], function (o) {
        var shape = { type: type };
        if (type == 1) {
            shape.points = plain([o.getPosition()]);
        } else if (type == 4) {
            shape.center = plain([o.getCenter()])[0];
            shape.radius = o.getRadius();
        } else {
            shape.points = plain(o.getPath());
        }
        window.external.add_drawing_callback(JSON.stringify(shape));
    });
}
function AddDrawing(type) {
    if (type == 1) {
        draw('marker', function (o) {
            var p = o.getPosition();
            marks.push(o);
            window.external.SaveBookMarkerBaiDu_CallBack(String(p.lng), String(p.lat), String(p.lng), String(p.lat));
        });
    } else {
        draw('polyline', function (o) {
            lines.push(o);
            window.external.SiWeiBySaveLine_CallBack(pathText(o.getPath()));
        });
    }
}

// 标注
function ShowBookMark(id, name, lng, lat, icon, posInfo, realLng, realLat, a, b, c, d, lxrName, lxrXB, lxrTel, isPKC, no) {
    var marker = show(marks, api.marker(P(lng, lat), name));
    var html = '<b>' + name + '</b><br/>位置：' + posInfo + '<br/>联系人：' + lxrName + ' ' + lxrXB + ' ' + lxrTel +
        '<br/>停车场：' + isPKC + ' ' + no + '<br/><a href="javascript:DelBookMark(\'' + id + '\')">删除</a>';
    marker.markId = String(id);
    api.onClick(marker, function () { api.info(html, marker.getPosition()); });
}
function DelBookMark(id) {
    for (var i = marks.length - 1; i >= 0; i--) {
        if (marks[i].markId == id) {
            api.remove(marks[i]);
            marks.splice(i, 1);
        }
    }
    api.closeInfo();
    window.external.DelBookMarker_CallBack(String(id));
}
function ClearMarker() {
    remove(marks);
    api.closeInfo();
}

// 线路、关键点、路段点
function showLine(text) {
    var list = eval('(' + text + ')');
    for (var i = 0; i < list.length; i++) show(lines, api.line(toPoints(list[i].points), 'blue')).lineId = list[i].id;
}
function clearLine() { remove(lines); }
function showPoint(list, item, name, width) {
    var p = P(item.lng, item.lat);
    show(list, api.marker(p, item.lineName + ' ' + name));
    show(list, api.circle(p, parseFloat(width)));
}
function DispKeyPoint(text, mode) {
    var list = eval('(' + text + ')');
    for (var i = 0; i < list.length; i++) showPoint(keyPoints, list[i], list[i].KeyPointName + ' ' + list[i].jinru, list[i].lineWidth);
}
function DispLuDuanPoint(text, mode) {
    var list = eval('(' + text + ')');
    for (var i = 0; i < list.length; i++) showPoint(luDuanPoints, list[i], list[i].PointName, list[i].PointWidth);
}
function YinCangKeyPoint() { remove(keyPoints); }
function YinCangLuDuanPoint() { remove(luDuanPoints); }
function pickPoint(save) {
    pick(function (p) {
        show(picked, api.marker(p));
        save(String(p.lng), String(p.lat));
    });
}
function AddKeyPoint() { pickPoint(function (lng, lat) { window.external.SaveKeyPoint_CallBack(lng, lat); }); }
function AddLuDuanPoint(mode) { pickPoint(function (lng, lat) { window.external.SaveLuDuanPoint_CallBack(lng, lat); }); }
function RemoveKeyPointOrLuDuanPoint() {
    closeTools();
    remove(picked);
}

// 区域
function DrawRecQuYu(areaType, areaOpId) {
    unedit(areaType);
    if (areaType == 3) {
        draw('rectangle', function (o) {
            var c = corners(o.getPath());
            editing[3] = o;
            window.external.FrmDrawRecQuYu_CallBack(c[0].lng + ',' + c[0].lat + ';' + c[1].lng + ',' + c[1].lat);
        });
    } else {
        draw('circle', function (o) {
            var c = o.getCenter();
            editing[4] = o;
            window.external.FrmDrawCircleQuYu_CallBack(String(c.lng), String(c.lat), String(Math.round(o.getRadius())));
        });
    }
}
function CancelDrawRecQuYu(areaType) {
    closeTools();
    unedit(areaType);
}
function AddAreaMode() {
    unedit('polygon');
    draw('polygon', function (o) {
        editing.polygon = o;
        window.external.SaveArea_CallBack(pathText(o.getPath()));
    });
}
function RemoveBaidDuTuXing() {
    closeTools();
    unedit('polygon');
}
function ShowSingleRecAndCircleQuYu(type, name, caption, lbLng, lbLat, rtLng, rtLat, cLng, cLat, radius) {
    if (type == '矩形区域') {
        show(shapes, api.polygon([P(lbLng, lbLat), P(rtLng, lbLat), P(rtLng, rtLat), P(lbLng, rtLat)]));
        show(shapes, api.text(P(lbLng, rtLat), name));
    } else {
        show(shapes, api.circle(P(cLng, cLat), parseFloat(radius)));
        show(shapes, api.text(P(cLng, cLat), name));
    }
}
function ShowArea(id, name, points, caption, mark) {
    var path = toPoints(points);
    show(areas, api.polygon(path)).areaId = id;
    show(areas, api.text(path[0], name));
}
function ClearCirlceAndRedQuYu() { remove(shapes); }
function ClearArea() { remove(areas); }

// 车辆
function vehicleMarker(v) {
    var marker = vehicles[v.deviceid];
    if (!marker) {
        marker = vehicles[v.deviceid] = api.marker(P(v.maplng, v.maplat), v.cph);
        api.onClick(marker, function () { vehicleClick(marker.vehicle); });
        api.add(marker);
    }
    marker.setPosition(P(v.maplng, v.maplat));
    api.rotate(marker, parseFloat(v.angle) || 0);
    marker.vehicle = v;
    return marker;
}
function vehicleClick(v) {
    window.external.DispVehInTreeNode(String(v.deviceid));
    if (cfg.is_get_address == 1) {
        var address = window.external.GetWeiInfoByLatLng_CallBack(v.lng, v.lat);
        api.info(v.cph + '<br/>' + address, P(v.maplng, v.maplat));
    }
}
function MoveToLocation(json) {
    var marker = vehicleMarker(JSON.parse(json));
    marker.located = true;
    api.setCenter(marker.getPosition());
    return marker;
}
function ClientTrack(json) {
    var marker = MoveToLocation(json), id = marker.vehicle.deviceid;
    if (!tracks[id]) {
        tracks[id] = api.line([], 'green');
        api.add(tracks[id]);
    }
    tracks[id].setPath(tracks[id].getPath().concat([marker.getPosition()]));
}
function ClearTrackData() {
    for (var id in tracks) api.remove(tracks[id]);
    tracks = {};
    for (id in vehicles) {
        if (vehicles[id].located) {
            api.remove(vehicles[id]);
            delete vehicles[id];
        }
    }
}
function addVehToMap(json) {
    var list = JSON.parse(json);
    for (var i = 0; i < list.length; i++) vehicleMarker(list[i]);
}
function RefresgVehInMapExist(json) {
    var list = JSON.parse(json);
    for (var i = 0; i < list.length; i++) {
        if (vehicles[list[i].deviceid]) vehicleMarker(list[i]);
    }
}
function setVehicleArray(json) { vehArray = JSON.parse(json); }
function RemoveCancelCheckedVeh(cph) {
    for (var id in vehicles) {
        if (vehicles[id].vehicle.cph == cph) {
            api.remove(vehicles[id]);
            delete vehicles[id];
        }
    }
}

// 轨迹回放
function playTo(index) {
    if (index < 0 || index >= replay.points.length) return false;
    var v = replay.points[index], p = P(v.maplng, v.maplat);
    replay.index = index;
    if (!replay.marker) {
        replay.marker = api.marker(p);
        api.add(replay.marker);
    }
    replay.marker.setPosition(p);
    if (replay.draw && !replay.line) {
        replay.line = api.line([], 'green');
        api.add(replay.line);
    }
    if (replay.draw) replay.line.setPath(replay.line.getPath().concat([p]));
    window.external.SortPlayRowNumber_CallBack(index);
    return true;
}
function playOpen(json) {
    playStop();
    replay.points = JSON.parse(json);
}
function play(drawTrackPoints) {
    replay.draw = drawTrackPoints;
    clearInterval(replay.timer);
    replay.timer = setInterval(function () {
        if (!playTo(replay.index + 1)) pausePlay();
    }, replay.step);
}
function pausePlay() {
    clearInterval(replay.timer);
    replay.timer = null;
}
function playStop() {
    pausePlay();
    replay.index = -1;
    if (replay.marker) api.remove(replay.marker);
    if (replay.line) api.remove(replay.line);
    replay.marker = replay.line = null;
}
function playStep() { playTo(replay.index + 1); }
function playBack() { playTo(replay.index - 1); }
function changeTimeStep(ms) {
    replay.step = ms;
    if (replay.timer) play(replay.draw);
}
function MoveToLocationInHisMap(index) { playTo(index); }

// 临时区域
function tempArea(o) {
    var tempAreaId = 'temp' + (++tempCount);
    temps[tempAreaId] = o;
    return tempAreaId;
}
function TempDrawRecQuYu() {
    draw('rectangle', function (o) { window.external.TempDrawRect_CallBack(pathText(o.getPath()), tempArea(o)); });
}
function TempDrawCircle() {
    draw('circle', function (o) {
        var c = o.getCenter();
        window.external.TempDrawCircle_CallBack(c.lng, c.lat, Math.round(o.getRadius()), tempArea(o));
    });
}
function TempDrawDuoBianXing() {
    draw('polygon', function (o) { window.external.TempDrawPolygon_CallBack(pathText(o.getPath()), tempArea(o)); });
}
function setPan() { closeTools(); }
function ClearTempDrewArea() {
    for (var tempAreaId in temps) api.remove(temps[tempAreaId]);
    temps = {};
}
function ClearZhiDingTempDrawArea(tempAreaId) {
    if (temps[tempAreaId]) api.remove(temps[tempAreaId]);
    delete temps[tempAreaId];
}
