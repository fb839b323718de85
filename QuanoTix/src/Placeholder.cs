/// <summary>
/// Declares an empty public class with no fields, members or behavior.
/// </summary>
public class Placeholder
{
}
