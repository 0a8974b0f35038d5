/// <summary>
/// An interface with no members that types can implement.
/// </summary>
public interface IManager
{
}
