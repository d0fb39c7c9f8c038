using UnityEngine;

/// <summary>
/// The menu canvas: which screen is shown (home, options, shop, game, pause, end) and the
/// transitions the screens start (navigation locked) and finish.
/// </summary>
public class MenuController : MonoBehaviour
{
    private enum MenuScreen
    {
        Home,
        Options,
        Shop,
        Game,
        Pause,
        End
    }

    public GameController gameController;
    public GameObject panelHome;
    public GameObject panelOptions;
    public GameObject panelShop;
    public GameObject panelPause;
    public GameObject panelEnd;

    private MenuScreen _screen = MenuScreen.Home;
    private bool _isLocked;

    /// <summary>
    /// True on the menu screens (home, options, shop), false in a game and its pause and end screens.
    /// </summary>
    public bool IsHome
    {
        get { return _screen <= MenuScreen.Shop; }
    }

    void Start()
    {
        ShowScreen(_screen);
    }

    void ShowScreen(MenuScreen screen)
    {
        _screen = screen;
        _isLocked = false;
        panelHome.SetActive(screen == MenuScreen.Home);
        panelOptions.SetActive(screen == MenuScreen.Options);
        panelShop.SetActive(screen == MenuScreen.Shop);
        panelPause.SetActive(screen == MenuScreen.Pause);
        panelEnd.SetActive(screen == MenuScreen.End);
    }

    public bool IsNavigationEnable()
    {
        return IsHome && !_isLocked;
    }

    /// <summary>
    /// The shop's arrows moved to page id: the shop is the current menu (the shop keeps its page).
    /// </summary>
    public void UpdateCurrentMenu(int id)
    {
        _screen = MenuScreen.Shop;
    }

    #region Home buttons

    public void OptionsClicked()
    {
        ShowScreen(MenuScreen.Options);
    }

    public void BackClicked()
    {
        ShowScreen(MenuScreen.Home);
    }

    public void ShopClicked(int shopId)
    {
        panelShop.GetComponent<ShopController>().SetOpenShopId(shopId, _screen == MenuScreen.Shop);
        ShowScreen(MenuScreen.Shop);
    }

    public void CoinsClicked()
    {
        ShopClicked(2);
    }

    public void GiftsClicked()
    {
        ShopClicked(3);
    }

    #endregion

    #region Game

    public void DisplayGame()
    {
        ShowScreen(MenuScreen.Game);
        gameController.Show();
    }

    public void PauseClicked()
    {
        if (_screen == MenuScreen.Game)
        {
            gameController.SetPause();
            if (gameController.isGamePaused)
                ShowScreen(MenuScreen.Pause);
        }
    }

    public void DisplayEnd()
    {
        ShowScreen(MenuScreen.End);
    }

    #endregion

    #region Pause exits

    public void QuitPauseToGame()
    {
        ShowScreen(MenuScreen.Game);
        gameController.QuitPause();
    }

    public void QuitPauseToRestartGame()
    {
        ShowScreen(MenuScreen.Game);
        gameController.Restart();
    }

    public void QuitPauseToHomeStart()
    {
        _isLocked = true;
    }

    public void QuitPauseToHomeFinish()
    {
        gameController.QuitPause();
        gameController.Hide();
        gameController.uiGame.SetActive(false);
        ShowScreen(MenuScreen.Home);
    }

    #endregion

    #region End exits

    public void QuitEndToReplayGameStart()
    {
        _isLocked = true;
    }

    public void QuitEndToReplayGameFinish()
    {
        ShowScreen(MenuScreen.Game);
        gameController.Replay();
    }

    public void QuitEndToHomeStart()
    {
        _isLocked = true;
    }

    public void QuitEndToHomeFinish()
    {
        gameController.Hide();
        ShowScreen(MenuScreen.Home);
    }

    /// <summary>
    /// Without the close animation the finish comes first, so the page then moves at once.
    /// </summary>
    public void QuitEndToShopStart(int page)
    {
        _isLocked = _screen != MenuScreen.Shop;
        panelShop.GetComponent<ShopController>().SetOpenShopId(page, !_isLocked);
    }

    public void QuitEndToShopFinish()
    {
        gameController.Hide();
        ShowScreen(MenuScreen.Shop);
    }

    #endregion
}
