/// <summary>
/// Empty class with no fields, members or state of any kind.
/// </summary>
public class GlobalStrings
{

}
