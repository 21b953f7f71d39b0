public class MenuRoot : MonoBehaviourHelper
{
    /// <summary>
    /// Leaves the run for the title at the saved level.
    /// </summary>
    public void GameExit()
    {
        gameManager.CreateGame(gameManager.userSaveData.gameLevel, false);
    }
}
