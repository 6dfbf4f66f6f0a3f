// The game's developer tools namespace, which the error dialog imports; none of its types are in the sources or called.
namespace GameDevTools
{
}
