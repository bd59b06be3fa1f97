/*
 * Uses the base popup lifecycle unchanged, loading whichever prefab name the constructor receives.
 */
namespace JALRATRA
{
    public class TutorialGenericPopup : AbstractPopupDialog
    {
        private string _popupName;

        public TutorialGenericPopup(string popupName)
        {
            _popupName = popupName;
        }

        public override string PopupName => _popupName;
    }
}
