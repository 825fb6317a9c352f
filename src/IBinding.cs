using System;

/// <summary>
/// Link between two parameters: primary copies the first into the second, secondary the reverse.
/// </summary>
public interface IBinding : IDisposable
{
    void ApplyPrimary();
    void ApplySecondary();
}
