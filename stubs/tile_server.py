#!/usr/bin/env python3
"""Stand-in for the internet tile servers of 003_AppTiles (TileMap, TileMap2).

Serves on 127.0.0.1 at a free port, printed as the first line of standard output. Each GET is
read as a tile request: the last three whole numbers of the path are zoom, x and y, and the
answer is a 256x256 PNG filled with a colour drawn from them (red = x mod 256, green = y mod 256,
blue = zoom), so neighbouring tiles tell apart. Each served tile is reported as "z x y" on
standard output. A path without three numbers gets 404.

The keyed map types (TileMap.DownloadTileWithKey) ask for a position and a zoom in the query
string: the first number there with a decimal point is the latitude, the next two numbers are
the longitude and the zoom. Such a request gets a 256x256 PNG coloured from them (red =
(latitude + 90) / 180 * 255, green = (longitude + 180) / 360 * 255, blue = zoom), reported as
"zoom latitude longitude".
"""
import re
import struct
import sys
import urllib.parse
import zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


def png(red, green, blue, size=256):
    def chunk(kind, data):
        body = kind + data
        return struct.pack(">I", len(data)) + body + struct.pack(">I", zlib.crc32(body) & 0xFFFFFFFF)

    row = b"\x00" + bytes((red, green, blue)) * size
    header = struct.pack(">IIBBBBB", size, size, 8, 2, 0, 0, 0)
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", header)
            + chunk(b"IDAT", zlib.compress(row * size)) + chunk(b"IEND", b""))


class TileHandler(BaseHTTPRequestHandler):
    def do_GET(self):
        path, _, query = self.path.partition("?")
        asked = re.findall(r"-?\d+(?:\.\d+)?", urllib.parse.unquote(query))
        first = next((i for i, n in enumerate(asked) if "." in n), len(asked))
        numbers = re.findall(r"\d+", path)
        if len(asked) >= first + 3:
            lat, lon, z = float(asked[first]), float(asked[first + 1]), int(float(asked[first + 2]))
            body = png(int((lat + 90) / 180 * 255), int((lon + 180) / 360 * 255), z % 256)
            served = (z, lat, lon)
        elif len(numbers) >= 3:
            z, x, y = (int(n) for n in numbers[-3:])
            body = png(x % 256, y % 256, z % 256)
            served = (z, x, y)
        else:
            self.send_error(404)
            return
        self.send_response(200)
        self.send_header("Content-Type", "image/png")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)
        print(*served, flush=True)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    server = ThreadingHTTPServer(("127.0.0.1", 0), TileHandler)
    print(server.server_address[1], flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass
