#!/usr/bin/env python3
"""Stands in for the version web service the client asks at start (VersionSvc): a SOAP 1.1
responder on 127.0.0.1 answering isCurrentVersion, getCurrentVersion and getCurrentDownloadURL.

The answers come from a JSON data file, read anew for every call:
    {"version": "2.1.0", "url": "http://127.0.0.1:8000/setup.exe"}
The key and product arguments are not checked. A version is current when it is not older than
the file's version.

    python3 stubs/version_service.py DATAFILE [PORT]
PORT 0 takes a free port; the default is 8731, the one App.config names. The first line printed
is "port N".
"""
import json, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.etree import ElementTree
from xml.sax.saxutils import escape

SOAP = "{http://schemas.xmlsoap.org/soap/envelope/}"
NS = "http://tempuri.org/"


def version(text):
    return tuple(int(p) for p in text.strip().split("."))


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        call = ElementTree.fromstring(body).find(SOAP + "Body")[0]
        name = call.tag.split("}")[-1]
        args = {a.tag.split("}")[-1]: a.text or "" for a in call}
        with open(self.server.datafile) as f:
            data = json.load(f)
        if name == "isCurrentVersion":
            result = "true" if version(args["version"]) >= version(data["version"]) else "false"
        elif name == "getCurrentVersion":
            result = data["version"]
        elif name == "getCurrentDownloadURL":
            result = data["url"]
        else:
            self.send_error(400, "unknown call " + name)
            return
        answer = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/">'
                  '<soap:Body><%sResponse xmlns="%s"><%sResult>%s</%sResult></%sResponse></soap:Body></soap:Envelope>'
                  % (name, NS, name, escape(result), name, name)).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(answer)))
        self.end_headers()
        self.wfile.write(answer)

    def log_message(self, format, *args):
        sys.stderr.write("version service: " + format % args + "\n")


if __name__ == "__main__":
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[2]) if len(sys.argv) > 2 else 8731), Handler)
    server.datafile = sys.argv[1]
    print("port", server.server_address[1], flush=True)
    server.serve_forever()
