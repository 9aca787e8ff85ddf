/*
 * Lists primitive modes with the numbers the glTF standard assigns, from POINTS at 0 to
 * TRIANGLE_FAN at 6.
 */
using ElviDex.Newtonsoft.Json.Linq;

namespace ElviDex.Public.Gltf
{
    public enum GltfMeshPrimitiveMode
    {
        POINTS = 0,
        LINES = 1,
        LINE_LOOP = 2,
        LINE_STRIP = 3,
        TRIANGLES = 4,
        TRIANGLE_STRIP = 5,
        TRIANGLE_FAN = 6
    }
}
