/// <summary>
/// Compiled expression from the XML; Execute runs it.
/// </summary>
public interface IExpression
{
    void Execute();
}
