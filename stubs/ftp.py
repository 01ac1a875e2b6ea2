# FTP server of the stand-ins (see README.md): Debian's python3-pyftpdlib on loopback, with one login and its files in
# a folder. It answers SIZE in ASCII mode too, because Mono's FtpWebRequest asks for a file's size before it sets the
# transfer type.
# Usage: ftp.py <port> <folder> <user> <password>
import sys

from pyftpdlib.authorizers import DummyAuthorizer
from pyftpdlib.handlers import FTPHandler
from pyftpdlib.servers import FTPServer

port, folder, user, password = sys.argv[1:5]


class Handler(FTPHandler):
    def ftp_SIZE(self, path):
        self._current_type = 'i'
        return super().ftp_SIZE(path)


authorizer = DummyAuthorizer()
authorizer.add_user(user, password, folder, perm='elradfmwMT')
Handler.authorizer = authorizer
FTPServer(('127.0.0.1', int(port)), Handler).serve_forever()
