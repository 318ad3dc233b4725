#!/usr/bin/env python3
"""Stand-in for Microsoft SQL Server: a small TDS server that runs on SQLite the T-SQL it is sent.

SQL Server can't be had on this machine. The project's data layer keeps the real
System.Data.SqlClient; this program answers it on 127.0.0.1. It speaks only what this code needs:
PRELOGIN (no encryption), LOGIN7, SQL batches and RPC calls to sp_executesql, result sets of int,
uniqueidentifier, nvarchar, datetime and bit columns, row counts and errors. Every answer comes
from SQLite running the statement. The only T-SQL it translates is `@@Identity` (the connection's
last inserted rowid) and, in the schema script, `IDENTITY` and `NEWID()`.

Usage: tds_sqlite.py DATABASE_FILE PORT SCHEMA_SCRIPT
"""
import datetime
import os
import re
import socketserver
import sqlite3
import struct
import sys
import uuid

COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])
EPOCH = datetime.datetime(1900, 1, 1)
DATE_FORMAT = "%Y-%m-%d %H:%M:%S.%f"
NEWID = ("(lower(hex(randomblob(4))||'-'||hex(randomblob(2))||'-'||hex(randomblob(2))||'-'"
         "||hex(randomblob(2))||'-'||hex(randomblob(6))))")


def translate_schema(script):
    script = re.sub(r"\bINT\s+IDENTITY\s*(\(\s*\d+\s*,\s*\d+\s*\))?", "INTEGER", script, flags=re.I)
    return re.sub(r"\bNEWID\s*\(\s*\)", NEWID, script, flags=re.I)


def translate(sql):
    return re.sub(r"@@Identity\b", "last_insert_rowid()", sql, flags=re.I)


def b_varchar(text):
    data = text.encode("utf-16-le")
    return bytes([len(text)]) + data


def us_varchar(text):
    return struct.pack("<H", len(text)) + text.encode("utf-16-le")


def done(token, status, curcmd, count):
    return struct.pack("<BHHQ", token, status, curcmd, count)


class CaseInsensitive(dict):
    """Parameters by name without '@', looked up regardless of case."""

    def __getitem__(self, key):
        return dict.__getitem__(self, key.lower())


class Reader:
    def __init__(self, data):
        self.data, self.pos = data, 0

    def take(self, n):
        chunk = self.data[self.pos:self.pos + n]
        self.pos += n
        return chunk

    def unpack(self, fmt):
        return struct.unpack(fmt, self.take(struct.calcsize(fmt)))[0]

    def plp(self):
        total = self.unpack("<Q")
        if total == 0xFFFFFFFFFFFFFFFF:
            return None
        parts = []
        while True:
            size = self.unpack("<I")
            if size == 0:
                return b"".join(parts)
            parts.append(self.take(size))

    def param(self):
        """Reads one RPC parameter: its name and its value as SQLite stores it."""
        name = self.take(self.unpack("<B") * 2).decode("utf-16-le")
        self.take(1)  # status flags
        kind = self.unpack("<B")
        if kind == 0xE7:  # NVARCHAR
            maxlen = self.unpack("<H")
            self.take(5)
            if maxlen == 0xFFFF:
                raw = self.plp()
            else:
                size = self.unpack("<H")
                raw = None if size == 0xFFFF else self.take(size)
            value = None if raw is None else raw.decode("utf-16-le")
        elif kind == 0x63:  # NTEXT
            self.take(4 + 5)
            size = self.unpack("<I")
            value = None if size == 0xFFFFFFFF else self.take(size).decode("utf-16-le")
        elif kind in (0x26, 0x6F, 0x68, 0x24):  # INTN, DATETIMN, BITN, GUID
            self.take(1)
            size = self.unpack("<B")
            raw = self.take(size)
            if size == 0:
                value = None
            elif kind == 0x26:
                value = int.from_bytes(raw, "little", signed=True)
            elif kind == 0x68:
                value = raw[0]
            elif kind == 0x24:
                value = str(uuid.UUID(bytes_le=raw))
            else:
                days, ticks = struct.unpack("<iI", raw)
                moment = EPOCH + datetime.timedelta(days=days, milliseconds=round(ticks * 10 / 3))
                value = moment.strftime(DATE_FORMAT)[:-3]
        else:
            raise ValueError("parameter type 0x%02X is not supported" % kind)
        return name, value


