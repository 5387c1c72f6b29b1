// Stand-in for the depth camera SDK's Valvobex.Point3D (a position in camera space; no member is read by the game).
namespace Valvobex
{
    public struct Point3D
    {
    }
}
