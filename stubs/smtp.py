# Mail server for the error reports and the test mail: Debian's python3-aiosmtpd, listening on loopback, with
# STARTTLS (the certificate that start.sh makes) and the one login it is given; the mails it receives are kept in a
# maildir. TLS 1.0 is allowed because Mono's own TLS offers nothing newer. See README.md.
# Usage: smtp.py <port> <certificate> <key> <maildir> <user> <password>
import ssl
import sys
import threading

from aiosmtpd.controller import Controller
from aiosmtpd.handlers import Mailbox
from aiosmtpd.smtp import AuthResult, LoginPassword

port, certificate, key, maildir, user, password = sys.argv[1:7]


def authenticate(server, session, envelope, mechanism, auth_data):
    valid = isinstance(auth_data, LoginPassword) and auth_data.login.decode() == user and auth_data.password.decode() == password
    return AuthResult(success=valid, handled=False)


context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.minimum_version = ssl.TLSVersion.TLSv1
context.set_ciphers('DEFAULT:@SECLEVEL=0')
context.load_cert_chain(certificate, key)

controller = Controller(Mailbox(maildir), hostname='127.0.0.1', port=int(port), tls_context=context,
                        require_starttls=True, authenticator=authenticate, auth_require_tls=True)
controller.start()
threading.Event().wait()
