/// <summary>
/// Base for resource records: a res number plus a type name that each subclass sets.
/// </summary>
public class ResItem
{
    public int      nResNo      = 0;
    public string   strResType  = string.Empty;
    public object[] objArg;
    public object[] objArgs;
}
