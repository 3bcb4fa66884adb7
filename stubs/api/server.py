#!/usr/bin/env python3
"""Stand-in for RenteMex's API server (api2.php), on this machine only.

HTTPS on port 443 of ADDRESS with the certificate given, and with the second one for the server
list that RunTor fetches through Tor from https://servers.example. Query values arrive as
OpenSslAes.Encrypt made them and are decoded here. It answers promo, servers, version and zip from
data.json and the .ovpn templates in configs/, and refuses every licence code.

usage: server.py ADDRESS CERT KEY SERVERS_CERT SERVERS_KEY
"""
import base64, io, json, os, ssl, sys, zipfile
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qs
from cryptography.hazmat.primitives import padding
from cryptography.hazmat.primitives.ciphers import Cipher, algorithms, modes

HERE = os.path.dirname(os.path.abspath(__file__))
KEY = bytes(32)  # the key and IV written in OpenSslAes
IV = bytes(16)
ADDRESS = sys.argv[1]
ZIPS = {}


def decrypt(value):
    decryptor = Cipher(algorithms.AES(KEY), modes.CBC(IV)).decryptor()
    unpadder = padding.PKCS7(128).unpadder()
    plain = decryptor.update(base64.b64decode(value)) + decryptor.finalize()
    return (unpadder.update(plain) + unpadder.finalize()).decode('utf-8').strip()


def templates():
    return sorted(name[:-5] for name in os.listdir(os.path.join(HERE, 'configs')) if name.endswith('.ovpn'))


def country_name(template):
    name = template[:-4] if template.endswith('_udp') else template
    return name.replace('_', ' ').replace('#', ', ')


def build_zip(code):
    buffer = io.BytesIO()
    with zipfile.ZipFile(buffer, 'w') as archive:
        for template in templates():
            archive.write(os.path.join(HERE, 'configs', template + '.ovpn'), 'VPN_%s_%s.ovpn' % (code, template))
    name = 'configs_%d.zip' % len(ZIPS)
    ZIPS[name] = buffer.getvalue()
    return name


def answer(query):
    try:
        params = {name: decrypt(values[0]) for name, values in parse_qs(query).items()}
    except Exception:
        return {'result': 'error', 'error': '100'}
    data = json.load(open(os.path.join(HERE, 'data.json'), encoding='utf-8'))
    method = params.get('method')
    if not params.get('key'):
        return {'result': 'error', 'error': '0'}
    if not method:
        return {'result': 'error', 'error': '1'}
    if method == 'get' and params.get('type') == 'promo':
        return data['promo']
    if method == 'get' and params.get('type') == 'servers':
        return sorted(set(country_name(t) for t in templates()))
    if method == 'get' and params.get('type') == 'version':
        return {'version': str(data['version'])}
    if method in ('user', 'zip') and not params.get('code'):
        return {'result': 'error', 'error': '3'}
    if method == 'user':
        # The licence check: this stand-in knows no code and refuses every one.
        return {'result': 'error', 'error': '5', 'message': 'code not found'}
    if method == 'zip':
        return {'link': 'https://%s/zip/%s' % (ADDRESS, build_zip(params['code'])), 'result': 'ok'}
    return {'result': 'error', 'error': '2'}


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        if self.headers.get('Host', '').split(':')[0] == 'servers.example':
            self.send(json.dumps({'servers': [ADDRESS]}).encode(), 'application/json')
        elif url.path == '/api2.php':
            self.send(json.dumps(answer(url.query), ensure_ascii=False).encode('utf-8'), 'application/json')
        elif url.path.startswith('/zip/') and url.path[5:] in ZIPS:
            self.send(ZIPS[url.path[5:]], 'application/zip')
        else:
            self.send_error(404)

    def send(self, body, content_type):
        self.send_response(200)
        self.send_header('Content-Type', content_type)
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)


https = ThreadingHTTPServer((ADDRESS, 443), Handler)
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain(sys.argv[2], sys.argv[3])
servers = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
servers.load_cert_chain(sys.argv[4], sys.argv[5])


def choose(connection, server_name, _):
    if server_name == 'servers.example':
        connection.context = servers


context.sni_callback = choose
https.socket = context.wrap_socket(https.socket, server_side=True)
print('API stand-in on https://%s:443' % ADDRESS, flush=True)
https.serve_forever()
