
/*
 * A service that shows and hides pages and popups by UIElementEnum. The show calls return the
 * element they show.
 */
namespace JALRATRA
{
    public interface IUIManager : IService
    {
        UIElement ShowPage(Enumerators.UIElementEnum UIElement);
        UIElement ShowPopup(Enumerators.UIElementEnum UIElement);
        void HidePage(Enumerators.UIElementEnum UIElement);
        void HidePopup(Enumerators.UIElementEnum UIElement);
    }
}
