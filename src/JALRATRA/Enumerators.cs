/*
 * Groups the game's shared enums and the back-button constants. ApplicationState and GamePlayState
 * are what IStateManager holds and changes, UIElementEnum names what IUIManager shows and hides,
 * and SoundCode names what ISoundManager plays. BackButtonState's plain int constants compare
 * directly against an int field rather than an enum.
 */
namespace JALRATRA
{
    /// <summary>
    /// The game's shared enumerations.
    /// </summary>
    public class Enumerators
    {
        /// <summary>
        /// InputManager turns input on when the state changes to GAME or TUTORIAL and leaves the
        /// flag as it was for every other state.
        /// </summary>
        public enum ApplicationState
        {
            LOADER,
            MAIN,
            LOADOUT_MENU,
            GAME,
            TUTORIAL,
            MINIGAME
        }

        /// <summary>
        /// Only FIGHT_WITH_BOSS lets taps through InputManager and runs its idle and inactive
        /// timing. On entering that state the timing restarts from zero.
        /// </summary>
        public enum GamePlayState
        {
            PAUSE,
            FIGHT_WITH_MINIONS,
            FIGHT_WITH_BOSS
        }

        /// <summary>
        /// NONE comes first and so has the value 0, which is what a field of this type reads before
        /// it is ever set.
        /// </summary>
        public enum UIElementEnum
        {
            NONE,
            PAGE_LOADING,
            PAGE_MAIN,
            PAGE_LOADOUT_MENU,
            PAGE_GAME,
            PAGE_BOSS_GAME,
            PAGE_TUTORIAL,
            PAGE_MINIGAME,
            POPUP_OPTIONS,
            POPUP_BUY_GEMS,
            POPUP_PLEASE_WAIT,
            POPUP_LOADOUT_CLOTHES,
            POPUP_LOADOUT_POWERUP,
            POPUP_SHOP,
            POPUP_SHOP_ITEMS,
            POPUP_SHOP_BELTS,
            POPUP_SHOP_ASSETS,
            POPUP_GET_GEMS,
            POPUP_BEFORE_WAVE_START,
            POPUP_PAUSE,
            POPUP_WATCH_AD,
            POPUP_GAMEOVER,
            TUTORIAL_POPUP_PAUSE,
            POPUP_TUTORIAL_ATTACK,
            POPUP_TUTORIAL_BLOCK,
            POPUP_TUTORIAL_POWER_UP,
            POPUP_TUTORIAL_FILL_KHANAGE,
            POPUP_TUTORIAL_BOSS,
            POPUP_TUTORIAL_FINISHED,
            POPUP_COUNTDOWN_MESSAGE_BOX,
            POPUP_MINIGAME_OVER
        }

        /// <summary>
        /// The index of each clip in the Sounds folder, in folder order.
        /// </summary>
        public enum SoundCode
        {
            /// <summary>
            /// The members are numbered from 0 (this one) to 32 (SUCSESSFULY_HIT). Inserting or
            /// removing one shifts the number of every member after it.
            /// </summary>
            BELVITO_GETS_KNOCK_OUT_IN_THE_CORNER,
            BELVITO_GETS_PUNCHED_BY_THE_BOSS,
            BELVITO_GETS_PUNCHED_IN_THE_AIR,
            BELVITO_PUNCH_1,
            BELVITO_PUNCH_2,
            BELVITO_PUNCH_3,
            BELVITO_PUNCH_4,
            BELVITO_PUNCH_5,
            BELVITO_PUNCH_6,
            BELVITO_PUNCH_7,
            BELVITO_PUNCH_BOSS_FIGHT_LAST_PUNCH,
            BELVITO_PUNCH_BOSS_FIGHT_START,
            BLOCK_BUT_ONLY_WHEN_HE_GETS_HIT,
            CANELOBOSS,
            CANELO_ENTRANCE,
            CANELO_PUNCHES_BELVITO,
            CLICK,
            DOLLARJR_ENTRANCE,
            DOLLARJR_PUNCHES_BELVITO,
            DOLLARSJRBOSS,
            FAIL_HIT,
            GETS_ATTACKED_BY_A_MINION,
            INGAME_POWERUP_HEALTH_OR_SHIELD,
            KHANAGE_SOUND,
            MAIN_STAGE,
            MANNYBOSS,
            MANNY_ENTRANCE,
            MANNY_PUNCHES_BELVITO,
            MENU,
            MINIGAME,
            START_OF_THE_MAIN_GAME,
            START_OF_THE_MAIN_GAME_CONTINUE,
            SUCSESSFULY_HIT
        }

        /// <summary>
        /// What the back button returns from, kept as an int in StateManager.backButtonState:
        /// 1 the clothes popup, 2 the power-ups popup, 3 the shop.
        /// </summary>
        public class BackButtonState
        {
            /// <summary>
            /// The values run from 0 to 5 with no gaps, so each names a distinct state.
            /// </summary>
            public const int BACK_FROM_MAINMENU = 0;
            public const int MENU = 1;
            public const int LOAD_OUT = 2;
            public const int POPUP = 3;
            public const int EXIT_GAME = 4;
            public const int EXIT_APP = 5;
        }
    }
}
