# The JALTARO binary format the tables' deserialize methods read (big-endian; UTF = [1-byte present flag if
# nullable] + u16 length + UTF-8), shared by the table generators. A table file: int row count, then the rows.
import struct, os

class W:
    def __init__(s): s.b = bytearray()
    def byte(s, v): s.b += struct.pack('>B', v)
    def bool(s, v): s.byte(1 if v else 0)
    def short(s, v): s.b += struct.pack('>h', v)
    def int(s, v): s.b += struct.pack('>i', v)
    def long(s, v): s.b += struct.pack('>q', v)
    def float(s, v): s.b += struct.pack('>f', v)
    def utf(s, v, nullable=True):
        if nullable: s.byte(1)
        e = v.encode('utf-8'); s.b += struct.pack('>H', len(e)) + e
    # JALTAROBinaryReader.ReadUTFArray / ReadIntArray: int count, then the values
    def utfs(s, vs):
        s.int(len(vs))
        for v in vs: s.utf(v, False)
    def ints(s, vs):
        s.int(len(vs))
        for v in vs: s.int(v)

def write_table(out, name, rows, write):
    w = W(); w.int(len(rows))
    for r in rows: write(w, r)
    path = os.path.join(out, name)
    os.makedirs(os.path.dirname(path), exist_ok=True)
    open(path, 'wb').write(bytes(w.b))
