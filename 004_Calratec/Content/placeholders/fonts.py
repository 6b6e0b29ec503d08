# Writes the bitmap fonts that the game loads (PixelSpriteFont: Content/fonts/<name>.fnt, a binary
# BMFont file as Cyotek.Drawing.BitmapFont reads it, and its page fonts/<name>_0.png, which the
# content builder builds) from Debian's fonts that .ci/run installs (fonts-liberation2,
# fonts-paratype), rendered by FreeType (libfreetype6): white glyphs, their coverage as alpha.
# Courier, which the terminal draws with, is the monospace Liberation Mono.   Run: python3 fonts.py
import ctypes
import struct
import zlib
from pathlib import Path

FONTS = "/usr/share/fonts/truetype/"
# name: (font file, pixel size, smooth); the pixel fonts are drawn without smoothing.
BITMAP_FONTS = {
    "courier": ("liberation2/LiberationMono-Regular.ttf", 16, True),
    "arial": ("liberation2/LiberationSans-Regular.ttf", 16, True),
    "calibri": ("paratype/PTS55F.ttf", 16, True),
    "arialpixel": ("liberation2/LiberationSans-Regular.ttf", 10, False),
    "adventurer": ("paratype/PTS75F.ttf", 12, False),
}
CHARS = list(range(32, 127)) + list(range(160, 256))
PAGE_WIDTH = 256

FT_LOAD_RENDER, FT_LOAD_TARGET_MONO = 1 << 2, 2 << 16


class Bitmap(ctypes.Structure):
    _fields_ = [("rows", ctypes.c_uint), ("width", ctypes.c_uint), ("pitch", ctypes.c_int),
                ("buffer", ctypes.POINTER(ctypes.c_ubyte)), ("num_grays", ctypes.c_ushort),
                ("pixel_mode", ctypes.c_ubyte), ("palette_mode", ctypes.c_ubyte), ("palette", ctypes.c_void_p)]


class GlyphSlot(ctypes.Structure):
    _fields_ = [("library", ctypes.c_void_p), ("face", ctypes.c_void_p), ("next", ctypes.c_void_p),
                ("glyph_index", ctypes.c_uint), ("generic", ctypes.c_void_p * 2), ("metrics", ctypes.c_long * 8),
                ("linear_hori_advance", ctypes.c_long), ("linear_vert_advance", ctypes.c_long),
                ("advance", ctypes.c_long * 2), ("format", ctypes.c_uint), ("bitmap", Bitmap),
                ("bitmap_left", ctypes.c_int), ("bitmap_top", ctypes.c_int)]


class SizeMetrics(ctypes.Structure):
    _fields_ = [("x_ppem", ctypes.c_ushort), ("y_ppem", ctypes.c_ushort), ("x_scale", ctypes.c_long),
                ("y_scale", ctypes.c_long), ("ascender", ctypes.c_long), ("descender", ctypes.c_long),
                ("height", ctypes.c_long), ("max_advance", ctypes.c_long)]


class Size(ctypes.Structure):
    _fields_ = [("face", ctypes.c_void_p), ("generic", ctypes.c_void_p * 2), ("metrics", SizeMetrics)]


class Face(ctypes.Structure):
    _fields_ = [("num_faces", ctypes.c_long), ("face_index", ctypes.c_long), ("face_flags", ctypes.c_long),
                ("style_flags", ctypes.c_long), ("num_glyphs", ctypes.c_long), ("family_name", ctypes.c_char_p),
                ("style_name", ctypes.c_char_p), ("num_fixed_sizes", ctypes.c_int), ("available_sizes", ctypes.c_void_p),
                ("num_charmaps", ctypes.c_int), ("charmaps", ctypes.c_void_p), ("generic", ctypes.c_void_p * 2),
                ("bbox", ctypes.c_long * 4), ("units_per_em", ctypes.c_ushort), ("ascender", ctypes.c_short),
                ("descender", ctypes.c_short), ("height", ctypes.c_short), ("max_advance_width", ctypes.c_short),
                ("max_advance_height", ctypes.c_short), ("underline_position", ctypes.c_short),
                ("underline_thickness", ctypes.c_short), ("glyph", ctypes.POINTER(GlyphSlot)),
                ("size", ctypes.POINTER(Size))]