class Handler(socketserver.BaseRequestHandler):
    column_types = {}

    def setup(self):
        self.db = sqlite3.connect(self.server.database, timeout=30, isolation_level=None)

    def finish(self):
        self.db.close()

    def receive(self):
        message, kind = b"", None
        while True:
            header = self.read(8)
            if header is None:
                return None, None
            kind, status, length = struct.unpack(">BBH", header[:4])
            message += self.read(length - 8) or b""
            if status & 0x01:
                return kind, message

    def read(self, n):
        data = b""
        while len(data) < n:
            chunk = self.request.recv(n - len(data))
            if not chunk:
                return None
            data += chunk
        return data

    def send(self, kind, payload):
        size = 4096 - 8
        chunks = [payload[i:i + size] for i in range(0, len(payload), size)] or [b""]
        for i, chunk in enumerate(chunks):
            last = 1 if i == len(chunks) - 1 else 0
            self.request.sendall(struct.pack(">BBHHBB", kind, last, len(chunk) + 8, 0, i + 1, 0) + chunk)

    def handle(self):
        while True:
            kind, message = self.receive()
            if kind is None:
                return
            if kind == 0x12:
                self.send(0x04, self.prelogin())
            elif kind == 0x10:
                self.send(0x04, self.login())
            elif kind == 0x01:
                sql = message[struct.unpack("<I", message[:4])[0]:].decode("utf-16-le")
                self.send(0x04, self.execute(sql, {}, False))
            elif kind == 0x03:
                self.send(0x04, self.rpc(message))
            elif kind == 0x06:
                self.send(0x04, done(0xFD, 0x20, 0, 0))

    def prelogin(self):
        # VERSION, ENCRYPTION = 0x02 (not supported), INSTOPT, MARS
        options = [(0x00, bytes([14, 0, 0, 0, 0, 0])), (0x01, b"\x02"), (0x02, b"\x00"), (0x04, b"\x00")]
        offset = len(options) * 5 + 1
        head, body = b"", b""
        for token, data in options:
            head += struct.pack(">BHH", token, offset + len(body), len(data))
            body += data
        return head + b"\xFF" + body

    def login(self):
        name = b_varchar("master")
        database = bytes([1]) + name + name
        env_database = b"\xE3" + struct.pack("<H", len(database)) + database
        collation = bytes([7, 5]) + COLLATION + b"\x00"
        env_collation = b"\xE3" + struct.pack("<H", len(collation)) + collation
        ack = b"\x01" + struct.pack(">I", 0x74000004) + b_varchar("sqlite stand-in") + bytes([14, 0, 0, 0])
        login_ack = b"\xAD" + struct.pack("<H", len(ack)) + ack
        return env_database + env_collation + login_ack + done(0xFD, 0, 0, 0)

    def rpc(self, message):
        reader = Reader(message)
        reader.take(reader.unpack("<I") - 4)  # ALL_HEADERS
        if reader.unpack("<H") != 0xFFFF or reader.unpack("<H") != 10:
            return self.error("only sp_executesql is supported ", True)
        reader.take(2)
        try:
            values = []
            while reader.pos < len(reader.data):
                values.append(reader.param())
        except ValueError as e:
            return self.error(str(e), True)
        # @stmt, @params, then every parameter of the command
        parameters = CaseInsensitive((name.lstrip("@").lower(), value) for name, value in values[2:])
        statement = values[0][1]
        return self.execute(statement, parameters, True)

    def execute(self, sql, parameters, in_proc):
        try:
            cursor = self.db.execute(translate(sql), parameters)
            rows = cursor.fetchall() if cursor.description else None
        except (sqlite3.Error, KeyError) as e:
            return self.error(str(e), in_proc)
        if rows is None:
            result = done(0xFF if in_proc else 0xFD, 0x10, 0xC3, max(cursor.rowcount, 0))
        else:
            result = self.result_set(cursor.description, rows) + done(0xFF if in_proc else 0xFD, 0x10, 0xC1, len(rows))
        if in_proc:
            result += b"\x79" + struct.pack("<i", 0) + done(0xFE, 0, 0xE0, 0)
        return result

    def error(self, text, in_proc):
        body = struct.pack("<iBB", 50000, 1, 16) + us_varchar(text) + b_varchar("sqlite") + b_varchar("") + struct.pack("<i", 1)
        return b"\xAA" + struct.pack("<H", len(body)) + body + done(0xFE if in_proc else 0xFD, 0x02, 0, 0)

    def declared_type(self, name, rows, index):
        if not Handler.column_types:
            for (table,) in self.db.execute("SELECT name FROM sqlite_master WHERE type='table'").fetchall():
                for column in self.db.execute("PRAGMA table_info([%s])" % table).fetchall():
                    Handler.column_types[column[1].lower()] = column[2].upper()
        declared = Handler.column_types.get(name.lower())
        if declared:
            return declared
        value = next((row[index] for row in rows if row[index] is not None), None)
        return "INT" if isinstance(value, int) else "NVARCHAR"

    def result_set(self, description, rows):
        types = []
        meta = b"\x81" + struct.pack("<H", len(description))
        for index, column in enumerate(description):
            declared = self.declared_type(column[0], rows, index)
            if declared.startswith("INT"):
                kind, info = "int", b"\x26\x04"
            elif declared.startswith("UNIQUEIDENTIFIER"):
                kind, info = "guid", b"\x24\x10"
            elif declared.startswith("DATETIME"):
                kind, info = "datetime", b"\x6F\x08"
            elif declared.startswith("BIT"):
                kind, info = "bit", b"\x68\x01"
            else:
                kind, info = "text", b"\xE7\xFF\xFF" + COLLATION
            types.append(kind)
            meta += struct.pack("<IH", 0, 0x01) + info + b_varchar(column[0])
        body = bytearray(meta)
        for row in rows:
            body += b"\xD1"
            for kind, value in zip(types, row):
                body += self.value(kind, value)
        return bytes(body)

    @staticmethod
    def value(kind, value):
        if kind == "text":
            if value is None:
                return b"\xFF" * 8
            data = str(value).encode("utf-16-le")
            return struct.pack("<Q", len(data)) + (struct.pack("<I", len(data)) + data if data else b"") + b"\x00" * 4
        if value is None:
            return b"\x00"
        if kind == "int":
            return b"\x04" + struct.pack("<i", int(value))
        if kind == "bit":
            return b"\x01" + bytes([1 if value else 0])
        if kind == "guid":
            return b"\x10" + uuid.UUID(str(value)).bytes_le
        moment = datetime.datetime.strptime(value if "." in value else value + ".000", DATE_FORMAT)
        delta = moment - EPOCH
        ticks = round((delta.seconds * 1000 + delta.microseconds / 1000) * 3 / 10)
        return b"\x08" + struct.pack("<iI", delta.days, ticks)


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


def main():
    database, port, schema = sys.argv[1], int(sys.argv[2]), sys.argv[3]
    if not os.path.exists(database):
        with open(schema, encoding="utf-8-sig") as f:
            script = translate_schema(f.read())
        db = sqlite3.connect(database, isolation_level=None)
        db.executescript(script)
        db.close()
    server = Server(("127.0.0.1", port), Handler)
    server.database = database
    print("SQL Server stand-in on 127.0.0.1:%d, database %s" % (port, database), flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
