/// <summary>
/// The player's social account: whether signed in, and its id.
/// </summary>
public interface ISocial
{
    bool IsAuthenticated();

    string GetId();
}
