#!/usr/bin/env python3
"""Stand-in for the customer upload server: a small HTTP receiver on 127.0.0.1 that stores the body
of each PUT under the request's file name.  Usage: uploadreceiver.py PORT FOLDER"""
import http.server, os, sys

FOLDER = sys.argv[2]


class Upload(http.server.BaseHTTPRequestHandler):
    def do_PUT(self):
        body = self.rfile.read(int(self.headers['Content-Length']))
        with open(os.path.join(FOLDER, os.path.basename(self.path)), 'wb') as f:
            f.write(body)
        self.send_response(201)
        self.end_headers()


os.makedirs(FOLDER, exist_ok=True)
http.server.ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Upload).serve_forever()
