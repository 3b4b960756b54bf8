#!/usr/bin/env python3
"""Stand-in for the GEObüro support mail server: a small SMTP receiver on 127.0.0.1 that stores
each message it receives as a .eml file.  Usage: mailreceiver.py PORT FOLDER"""
import os, socketserver, sys, time

FOLDER = sys.argv[2]


class Smtp(socketserver.StreamRequestHandler):
    def say(self, text):
        self.wfile.write((text + '\r\n').encode())

    def handle(self):
        self.say('220 localhost ready')
        while True:
            line = self.rfile.readline().decode('utf-8', 'replace').strip()
            if not line:
                return
            verb = line[:4].upper()
            if verb in ('HELO', 'EHLO'):
                self.say('250 localhost')
            elif verb == 'DATA':
                self.say('354 end with .')
                lines = []
                while True:
                    data = self.rfile.readline()
                    if data.rstrip(b'\r\n') == b'.' or not data:
                        break
                    lines.append(data[1:] if data.startswith(b'..') else data)
                name = os.path.join(FOLDER, '%d.eml' % time.time_ns())
                with open(name, 'wb') as f:
                    f.writelines(lines)
                self.say('250 stored')
            elif verb == 'QUIT':
                self.say('221 bye')
                return
            else:
                self.say('250 ok')


os.makedirs(FOLDER, exist_ok=True)
socketserver.ThreadingTCPServer.allow_reuse_address = True
socketserver.ThreadingTCPServer(('127.0.0.1', int(sys.argv[1])), Smtp).serve_forever()
