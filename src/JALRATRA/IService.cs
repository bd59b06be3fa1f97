namespace JALRATRA
{
    /// <summary>
    /// A manager held by the service locator: Init runs once when the services start, Update once
    /// a frame after that.
    /// </summary>
    public interface IService
    {
        void Init();
        void Update();
    }
}
