
/*
 * A service holding the application state and the gameplay state. Each can be set directly or
 * through its Change method, and SceneChange is a separate call.
 */
namespace JALRATRA
{
    public interface IStateManager : IService
    {
        Enumerators.ApplicationState State { get; set; }
        Enumerators.GamePlayState GamePlayState { get; set; }
        void ChangeApplicationState(Enumerators.ApplicationState state);
        void ChangeGamePlayState(Enumerators.GamePlayState gamePlayState);
        void SceneChange();
    }
}
