/// <summary>
/// The phase of an adapter's touch in the current frame.
/// </summary>
public enum TouchAdapterPhase
{
    BEGUN,
    MOVING,
    STATIONARY,
    ENDED
}
