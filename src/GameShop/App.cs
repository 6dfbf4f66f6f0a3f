// The game's App and BiomeEditor namespaces, which the older game shop imports; none of their types are in the sources or called.
namespace App
{
}

namespace BiomeEditor
{
}
