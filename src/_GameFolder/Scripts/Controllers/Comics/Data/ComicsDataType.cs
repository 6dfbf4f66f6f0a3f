/*
 * Kinds of comics data; NewGame is the single kind.
 */
namespace Comics.Data
{
    public enum ComicsDataType
    {
        NewGame
    }
}
