namespace JALRATRA
{
    /// <summary>
    /// Called by a timer when it runs out, with the parameters given to AddTimer.
    /// </summary>
    public delegate void OnTimerHandler(object[] parameters);
}
