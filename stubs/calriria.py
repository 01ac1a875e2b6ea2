# Calriria web API stand-in (see README.md): the REST/JSON API that the Calriria link reads, on loopback.
# Each customer is a folder <data>/<customer id> holding customer.json ({"key": ..., "secret": ...}), invoices.json
# (its invoices, each with its shipToLocationId and shipToDeliverAt) and products.json (its catalogue), read at each
# request; every call needs the Basic credentials key:secret.
#   GET /wholesale/v1/customers/{id}/invoices?apikey=&shipToLocationId=&deliveryDate=yyyy-MM-dd&offset=&limit=
#         -> {"invoices": [the location's invoices delivered that day, offset..offset+limit]}  (apikey must be the key)
#   GET /wholesaleorder/v1/customers/{id}/catalogues//main/products?start=&limit=
#         -> {"products": [products start..start+limit]}, empty past the end
# A wrong key, secret or customer answers 401, an unknown path 404, with {"error": "..."}.
# Usage: calriria.py <port> <data folder>
import base64
import json
import os
import re
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

port, folder = int(sys.argv[1]), sys.argv[2]
INVOICES = re.compile(r'/wholesale/v1/customers/([\w-]+)/invoices$')
PRODUCTS = re.compile(r'/wholesaleorder/v1/customers/([\w-]+)/catalogues/+main/products$')


def load(customer, name):
    with open(os.path.join(folder, customer, name), encoding='utf-8') as f:
        return json.load(f)


class Handler(BaseHTTPRequestHandler):
    def reply(self, status, body):
        data = json.dumps(body).encode('utf-8')
        self.send_response(status)
        self.send_header('Content-Type', 'application/json; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def authorised(self, customer, args, with_key):
        if not os.path.isfile(os.path.join(folder, customer, 'customer.json')):
            return False
        login = load(customer, 'customer.json')
        basic = 'Basic ' + base64.b64encode(('%s:%s' % (login['key'], login['secret'])).encode('utf-8')).decode('ascii')
        return self.headers.get('Authorization') == basic and (not with_key or args.get('apikey') == login['key'])

    def do_GET(self):
        url = urlparse(self.path)
        args = {k: v[0] for k, v in parse_qs(url.query).items()}
        match = INVOICES.match(url.path) or PRODUCTS.match(url.path)
        if not match:
            self.reply(404, {'error': 'Unknown path ' + url.path})
        elif not self.authorised(match.group(1), args, match.re is INVOICES):
            self.reply(401, {'error': 'Invalid credentials'})
        elif match.re is INVOICES:
            invoices = [i for i in load(match.group(1), 'invoices.json') if i.get('shipToLocationId') == args.get('shipToLocationId')
                        and str(i.get('shipToDeliverAt', ''))[:10] == args.get('deliveryDate')]
            offset = int(args.get('offset', 0))
            self.reply(200, {'invoices': invoices[offset:offset + int(args.get('limit', 100))]})
        else:
            start = int(args.get('start', 0))
            self.reply(200, {'products': load(match.group(1), 'products.json')[start:start + int(args.get('limit', 1000))]})


ThreadingHTTPServer(('127.0.0.1', port), Handler).serve_forever()
