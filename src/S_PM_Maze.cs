/*
 * Marks level one complete in PlayerPrefs and turns the light on when any collider enters this
 * object's trigger. On start, a saved completion turns the light on again. ResetPositions reloads
 * the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class S_PM_Maze : MonoBehaviour
{
    public GameObject player;
    public GameObject enemy;
    public GameObject playerPos;
    public GameObject enemyPos;
    public GameObject Light;

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetString(ppv.Level1Completed) == ppv._true)
        {
            Light.SetActive(true);
        }
    }

    public void ResetPositions()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);

    }

   private void OnTriggerEnter(Collider other)
    {
        PlayerPrefs.SetString(ppv.Level1Completed, ppv._true);
        Light.SetActive(true);

    }


}
