# Stand-in for the Android push service that the service's WF_Push.PushAndroid posts to; it records every push.
# POST /push {"target","title","content","type"} -> {"ok":true}; GET /pushes[?target=X] -> recorded pushes.
import json, os, sys, time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse, parse_qs

PORT = int(sys.argv[1] if len(sys.argv) > 1 else os.environ.get("PUSH_PORT", "8089"))
LOG = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", ".run", "pushes.jsonl")
pushes = []


class Handler(BaseHTTPRequestHandler):
    def reply(self, code, obj):
        body = json.dumps(obj, ensure_ascii=False).encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_POST(self):
        if urlparse(self.path).path != "/push":
            return self.reply(404, {"ok": False})
        raw = self.rfile.read(int(self.headers.get("Content-Length") or 0))
        try:
            push = json.loads(raw.decode("utf-8-sig") or "null")
            assert isinstance(push, dict)
        except Exception:
            return self.reply(400, {"ok": False})
        push["time"] = time.strftime("%Y-%m-%d %H:%M:%S")
        pushes.append(push)
        os.makedirs(os.path.dirname(LOG), exist_ok=True)
        with open(LOG, "a", encoding="utf-8") as f:
            f.write(json.dumps(push, ensure_ascii=False) + "\n")
        self.reply(200, {"ok": True})

    def do_GET(self):
        url = urlparse(self.path)
        if url.path != "/pushes":
            return self.reply(404, {"ok": False})
        target = parse_qs(url.query).get("target")
        self.reply(200, [p for p in pushes if not target or p.get("target") == target[0]])


ThreadingHTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
