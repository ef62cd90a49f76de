// Stand-in for the Forge3D camera plugin of the minimap: the game imports its namespace but calls nothing in it,
// so it holds no public type and draws nothing.
namespace Forge3D
{
    static class Namespace
    {
    }
}
