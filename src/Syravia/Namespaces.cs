// Files name these namespaces in using lines but use no type from them yet
// (Health, LDUnlock, SyncProfile, UploadProfileInGame, NameColor, RecipeManager).
namespace Syravia.Logger
{
}

namespace Syravia.GameEvent
{
}

namespace Syravia.Terrain.HUD
{
}

namespace Syravia.Terrain.chunk.generator
{
}

namespace Syravia.Terrain.renderer
{
}
