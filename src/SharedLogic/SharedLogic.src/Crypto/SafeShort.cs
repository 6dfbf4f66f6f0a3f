/*
 * Declares SafeShort as a class with no members.
 */
using MessagePack;
using SharedLogic;

namespace SharedLogic
{
    public class SafeShort
    {
    }
}
