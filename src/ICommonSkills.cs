/// <summary>
/// Marks the units that take skills; nothing calls through it.
/// </summary>
public interface ICommonSkills
{
}
