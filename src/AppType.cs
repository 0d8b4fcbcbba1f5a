/// <summary>
/// These values pair a store with a free or full build type.
/// </summary>
public enum AppType
{
    GooglePlay_iOsFree,
    Amazon_iOsFull
}
