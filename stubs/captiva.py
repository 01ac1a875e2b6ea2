# Captiva web API stand-in (see README.md): the XML service that the Captiva link reads, on loopback, answering
#   GET /MyCaptivaAPICall.ashx?api_userid=U&api_pass=P&vpos_siteid=NNNNN&api_request=R&request_key1=K
# Each site is a folder <data>/<vpos_siteid> holding login.json ({"user": ..., "password": ...}), products.xml (a root
# with the site's <departments> and <products>) and orders.xml (a root with its <order> elements, each with its
# date="dd MMM yyyy"); files are read at each request.
#   sysgetdata / products     -> <captiva><requested_data><departments/><products/></requested_data></captiva>
#   getjournal / ddMMMyyyy    -> <captiva><requested_data><orders>the orders of that day</orders></requested_data></captiva>
# An unknown site, a wrong user or password, or another request answers <captiva><response result="..."/></captiva>.
# Usage: captiva.py <port> <data folder>
import json
import os
import re
import sys
import xml.etree.ElementTree as ET
from datetime import datetime
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

port, folder = int(sys.argv[1]), sys.argv[2]


def answer(*children):
    root = ET.Element('captiva')
    data = ET.SubElement(root, 'requested_data')
    data.extend(children)
    return root


def refuse(result):
    root = ET.Element('captiva')
    ET.SubElement(root, 'response', result=result)
    return root


def journal(site, day):
    try:
        wanted = datetime.strptime(day, '%d%b%Y').date()
    except ValueError:
        return refuse('invalid date: ' + day)
    orders = ET.Element('orders')
    for order in ET.parse(os.path.join(site, 'orders.xml')).getroot().iter('order'):
        if datetime.strptime(order.get('date', ''), '%d %b %Y').date() == wanted:
            orders.append(order)
    return answer(orders)


def respond(args):
    site = os.path.join(folder, args.get('vpos_siteid', ''))
    if not re.fullmatch(r'\d{5}', args.get('vpos_siteid', '')) or not os.path.isdir(site):
        return refuse('invalid site')
    with open(os.path.join(site, 'login.json'), encoding='utf-8') as f:
        login = json.load(f)
    if args.get('api_userid') != login['user'] or args.get('api_pass') != login['password']:
        return refuse('invalid login')
    request, key = args.get('api_request'), args.get('request_key1', '')
    if request == 'sysgetdata' and key == 'products':
        return answer(*ET.parse(os.path.join(site, 'products.xml')).getroot())
    if request == 'getjournal':
        return journal(site, key)
    return refuse('invalid request')


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlparse(self.path)
        if url.path != '/MyCaptivaAPICall.ashx':
            self.send_error(404)
            return
        data = ET.tostring(respond({k: v[0] for k, v in parse_qs(url.query, keep_blank_values=True).items()}), encoding='utf-8')
        self.send_response(200)
        self.send_header('Content-Type', 'text/xml; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)


ThreadingHTTPServer(('127.0.0.1', port), Handler).serve_forever()
