#!/usr/bin/env python3
"""A SQL Server stand-in for this project's tests and example site, not SQL Server itself.

Usage: sqlserver.py PORT [FILE.sql ...]

Listens on 127.0.0.1:PORT, runs the SQL files into an in-memory sqlite3 database, then answers
SqlClient over TDS: PRELOGIN (no encryption), LOGIN7 (any login) and SQL batches, whose text
runs in sqlite3. Rows go back as NVARCHAR columns; a sqlite error goes back as an SQL error.
No RPC, TLS or transactions.
"""
import socketserver
import sqlite3
import struct
import sys
import threading

PRELOGIN, LOGIN7, SQL_BATCH, REPLY = 0x12, 0x10, 0x01, 0x04
DONE_MORE, DONE_ERROR, DONE_COUNT = 0x01, 0x02, 0x10
PACKET_SIZE = 4096
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])  # Latin1_General_CI_AS

db = sqlite3.connect(':memory:', check_same_thread=False)
lock = threading.Lock()


def ucs2(text):
    return text.encode('utf-16-le')


def b_varchar(text):
    return bytes([len(text)]) + ucs2(text)


def done(status, count=0):
    return struct.pack('<BHHQ', 0xFD, status, 0xC1, count)


def error(message):
    body = struct.pack('<iBB', 50000, 1, 16) + struct.pack('<H', len(message)) + ucs2(message)
    body += b_varchar('') + b_varchar('') + struct.pack('<i', 1)
    return struct.pack('<BH', 0xAA, len(body)) + body


def login_ack():
    body = bytes([1]) + bytes([0x74, 0x00, 0x00, 0x04]) + b_varchar('sqlserver.py') + bytes([1, 0, 0, 0])
    return struct.pack('<BH', 0xAD, len(body)) + body


def prelogin_reply():
    options = [(0x00, bytes([1, 0, 0, 0, 0, 0])), (0x01, bytes([0x02])), (0x02, bytes([0])), (0x04, bytes([0]))]
    offset = len(options) * 5 + 1
    head, data = b'', b''
    for token, value in options:
        head += struct.pack('>BHH', token, offset + len(data), len(value))
        data += value
    return head + b'\xff' + data


def statements(sql):
    """Splits a batch into the statements sqlite runs one at a time."""
    part = ''
    for piece in sql.split(';'):
        part += piece + ';'
        if sqlite3.complete_statement(part):
            if part.strip(' \t\r\n;'):
                yield part
            part = ''
    if part.strip(' \t\r\n;'):
        yield part


def result(cursor):
    """COLMETADATA and ROW tokens for the rows of a query, every column as NVARCHAR."""
    names = [column[0] for column in cursor.description]
    out = struct.pack('<BH', 0x81, len(names))
    for name in names:
        out += struct.pack('<IHBH', 0, 0x0001, 0xE7, 8000) + COLLATION + b_varchar(name)
    count = 0
    for row in cursor:
        out += b'\xd1'
        for value in row:
            if value is None:
                out += b'\xff\xff'
            else:
                data = ucs2(value if isinstance(value, str) else str(value))
                out += struct.pack('<H', len(data)) + data
        count += 1
    return out, count


def run_batch(sql):
    parts = list(statements(sql))
    out = b''
    with lock:
        for i, statement in enumerate(parts):
            more = DONE_MORE if i < len(parts) - 1 else 0
            try:
                cursor = db.execute(statement)
                if cursor.description:
                    tokens, count = result(cursor)
                    out += tokens + done(more | DONE_COUNT, count)
                else:
                    out += done(more | DONE_COUNT, max(cursor.rowcount, 0))
            except sqlite3.Error as e:
                return out + error(str(e)) + done(DONE_ERROR)
        db.commit()
    return out or done(0)


class Connection(socketserver.BaseRequestHandler):
    def read(self, size):
        data = b''
        while len(data) < size:
            chunk = self.request.recv(size - len(data))
            if not chunk:
                raise EOFError
            data += chunk
        return data

    def message(self):
        kind, body = None, b''
        while True:
            kind, status, length = struct.unpack('>BBH', self.read(8)[:4])
            body += self.read(length - 8)
            if status & 0x01:
                return kind, body

    def send(self, payload):
        step = PACKET_SIZE - 8
        for start in range(0, max(len(payload), 1), step):
            chunk = payload[start:start + step]
            last = start + step >= len(payload)
            self.request.sendall(struct.pack('>BBHHBB', REPLY, 1 if last else 0, len(chunk) + 8, 0, 1, 0) + chunk)

    def handle(self):
        try:
            while True:
                kind, body = self.message()
                if kind == PRELOGIN:
                    self.send(prelogin_reply())
                elif kind == LOGIN7:
                    self.send(login_ack() + done(0))
                elif kind == SQL_BATCH:
                    headers = struct.unpack('<I', body[:4])[0]
                    self.send(run_batch(body[headers:].decode('utf-16-le')))
                else:
                    self.send(error('not supported by this stand-in') + done(DONE_ERROR))
        except (EOFError, ConnectionError):
            pass


def main():
    port = int(sys.argv[1])
    for path in sys.argv[2:]:
        with open(path, encoding='utf-8') as f:
            db.executescript(f.read())
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    server = socketserver.ThreadingTCPServer(('127.0.0.1', port), Connection)
    server.daemon_threads = True
    print('SQL Server stand-in listening on 127.0.0.1:%d' % port, flush=True)
    server.serve_forever()


if __name__ == '__main__':
    main()
