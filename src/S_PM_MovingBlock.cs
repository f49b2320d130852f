/*
 * Compares blocksActivated against maxPressurePlates every frame and mirrors the result into the
 * level two flag in PlayerPrefs and into the light. Unlike the maze, the flag is set back to false
 * when the count drops.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class S_PM_MovingBlock : MonoBehaviour
{
    public int maxPressurePlates = 5;
    public int blocksActivated = 0;

    public bool isFinished = false;

    public GameObject Light;


    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetString(ppv.Level2Completed) == ppv._true)
        {
            Light.SetActive(true);
        }

    }

    // Update is called once per frame
    void Update()
    {
        // The isFinished checks make finished and unFinished run only on the frame the threshold
        // is crossed. For example, with 5 plates, going from 4 to 5 saves true once, and going
        // back to 4 saves false once.
        if (blocksActivated >= maxPressurePlates && !isFinished)
        {
            isFinished = true;
            finished();
        }

        if (blocksActivated < maxPressurePlates && isFinished)
        {
            isFinished = false;
            unFinished();
        }

    }

    void finished()
    {
        PlayerPrefs.SetString(ppv.Level2Completed, ppv._true);
        Light.SetActive(true);
    }

    void unFinished()
    {
        PlayerPrefs.SetString(ppv.Level2Completed, ppv._false);
        Light.SetActive(false);
    }
}
