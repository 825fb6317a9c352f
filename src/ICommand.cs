/// <summary>
/// Action that can be run later, e.g. after an animation ends.
/// </summary>
public interface ICommand
{
    void Execute();
}
