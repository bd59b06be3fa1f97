using System.Collections.Generic;

/// <summary>
/// A source of touches: the fingers on a device, or the mouse standing in for them.
/// </summary>
public interface ITouchAdapter
{
    List<ITouchAdapterEntry> Touches { get; }
}
