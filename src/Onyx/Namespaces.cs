// The framework's namespaces that the game's files name but call nothing in.
namespace Onyx.GameSpawnables
{
}

namespace OEIFormats.FlowCharts
{
}

namespace OEIFormats.Kismet
{
}
