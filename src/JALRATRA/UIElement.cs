namespace JALRATRA
{
    /// <summary>
    /// A page or popup of the UI manager: Init builds it, Update runs while it is shown.
    /// </summary>
    public interface UIElement
    {
        void Init();
        void Update();
        void Show();
        void Hide();
    }
}
