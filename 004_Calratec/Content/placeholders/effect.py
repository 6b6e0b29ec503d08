# Writes effect.xnb, the blank placeholder that stands in for each shader the game loads
# (Content.Load<Effect>): MonoGame's compiled effect content (an MGFX effect for OpenGL, as
# MonoGame.Framework's EffectReader and Effect read it) with a pass-through GLSL vertex shader and
# a fragment shader that draws opaque black (the game keeps the back buffer between frames, so a
# transparent world would leave each closed window on the screen). It declares every parameter that
# the code sets on its effects, typed as the SetValue calls need, and every technique that the code
# selects by name, so that the draw calls run.   Run: python3 effect.py
import struct
import zlib

# Parameter class and type (EffectParameterClass, EffectParameterType).
SCALAR, VECTOR, MATRIX, OBJECT = 0, 1, 2, 3
BOOL, SINGLE, TEXTURE = 1, 3, 5

TEXTURES = """AlbedoMap AlbedoTexture AlbedoTexture2 BloomTexture DofTexture FloorNoiseTexture
FullAlbedoTexture GridTexture HeightMap InputTexture LightMap MetalMap Metallic MetallicMap NormalMap
NormalTexture Normals Pingpong PointShadowMap Positions ShadowMap TopDownPositionMap"""
BOOLS = """BlackAndWhite ChannelA ChannelB ChannelG ChannelR FloorNoise GammaCorrection HdrToneMapping
LensDistortion MultiplyToneMapping OutlinesEnabled SubtractToneMapping UseNormalMap"""
MATRICES = "CameraProjection Normal NormalMatrix OrtoCameraProjection World"
# Vector2, Vector3 and Vector4 values all fit a four-float vector.
VECTORS = """AlbedoInvTextureSize AmbientColor Attenuation BlurDirection CameraDirection CameraPosition
Color Direction Field FlashColor HeightMapInvTextureSize InvTextureSize LerpColor LightPosition
Multiplier OutlineColor Position TextureFrameInfo TextureTransform TintColor UvPerWorldPixel Weights
WorldPositionOffset darkColor source source2"""
# float and int values (SetValue(int) stores a float).
SCALARS = """BendStrength Bias BlackAndWhiteMode BloomCutOff BloomDecayStrength BloomStepSize BloomStrength
ChromaticAberrationStrength CloudEnd CloudStart CloudStrength CutOff DofBlurType DofCutOffHigh
DofCutOffHighRamp DofCutOffLow DofCutOffLowRamp DofGamma DofSampleCount DofStepSize DofStrength
DotScale Emissiveness Exposure FarPlane FieldHeight FilmGrainStrength FloorNoiseMult GammaInverse
Hardness Highlight LensDistortionK LensDistortionKCube LensDistortionS Length LightBandingMode
LightFallOffDistance LightFallOffTweakDistanceMult LightHardnessFallOffDistance Metalness
MultiplyAmount NegInvRadiusSquare PulseFrequency PulseStrength Radius Roughness SpecularIntensity
SubtractAmount SwayBase SwayScale TextureEffectValue Time widthHeightRatio"""
# Arrays: (name, element class, rows, columns, length); DarkEffect.SourceCount is 96, the SSAO
# random tables 16.
ARRAYS = [("RandomAngle", SCALAR, 1, 1, 16), ("RandomStep", SCALAR, 1, 1, 16),
          ("sources", VECTOR, 1, 4, 96), ("colors", VECTOR, 1, 4, 96)]

TECHNIQUES = """Sprite Sprite_Perspective Terrain TerrainGrid Terrain_Perspective Terrain_SampleNoise
TopDownPosition Ambient Directional DirectionalFog DirectionalShadowMap DirectionalShadowMap_SPRITE
Point PointGamma PointNoShadows PointNoShadowsGamma PointShadowMap PointShadowMap_SPRITE SSAO Distort
GrassField GrassFieldStatic GrassFieldTopDownPos Color Line Blur Inverse Sum Combine BloomExtract
Copy CopyPoint BloomCombine DofCombine Final"""

VERTEX = b"""uniform vec4 posFixup;
attribute vec4 vs_v0;
void main()
{
    gl_Position = vs_v0;
}
"""
FRAGMENT = b"""void main()
{
    gl_FragColor = vec4(0.0, 0.0, 0.0, 1.0);
}
"""


def string(s):
    data = s.encode()
    n, out = len(data), b""
    while n >= 0x80:
        out += bytes([n & 0x7F | 0x80])
        n >>= 7
    return out + bytes([n]) + data


def i32(n):
    return struct.pack("<i", n)


def parameter(name, cls, typ, rows, cols, elements=b""):
    # class, type, name, semantic, no annotations, rows, columns, elements, no struct members,
    # then the values (zero) of a plain number, vector or matrix.
    out = bytes([cls, typ]) + string(name) + string("") + i32(0) + bytes([rows, cols])
    out += (elements or i32(0)) + i32(0)
    if not elements and typ in (BOOL, SINGLE):
        out += b"\0" * 4 * rows * cols
    return out


def shader(vertex, code):
    # stage, code, no samplers and constant buffers, then the vertex attributes
    # (name, usage Position, index, location).
    out = bytes([vertex]) + i32(len(code)) + code + b"\0\0"
    return out + (b"\1" + string("vs_v0") + b"\0\0" + struct.pack("<h", 0) if vertex else b"\0")


def effect():
    params = [parameter(n, OBJECT, TEXTURE, 0, 0) for n in TEXTURES.split()]
    params += [parameter(n, SCALAR, BOOL, 1, 1) for n in BOOLS.split()]
    params += [parameter(n, MATRIX, SINGLE, 4, 4) for n in MATRICES.split()]
    params += [parameter(n, VECTOR, SINGLE, 1, 4) for n in VECTORS.split()]
    params += [parameter(n, SCALAR, SINGLE, 1, 1) for n in SCALARS.split()]
    for name, cls, rows, cols, length in ARRAYS:
        element = parameter("", cls, SINGLE, rows, cols)
        params.append(parameter(name, cls, SINGLE, rows, cols, i32(length) + element * length))
    body = i32(0) + i32(2) + shader(1, VERTEX) + shader(0, FRAGMENT)
    body += i32(len(params)) + b"".join(params)
    # Each technique: name, no annotations, one pass (name, no annotations, vertex shader 0,
    # pixel shader 1, no blend, depth-stencil or rasterizer state).
    pass_ = string("P0") + i32(0) + i32(0) + i32(1) + b"\0\0\0"
    techniques = TECHNIQUES.split()
    body += i32(len(techniques)) + b"".join(string(t) + i32(0) + i32(1) + pass_ for t in techniques)
    # Header: signature, version 10, profile 0 (OpenGL), the effect's key; the signature again at the end.
    key = zlib.crc32(body) & 0x7FFFFFFF
    return b"MGFX" + bytes([10, 0]) + i32(key) + body + b"MGFX"


def xnb(mgfx):
    # XNB for DesktopGL ('d'), version 5, HiDef, one type reader, no shared resources, the object
    # of reader 1: the effect's length and bytes.
    content = string("Microsoft.Xna.Framework.Content.EffectReader") + i32(0) + b"\0" + b"\1"
    content = b"\1" + content + i32(len(mgfx)) + mgfx
    return b"XNBd" + bytes([5, 1]) + i32(10 + len(content)) + content


if __name__ == "__main__":
    import os
    with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "effect.xnb"), "wb") as f:
        f.write(xnb(effect()))
