# Stand-in for ArcGIS Server REST with the RestSOETest extension that AppController calls on the server's own address, port 6080.
# GET /arcgis/rest/services/<service>/MapServer/exts/RestSOETest/RetrieveRoutePointGeometry?LXBM=&MValue=M<km>&layerIndex=M<n>&Lxfxdm=_<d>&Nd=_<year>&f=json
#   -> the point at that mileage on the route, interpolated along its vertices (x, y, m).
# GET .../IdentifyByLXBM?LXBM=&mapX=M<x>&mapY=M<y>&resolution=M<r>&layerIndex=M<n>&Lxfxdm=_<d>&Nd=_<year>&f=json
#   -> the route's bridges and culverts within 10 pixels (10 * resolution) of the point, nearest first.
import json, math, os, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse, parse_qs

PORT = int(sys.argv[1] if len(sys.argv) > 1 else os.environ.get("ARCGIS_PORT", "6080"))
PREFIX = "/arcgis/rest/services/"
# Routes: vertices (x, y, m) with m the mileage in km, increasing along the route.
ROUTES = {
    "G1001": [(126.50, 45.70, 0.0), (126.60, 45.70, 10.0), (126.60, 45.80, 20.0)],
    "S102": [(127.00, 46.00, 0.0), (127.03, 46.04, 5.0)],
}
# Assets on the routes: layer, code, name, mileage.
ASSETS = [
    ("G1001", "桥梁", "G1001L0010", "阿什河大桥", 5.0),
    ("G1001", "涵洞", "G1001H0020", "五公里涵洞", 5.2),
    ("G1001", "涵洞", "G1001H0120", "拐角涵洞", 12.0),
    ("S102", "桥梁", "S102L0030", "松北桥", 3.0),
]


def point_at(lxbm, m):
    """(x, y) at mileage m on the route, or None when the route or mileage is unknown."""
    pts = ROUTES.get(lxbm)
    if not pts or m < pts[0][2] or m > pts[-1][2]:
        return None
    for (x1, y1, m1), (x2, y2, m2) in zip(pts, pts[1:]):
        if m1 <= m <= m2:
            t = 0.0 if m2 == m1 else (m - m1) / (m2 - m1)
            return (round(x1 + t * (x2 - x1), 8), round(y1 + t * (y2 - y1), 8))
    return None


def number(q, key, prefix):
    value = (q.get(key) or [""])[0]
    if prefix and value.startswith(prefix):
        value = value[len(prefix):]
    return float(value)


class Handler(BaseHTTPRequestHandler):
    def reply(self, obj):
        body = json.dumps(obj, ensure_ascii=False).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def error(self, message):
        self.reply({"error": {"code": 400, "message": message}})

    def do_GET(self):
        url = urlparse(self.path)
        parts = url.path[len(PREFIX):].split("/") if url.path.startswith(PREFIX) else []
        if len(parts) != 5 or parts[1:4] != ["MapServer", "exts", "RestSOETest"]:
            return self.reply({"error": {"code": 404, "message": "not found"}})
        q = parse_qs(url.query)
        lxbm = (q.get("LXBM") or [""])[0]
        if lxbm not in ROUTES:
            return self.error("unknown route " + lxbm)
        try:
            if parts[4] == "RetrieveRoutePointGeometry":
                m = number(q, "MValue", "M")
                p = point_at(lxbm, m)
                if p is None:
                    return self.error("mileage %s is not on route %s" % (m, lxbm))
                return self.reply({"LXBM": lxbm, "MValue": m, "geometry": {"x": p[0], "y": p[1], "spatialReference": {"wkid": 4490}}})
            if parts[4] == "IdentifyByLXBM":
                x, y = number(q, "mapX", "M"), number(q, "mapY", "M")
                tolerance = 10 * number(q, "resolution", "M")
                results = []
                for route, layer, code, name, m in ASSETS:
                    if route != lxbm:
                        continue
                    ax, ay = point_at(route, m)
                    d = math.hypot(ax - x, ay - y)
                    if d <= tolerance:
                        results.append({"layerName": layer, "distance": round(d, 8),
                                        "attributes": {"LXBM": route, "Bm": code, "Mc": name, "Zxzh": m},
                                        "geometry": {"x": ax, "y": ay}})
                results.sort(key=lambda r: r["distance"])
                return self.reply({"LXBM": lxbm, "results": results})
        except ValueError:
            return self.error("bad number")
        self.reply({"error": {"code": 404, "message": "unknown operation " + parts[4]}})


ThreadingHTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
