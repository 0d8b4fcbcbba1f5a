/// <summary>
/// The type of GameManager.randomItems. Nothing calls a member of it yet.
/// </summary>
public class RandomItems
{
}
