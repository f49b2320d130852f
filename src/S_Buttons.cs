/*
 * UI hooks that load the hub scene, quit the application, or clear all saved PlayerPrefs and
 * return to the menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class S_Buttons : MonoBehaviour
{
    public void loadHub()
    {
        SceneManager.LoadScene("HubWhiteBoxScene");
    }
    public void wakeUp()
    {
        Application.Quit();
    }

    public void loadMenu()
    {
        PlayerPrefs.DeleteAll();
        SceneManager.LoadScene("Menu");
    }
}
