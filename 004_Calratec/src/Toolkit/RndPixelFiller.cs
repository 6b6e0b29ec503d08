/*
 * Fills a memory range with pseudo-random values from a four-word xorshift state that persists
 * between calls. Whole groups of four uints get one xorshift128 step each, unrolled.
 */
namespace Calratec.Toolkit;

sealed class RndPixelFiller
{
    private uint _x = 123456789;
    private uint _y = 362436069;
    private uint _z = 521288629;
    private uint _w = 88675123;

    public unsafe void FillBuffer(nint start, nint end)
    {
     
        var p = (uint*)start;
        var e = (uint*)end;
        // en is end minus the 0 to 3 uints left over, in bytes; for 7 uints, 4 are filled in the
        // loop and 3 remain.
        var en = (uint*)(end - (int)((e - p) % 4 * 4));
        while (p < en)
        {
            var t = _x ^ (_x << 11);
            var s = _y ^ (_y << 11);
            var r = _z ^ (_z << 11);
            var q = _w ^ (_w << 11);
            *p++ = _x = _w ^ (_w >> 19) ^ t ^ (t >> 8);
            *p++ = _y = _x ^ (_x >> 19) ^ s ^ (s >> 8);
            *p++ = _z = _y ^ (_y >> 19) ^ r ^ (r >> 8);
            *p++ = _w = _z ^ (_z >> 19) ^ q ^ (q >> 8);
        }

        // Each leftover uint receives one successive byte of a single further step, so its value
        // lies in 0 to 255.
        if (p >= e) return;
        var u = _x ^ (_x << 11);
        _x = _y;
        _y = _z;
        _z = _w;
        u = _w = _w ^ (_w >> 19) ^ (u ^ (u >> 8));
        for (; ; )
        {
            *p++ = u & 255;
            if (p == e)
                break;
            u >>= 8;
        }
    }
}
