#!/usr/bin/env python3
"""Stand-in for the ERP host (not rebuilt): records every POST it gets and answers {"State": true}.
GET /received lists what was recorded, as JSON [{"path": ..., "body": ...}]. Port: argv[1], default 5100."""
import json, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

received = []

class Handler(BaseHTTPRequestHandler):
    def answer(self, data):
        body = json.dumps(data, ensure_ascii=False).encode()
        self.send_response(200)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_POST(self):
        text = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode("utf-8", "replace")
        try:
            body = json.loads(text)
        except ValueError:
            body = text
        received.append({"path": self.path, "body": body})
        self.answer({"State": True})

    def do_GET(self):
        self.answer(received if self.path == "/received" else {"State": True})

    def log_message(self, *args):
        pass

ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 5100), Handler).serve_forever()
