# NISA web service stand-in (see README.md): the XML-over-HTTP service that the NISA link posts its requests to
# (NISALink_XMLTmpl_GetDocuments / _GetDocumentsConfirm), on loopback, at any path.
# Each account is a folder <data>/<username> holding account.json ({"password": ..., "stores": [...]}) and its
# documents, read at each request: invoice.xml (<invoiceResponse> elements), cdnote.xml (<creditNoteResponse>),
# dispatch.xml (<dispatchResponse>) and catalogue.xml (<catalogueResponse store="..."> with its <product> elements).
#   getDocuments invoice|cdnote   the account's documents of its stores dated from..to (docHeader/documentDate), or,
#                                 when from and to are empty, those not yet confirmed, kept under the request's guid
#   getDocuments dispatch         the dispatch notes of <store> delivered from..to (deliveryDate)
#   getDocuments catalogue        the catalogue of <store> (empty when it has none)
#   confirmDocuments              confirms the documents sent under the guid
# Answers <response><body>...</body></response>; a wrong user or password, a store of another account or an unknown
# request answers <error-response><code/><description/></error-response> in the body.
# Usage: nisa.py <port> <data folder>
import json
import os
import re
import sys
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

port, folder = int(sys.argv[1]), sys.argv[2]
RESPONSES = {'invoice': 'invoiceResponse', 'cdnote': 'creditNoteResponse', 'dispatch': 'dispatchResponse', 'catalogue': 'catalogueResponse'}
pending, confirmed = {}, set()


class Refused(Exception):
    def __init__(self, code, description):
        super().__init__(description)
        self.code = code


def text(element, path):
    found = element.find(path)
    return (found.text or '').strip() if found is not None else ''


def documents(account, doc_type):
    path = os.path.join(folder, account, doc_type + '.xml')
    return list(ET.parse(path).getroot().iter(RESPONSES[doc_type])) if os.path.isfile(path) else []


def within(day, start, end):
    return (not start or day[:10] >= start) and (not end or day[:10] <= end)


def get_documents(user, login, guid, request):
    doc_type, start, end, store = (text(request, name) for name in ('docType', 'from', 'to', 'store'))
    if doc_type not in RESPONSES:
        raise Refused('400', 'Unknown document type: ' + doc_type)
    if doc_type in ('dispatch', 'catalogue'):
        if store not in login['stores']:
            raise Refused('403', 'Store %s is not on account %s' % (store, user))
        if doc_type == 'catalogue':
            return [next((c for c in documents(user, 'catalogue') if c.get('store') == store), ET.Element('catalogueResponse'))]
        return [d for d in documents(user, 'dispatch')
                if text(d, './/storeId') == store and within(text(d, './/deliveryDate'), start, end)]
    found = []
    for document in documents(user, doc_type):
        key = (user, doc_type, text(document, './/docHeader/documentNumber'))
        if text(document, './/docHeader/storeId') not in login['stores']:
            continue
        if start or end:
            if within(text(document, './/docHeader/documentDate'), start, end):
                found.append(document)
        elif key not in confirmed:
            found.append(document)
            pending.setdefault(guid, []).append(key)
    return found


def respond(body):
    request = ET.fromstring(body)
    user, guid = text(request, './/username'), text(request, './/guid')
    account = os.path.join(folder, user, 'account.json')
    if not re.fullmatch(r'[\w.@-]+', user) or not os.path.isfile(account):
        raise Refused('401', 'Invalid user name or password')
    with open(account, encoding='utf-8') as f:
        login = json.load(f)
    if text(request, './/password') != login['password']:
        raise Refused('401', 'Invalid user name or password')
    if request.find('.//confirmDocuments') is not None:
        sent = pending.pop(guid, [])
        confirmed.update(sent)
        reply = ET.Element('confirmResponse')
        reply.text = '%d documents confirmed' % len(sent)
        return [reply]
    if request.find('.//getDocuments') is not None:
        return get_documents(user, login, guid, request.find('.//getDocuments'))
    raise Refused('400', 'Unknown request')


class Handler(BaseHTTPRequestHandler):
    def do_POST(self):
        root = ET.Element('response')
        body = ET.SubElement(root, 'body')
        try:
            body.extend(respond(self.rfile.read(int(self.headers.get('Content-Length', 0)))))
        except (Refused, ET.ParseError) as e:
            error = ET.SubElement(body, 'error-response')
            ET.SubElement(error, 'code').text = getattr(e, 'code', '400')
            ET.SubElement(error, 'description').text = str(e)
        data = ET.tostring(root, encoding='utf-8')
        self.send_response(200)
        self.send_header('Content-Type', 'text/xml; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)


ThreadingHTTPServer(('127.0.0.1', port), Handler).serve_forever()
