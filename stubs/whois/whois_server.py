#!/usr/bin/env python3
"""Stand-in WHOIS server (RFC 3912) for trying the Whois window where the registries' servers can't be reached.
Binds 127.0.0.1 on the port given as its argument; each query (one address and CRLF) is answered with the record
from records.txt beside this file whose range holds the address, or a "no match" line, then the connection closes.
records.txt: records separated by blank lines, each starting with a line "first-last" (IPv4 addresses)."""
import ipaddress
import os
import socketserver
import sys

def load(path):
    records = []
    with open(path) as f:
        for block in f.read().strip().split("\n\n"):
            first, _, text = block.partition("\n")
            low, high = (ipaddress.IPv4Address(a.strip()) for a in first.split("-"))
            records.append((low, high, text))
    return records

RECORDS = load(os.path.join(os.path.dirname(os.path.abspath(__file__)), "records.txt"))

class Whois(socketserver.StreamRequestHandler):
    def handle(self):
        query = self.rfile.readline().decode("ascii", "replace").strip()
        try:
            address = ipaddress.IPv4Address(query)
            text = next((t for low, high, t in RECORDS if low <= address <= high), None)
        except ValueError:
            text = None
        answer = text + "\n" if text else '%% No match found for "%s"\n' % query
        self.wfile.write(answer.replace("\n", "\r\n").encode())

if __name__ == "__main__":
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    with socketserver.ThreadingTCPServer(("127.0.0.1", int(sys.argv[1])), Whois) as server:
        server.serve_forever()
