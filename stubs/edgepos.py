# EdgePoS back-office web API stand-in (see README.md): the REST API that the EdgePoS link reads, on loopback.
# Each API key is one back office: the folder <data>/<APIKey> holds its tables, one JSON array per file, read at each
# request: deptDetail, comgDetail, vatDetail, custDetail, suppDetail, articleDetail, grHead (.json); the lines of the
# goodsReceived report, each with the ShopNo and GRN (the grHead grseq) it answers to; salesData, each sale with its
# ShopNo and txDateTime (yyyyMMddHHmmss).
#   POST /API/rest/API/Data      {"query": {"tablename": T, "querystring": Q}}         -> {T: [rows where Q holds]}
#   POST /API/rest/API/Report    {"report": [{"function": F, "Param": [{"name", "value"}]}]} -> {"tt" + F: [rows]}
#   GET  /API/rest/API/SalesData?ShopNo=S&DateFrom=yyyyMMddHHmmss&DateTo=yyyyMMddHHmmss
#                                -> {"response": {"ResponseCode": "0", "Response": "{\"Sales\": {\"Transaction\": [...]}}"}}
# Q is "field op value [and field op value]...", op one of = <> != < <= > >=, value true, false, a number, 'text' or a
# word; a date in text is day first (d/M/yyyy HH:mm:ss) and is compared as a date with the ISO dates of the data.
# A wrong key, table, field or query answers {"error": [{"value": ..., "message": ...}]}, with HTTP 200.
# Usage: edgepos.py <port> <data folder>
import json
import os
import re
import sys
from datetime import datetime
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

port, folder = int(sys.argv[1]), sys.argv[2]

TERM = re.compile(r"\s*(\w+)\s*(<>|!=|>=|<=|=|<|>)\s*('(?:[^']|'')*'|[^\s']+)\s*(?:and\b\s*|$)", re.I)
DAY_FIRST = re.compile(r"(\d{1,2})[/.-](\d{1,2})[/.-](\d{4})(?:[ T](\d{1,2}):(\d{2})(?::(\d{2}))?)?$")
ISO = re.compile(r"(\d{4})-(\d{2})-(\d{2})(?:[ T](\d{2}):(\d{2})(?::(\d{2}))?)?")
COMPARE = {'=': lambda a, b: a == b, '<>': lambda a, b: a != b, '!=': lambda a, b: a != b, '<': lambda a, b: a < b,
           '<=': lambda a, b: a <= b, '>': lambda a, b: a > b, '>=': lambda a, b: a >= b}


class ApiError(Exception):
    def __init__(self, value, message):
        super().__init__(message)
        self.value = value


def date(text, day_first):
    m = (DAY_FIRST if day_first else ISO).match(text.strip())
    if not m:
        return None
    d, mo, y = (m.group(1), m.group(2), m.group(3)) if day_first else (m.group(3), m.group(2), m.group(1))
    return datetime(int(y), int(mo), int(d), *(int(g or 0) for g in m.groups()[3:]))


def field(row, name):
    for key, value in row.items():
        if key.lower() == name.lower():
            return value
    raise ApiError(name, 'Unknown field')


def holds(row, name, op, literal):
    value = field(row, name)
    text = literal[1:-1].replace("''", "'") if literal.startswith("'") else literal
    if isinstance(value, bool):
        left, right = value, text.lower() == 'true'
    elif isinstance(value, (int, float)):
        try:
            left, right = value, float(text)
        except ValueError:
            raise ApiError(text, 'Invalid number for field ' + name)
    elif isinstance(value, str) and date(value, False) and date(text, True):
        left, right = date(value, False), date(text, True)
    else:
        left, right = ('' if value is None else str(value)).lower(), text.lower()
    return COMPARE[op](left, right)


def where(rows, query):
    terms, pos = [], 0
    while pos < len(query.strip()):
        m = TERM.match(query, pos)
        if not m:
            raise ApiError(query, 'Invalid query string')
        terms.append(m.groups())
        pos = m.end()
    return [row for row in rows if all(holds(row, *term) for term in terms)]


class Handler(BaseHTTPRequestHandler):
    def table(self, name):
        key = self.headers.get('APIKey', '')
        if not re.fullmatch(r'[\w.-]+', key) or not os.path.isdir(os.path.join(folder, key)):
            raise ApiError('APIKey', 'Invalid API key')
        path = os.path.join(folder, key, name + '.json')
        if not re.fullmatch(r'\w+', name) or not os.path.isfile(path):
            raise ApiError(name, 'Unknown table')
        with open(path, encoding='utf-8') as f:
            return json.load(f)

    def answer(self, build):
        try:
            body = build()
        except ApiError as e:
            body = {'error': [{'value': e.value, 'message': str(e)}]}
        except (ValueError, KeyError, IndexError, TypeError, AttributeError) as e:
            body = {'error': [{'value': 'request', 'message': 'Invalid request: %s' % e}]}
        data = json.dumps(body).encode('utf-8')
        self.send_response(200)
        self.send_header('Content-Type', 'application/json; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_POST(self):
        request = json.loads(self.rfile.read(int(self.headers.get('Content-Length', 0))).decode('utf-8') or '{}')
        if self.path == '/API/rest/API/Data':
            self.answer(lambda: self.data(request['query']['tablename'], request['query'].get('querystring', '')))
        elif self.path == '/API/rest/API/Report':
            self.answer(lambda: self.report(request['report'][0]))
        else:
            self.send_error(404)

    def do_GET(self):
        url = urlparse(self.path)
        if url.path == '/API/rest/API/SalesData':
            self.answer(lambda: self.sales({k: v[0] for k, v in parse_qs(url.query).items()}))
        else:
            self.send_error(404)

    def data(self, name, query):
        return {name: where(self.table(name), query)}

    def report(self, function):
        rows = self.table(function['function'])
        for param in function.get('Param', []):
            rows = [row for row in rows if str(field(row, param['name'])).lower() == str(param['value']).lower()]
        return {'tt' + function['function']: rows}

    def sales(self, args):
        rows = self.table('salesData')
        span = [args.get(name, '') for name in ('DateFrom', 'DateTo')]
        if not args.get('ShopNo') or not all(re.fullmatch(r'\d{14}', s) for s in span):
            return {'response': {'ResponseCode': '1', 'Response': 'ShopNo, DateFrom and DateTo (yyyyMMddHHmmss) are required'}}
        sales = [row for row in rows if str(row.get('ShopNo')) == args['ShopNo']
                 and span[0] <= re.sub(r'\D', '', str(row.get('txDateTime'))) <= span[1]]
        return {'response': {'ResponseCode': '0', 'Response': json.dumps({'Sales': {'Transaction': sales}})}}


ThreadingHTTPServer(('127.0.0.1', port), Handler).serve_forever()
