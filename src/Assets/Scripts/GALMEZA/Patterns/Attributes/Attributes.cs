// The GALMEZA library's attributes namespace, which the craft record imports; none of its attributes are in the sources or used.
namespace GALMEZA.Patterns.Attributes
{
}