ft = ctypes.CDLL("libfreetype.so.6")
library = ctypes.c_void_p()
assert ft.FT_Init_FreeType(ctypes.byref(library)) == 0


def render(path, pixels, smooth):
    """Each character's coverage rows (0..255), size, bearings and advance; the line height and base."""
    face = ctypes.POINTER(Face)()
    assert ft.FT_New_Face(library, (FONTS + path).encode(), 0, ctypes.byref(face)) == 0
    assert ft.FT_Set_Pixel_Sizes(face, 0, pixels) == 0
    flags = FT_LOAD_RENDER | (0 if smooth else FT_LOAD_TARGET_MONO)
    glyphs = {}
    for char in CHARS:
        if ft.FT_Load_Char(face, char, flags) != 0:
            continue
        slot = face.contents.glyph.contents
        bitmap = slot.bitmap
        rows = []
        for y in range(bitmap.rows):
            row = bitmap.buffer[y * bitmap.pitch:y * bitmap.pitch + abs(bitmap.pitch)]
            if smooth:
                rows.append(bytes(row[:bitmap.width]))
            else:
                rows.append(bytes(255 if row[x >> 3] & (0x80 >> (x & 7)) else 0 for x in range(bitmap.width)))
        glyphs[char] = (rows, bitmap.width, bitmap.rows, slot.bitmap_left, slot.bitmap_top, slot.advance[0] >> 6)
    metrics = face.contents.size.contents.metrics
    line_height, base = (metrics.height + 63) >> 6, (metrics.ascender + 63) >> 6
    ft.FT_Done_Face(face)
    return glyphs, line_height, base


def png(path, width, height, alpha):
    """A white RGBA image whose alpha is the coverage."""
    raw = b"".join(b"\0" + b"".join(b"\xff\xff\xff" + bytes([a]) for a in alpha[y * width:(y + 1) * width]) for y in range(height))
    chunk = lambda kind, data: struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data))
    path.write_bytes(b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", width, height, 8, 6, 0, 0, 0))
                     + chunk(b"IDAT", zlib.compress(raw, 9)) + chunk(b"IEND", b""))


def block(kind, data):
    return struct.pack("<BI", kind, len(data)) + data


def write_font(name, path, pixels, smooth, folder):
    glyphs, line_height, base = render(path, pixels, smooth)
    # Shelf packing into one page, a pixel of space around each glyph.
    x = y = shelf = 1
    places = {}
    for char, (_, w, h, *_rest) in glyphs.items():
        if x + w + 1 > PAGE_WIDTH:
            x, y, shelf = 1, y + shelf + 1, 1
        places[char] = (x, y)
        x, shelf = x + w + 1, max(shelf, h)
    height = 1 << (y + shelf + 1 - 1).bit_length()
    alpha = bytearray(PAGE_WIDTH * height)
    chars = b""
    for char, (rows, w, h, left, top, advance) in glyphs.items():
        px, py = places[char]
        for row_index, row in enumerate(rows):
            alpha[(py + row_index) * PAGE_WIDTH + px:(py + row_index) * PAGE_WIDTH + px + w] = row
        chars += struct.pack("<IHHHHhhhBB", char, px, py, w, h, left, base - top, advance, 0, 15)
    page = f"{name}_0.png"
    png(folder / page, PAGE_WIDTH, height, alpha)
    info = struct.pack("<hBBHBBBBBBBB", pixels, (1 if smooth else 0) | 2, 0, 100, 1 if smooth else 0, 0, 0, 0, 0, 1, 1, 0) + name.encode() + b"\0"
    common = struct.pack("<HHHHHBBBBB", line_height, base, PAGE_WIDTH, height, 1, 0, 0, 4, 4, 4)
    (folder / f"{name}.fnt").write_bytes(b"BMF\3" + block(1, info) + block(2, common) + block(3, page.encode() + b"\0") + block(4, chars))


folder = Path(__file__).resolve().parent.parent / "fonts"
for font_name, (font_path, font_pixels, font_smooth) in BITMAP_FONTS.items():
    write_font(font_name, font_path, font_pixels, font_smooth, folder)
