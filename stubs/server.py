# Stands in for the app's two web servers (media.example and acme.example). Clients reach it as their
# HTTP proxy; a GET of http://HOST/PATH gets the file ROOT/HOST/PATH, else 404.
# Usage: python3 stubs/server.py ROOT PORT (PORT 0 takes a free one; the first line printed is the port)
import http.server, os, sys, urllib.parse

class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        path = os.path.join(sys.argv[1], url.hostname or "", url.path.lstrip("/"))
        if not os.path.isfile(path):
            return self.send_error(404)
        with open(path, "rb") as f:
            body = f.read()
        self.send_response(200)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass

server = http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[2])), Handler)
print(server.server_address[1], flush=True)
server.serve_forever()
