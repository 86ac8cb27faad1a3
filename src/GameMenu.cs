/*
 * Switches which menu panel is active, keeping the shown one in currentMenu so each switch hides
 * it before showing the next. on_race hides the menus and the preview and hands control to the
 * level's Empresario through on_load.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game menu.
/// 
/// The GameMenu is just a menu. 
/// It will setup the minigame and pass the state into it.
/// 
/// </summary>
public class GameMenu : MonoBehaviour
{

    public GameObject menuTrack;
    public GameObject menuUpgrade;
    public GameObject currentMenu;
    public GameObject level;
    public GameObject preview;

    void Start()
    {

        currentMenu = menuTrack;
        currentMenu.SetActive(false);
        currentMenu = menuTrack;
        currentMenu.SetActive(true);

    }

    public void on_upgrade()
    {
        currentMenu.SetActive(false);
        currentMenu = menuUpgrade;
        currentMenu.SetActive(true);
    }

    /// <summary>
    /// Returning to the menu reshows the preview vehicle and makes its body kinematic, so it does
    /// not fall or drift while displayed.
    /// </summary>
    public void on_menu()
    {
        preview.SetActive(true);

        preview.GetComponentInChildren<Vehicle>().body.isKinematic = true;
        currentMenu.SetActive(false);
        currentMenu = menuTrack;
        currentMenu.SetActive(true);
    }

    public void on_race()
    {
        preview.SetActive(false);
        currentMenu.SetActive(false);
        Empresario e = level.GetComponentInChildren<Empresario>();
        e.on_load();
    }

    public void on_showMenu(GameObject o)
    {
        currentMenu.SetActive(false);
        currentMenu = o;
        currentMenu.SetActive(true);
    }

    void Update()
    {

    }
}
