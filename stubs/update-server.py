#!/usr/bin/env python3
# Stand-in for the program update web server (see README): serves the KIT6K Utility's version
# file on 127.0.0.1, and nothing else. The program reaches it through http_proxy, so its own
# URLs stay as they are. The version served is the KIT6K_UPDATE_VERSION setting (1.0.0.0 when
# unset).  Usage: update-server.py PORT
import os
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        if self.path.split("?")[0].endswith("/SupportDocs/kit6k-version.txt"):
            body = os.environ.get("KIT6K_UPDATE_VERSION", "1.0.0.0").encode("ascii")
            self.send_response(200)
            self.send_header("Content-Type", "text/plain")
            self.send_header("Content-Length", str(len(body)))
            self.end_headers()
            self.wfile.write(body)
        else:
            self.send_error(404)


HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
