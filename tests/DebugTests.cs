using UnityEngine;
using Xunit;

/// <summary>The debug screens' GUI buttons, clicked by their labels.</summary>
public class DebugTests
{
    [Fact]
    public void TheTestScreensButtonChecksTheInternet() => Isolated.Run(() =>
    {
        using var world = new World();

        Assert.Contains("Error: is OK", world.Do("click ok", "wait 0.5"));
        Assert.Empty(Debug.Exceptions);
    });
}
