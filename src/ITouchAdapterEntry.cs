using UnityEngine;

/// <summary>
/// One touch as an adapter reports it: its id, its phase this frame and its screen position.
/// </summary>
public interface ITouchAdapterEntry
{
    int Id { get; }
    TouchAdapterPhase Phase { get; }
    Vector2 Position { get; }
}
