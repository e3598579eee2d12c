/// <summary>
/// Marks what has health; nothing is called through it.
/// </summary>
public interface IHealth
{
}
