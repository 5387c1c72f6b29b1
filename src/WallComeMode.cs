/// <summary>
/// Wall arrival modes; ENDLESS is the only member, with value 0.
/// </summary>
public enum WallComeMode
{
    ENDLESS ,
}
