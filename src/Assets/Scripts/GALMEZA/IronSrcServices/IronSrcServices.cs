// The GALMEZA library's IronSource ads namespace, which the older craft imports; none of its types are in the sources or called.
namespace GALMEZA.IronSrcServices
{
}
