# Stands in for the native mesh library at2meshdll (not available here): gives the stand-in the
# decorated export names of exports.txt, which contain '?', '@' and '$'. GNU ld reads '@' in a
# symbol name as a symbol version, so build.sh links placeholders (the real name with '@' -> '!',
# same length) and this script then writes the real names over them in .dynstr and rebuilds the
# classic ELF hash table (.hash; linked with --hash-style=sysv, so there is no .gnu.hash).
#   rename_exports.py map EXPORTS        prints "at2m_<Name> placeholder" lines for objcopy --redefine-syms
#   rename_exports.py patch EXPORTS LIB  renames in LIB (64-bit little-endian ELF), then loads LIB
#                                        and looks every real name up
import ctypes
import os
import struct
import sys

SHT_HASH, SHT_DYNSYM, SHT_GNU_HASH = 5, 11, 0x6FFFFFF6


def fail(why):
    sys.exit("rename_exports.py: " + why)


def read_exports(path):
    names = [l.strip() for l in open(path) if l.strip() and not l.startswith("#")]
    holders = [placeholder(n) for n in names]
    if any("!" in n or n[0] != "?" or "@" not in n for n in names):
        fail("every name must start with '?', contain '@' and no '!'")
    # ld may store a string as the tail of a longer one; no placeholder may end another.
    if any(a != b and a.endswith(b) for a in holders for b in holders):
        fail("one export name ends another")
    return names


def plain(name):
    return "at2m_" + name[1:name.index("@")]


def placeholder(name):
    return name.replace("@", "!")


def elf_hash(name):
    h = 0
    for c in name:
        h = ((h << 4) + c) & 0xFFFFFFFF
        g = h & 0xF0000000
        h = (h ^ (g >> 24)) & ~g
    return h


def patch(names, lib):
    data = bytearray(open(lib, "rb").read())
    if data[:4] != b"\x7fELF" or data[4] != 2 or data[5] != 1:
        fail(lib + ": not a 64-bit little-endian ELF file")
    shoff, = struct.unpack_from("<Q", data, 0x28)
    shentsize, shnum = struct.unpack_from("<HH", data, 0x3A)
    # Section header fields: name type flags addr offset size link info addralign entsize.
    sh = [struct.unpack_from("<IIQQQQIIQQ", data, shoff + i * shentsize) for i in range(shnum)]
    types = [s[1] for s in sh]
    if SHT_GNU_HASH in types or SHT_HASH not in types:
        fail(lib + ": needs .hash only (link with -Wl,--hash-style=sysv)")
    dynsym = sh[types.index(SHT_DYNSYM)]
    strtab = sh[dynsym[6]][4]
    todo = {placeholder(n).encode(): n.encode() for n in names}
    syms = []
    for i in range(dynsym[5] // 24):
        start = strtab + struct.unpack_from("<I", data, dynsym[4] + 24 * i)[0]
        name = bytes(data[start:data.index(b"\0", start)])
        if name in todo:
            name = todo.pop(name)
            data[start:start + len(name)] = name
        syms.append(name)
    if todo:
        fail(lib + ": not exported: " + ", ".join(n.decode() for n in todo))
    # .hash: nbucket, nchain (= symbol count), buckets, chains; symbol 0 is the null symbol.
    offset = sh[types.index(SHT_HASH)][4]
    nbucket, nchain = struct.unpack_from("<II", data, offset)
    if nchain != len(syms):
        fail(lib + ": .hash does not match .dynsym")
    bucket, chain = [0] * nbucket, [0] * nchain
    for i in range(1, nchain):
        b = elf_hash(syms[i]) % nbucket
        chain[i], bucket[b] = bucket[b], i
    struct.pack_into("<%dI" % (2 + nbucket + nchain), data, offset, nbucket, nchain, *bucket, *chain)
    open(lib, "wb").write(data)
    loaded = ctypes.CDLL(os.path.abspath(lib))
    for n in names:
        loaded[n]  # raises AttributeError if the name does not resolve


if __name__ == "__main__":
    if len(sys.argv) == 3 and sys.argv[1] == "map":
        for n in read_exports(sys.argv[2]):
            print(plain(n), placeholder(n))
    elif len(sys.argv) == 4 and sys.argv[1] == "patch":
        patch(read_exports(sys.argv[2]), sys.argv[3])
    else:
        fail("usage: rename_exports.py map EXPORTS | patch EXPORTS LIB")
