// Outside code that no registry serves; the game names these namespaces but calls nothing in them.
// Compiled into the game, since an empty namespace does not cross an assembly.
namespace MsgPack
{
}

namespace Articy.Unity.Interfaces
{
}
