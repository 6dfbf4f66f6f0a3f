// Stand-in for the Boo runtime library: Boo.Lang.List<T>, handed on to System.Collections.Generic.List<T>.
namespace Boo.Lang
{
    public class List<T> : System.Collections.Generic.List<T>
    {
    }
}
