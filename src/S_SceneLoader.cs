/*
 * Loads SceneName when an object tagged Player collides with this one. When isSpecial is set, the
 * load also needs levels one to three saved as completed, counted once in Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class S_SceneLoader : MonoBehaviour
{

    public bool isSpecial = false;
    public string SceneName;

    bool allLevelsCompleted = false;

    // Start is called before the first frame update
    void Start()
    {
        int completedLevels = 0;
        if (PlayerPrefs.GetString(ppv.Level1Completed) == ppv._true)
        {
            completedLevels++;
        }

        if (PlayerPrefs.GetString(ppv.Level2Completed) == ppv._true)
        {
            completedLevels++;
        }

        if (PlayerPrefs.GetString(ppv.Level3Completed) == ppv._true)
        {
            completedLevels++;
        }

        // The level four flag is not counted. For example, levels 1 and 3 done gives 2, which
        // keeps a special loader shut. Because the count runs only in Start, a level finished
        // later in the same scene does not open it until the scene loads again.
        if(completedLevels == 3)
        {
            allLevelsCompleted = true;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if(!isSpecial)
        {
            if(collision.gameObject.tag == "Player")
            {
                SceneManager.LoadScene(SceneName);
            }
        }
        else if(isSpecial && allLevelsCompleted)
        {
            if (collision.gameObject.tag == "Player")
            {
                SceneManager.LoadScene(SceneName);
            }
        }
    }
}
