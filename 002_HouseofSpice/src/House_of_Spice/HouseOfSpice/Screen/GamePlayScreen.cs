/*
 * Declares the state enums for the gameplay, level-select, main-menu and player-select screens.
 * GamePlayStage values run from 1 to 12 in order and then jump to 15 through 17. HudGamePlay sets
 * playToOver when lives reach zero.
 */
namespace House_of_Spice.Screen
{
    public enum GamePlayStage : short
    {
        play = 1,
        // For pause game
        playToPause,
        pause,
        returnToGame,
        // For inGamePopupMenu
        showPopUp,
        hidePopUp,
        // For show Control
        showController,
        hideController,
        //For end level
        playToFinish,
        finish,
        saveToContinue,
        saveToRestart,
        trial = 15,
        // Gameover
        playToOver = 16,
        Over = 17,
    }

    public enum LevelSelectStage : short
    {
        norMal = 1,
        showPopUp = 2,
        changeStage = 3,
        hidePopUp = 4,
    }

    public enum MainMenuStage : short
    {
        norMal = 1,
        showPopUp = 2,
        changeStage = 3,
        hidePopUp = 4,
    }

    public enum PlayerSelectStage : short
    {
        norMal = 1,
        changeStage = 3,
    }
}
