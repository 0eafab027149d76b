#!/usr/bin/env python3
"""Stand-in for the picture service behind the fixed address in uploadFile. It serves on
127.0.0.1 both as a plain server and as the HTTP proxy that the program's http_proxy names,
and never connects anywhere. Usage: server.py [PORT] (8000 by default; 0 picks a free one)."""
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

uploads = []  # (user id, picture number, photo's bytes, question), one per answer address


class Handler(BaseHTTPRequestHandler):
    def reply(self, code, line):
        data = (line + "\n").encode()
        self.send_response(code)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_POST(self):
        # A proxied request names the whole address; a plain one, the path alone.
        url = urlsplit(self.path)
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        if url.path != "/demo-s3wap/tkbwap.php":
            return self.reply(404, "no such page")
        boundary = self.headers.get("Content-Type", "").partition("boundary=")[2].strip('"')
        photo = None
        for part in body.split(b"--" + boundary.encode())[1:-1] if boundary else []:
            head, _, data = part.partition(b"\r\n\r\n")
            if b'name="myfile"' in head:
                photo = data[:-2]  # the line end before the next boundary
        if photo is None:
            return self.reply(400, "no myfile part")
        query = parse_qs(url.query)
        field = lambda name: query.get(name, [""])[0]
        uploads.append((field("userid"), field("picnumb"), photo, field("q")))
        self.reply(200, "http://127.0.0.1:%d/answer/%d" % (self.server.server_port, len(uploads)))

    def do_GET(self):
        path = urlsplit(self.path).path
        number = path.removeprefix("/answer/")
        if not number.isdigit() or not 0 < int(number) <= len(uploads):
            return self.reply(404, "no such picture")
        user, picture, photo, question = uploads[int(number) - 1]
        self.reply(200, "user %s picture %s: %d bytes, asked: %s" % (user, picture, len(photo), question))


server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8000), Handler)
print("serving on 127.0.0.1:%d" % server.server_port, flush=True)
server.serve_forever()
