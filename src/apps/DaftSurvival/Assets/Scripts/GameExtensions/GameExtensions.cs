// The game's extensions namespaces, which the fire imports; none of their types are in the sources or called.
namespace GameExtensions
{
}

namespace GameExtensions.Daytime
{
}
