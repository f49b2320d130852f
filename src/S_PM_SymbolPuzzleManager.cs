/*
 * Watches correctColors, which S_SymbolColour raises and lowers. When it reaches MaxCorrectColors,
 * this saves level four as completed and turns the light on.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class S_PM_SymbolPuzzleManager : MonoBehaviour
{
    public int MaxCorrectColors = 3;
    public int correctColors = 0;

    public bool isFinished = false;

    public GameObject Light;


    // Start is called before the first frame update
    void Start()
    {
            
    }

    // Update is called once per frame
    void Update()
    {
        if (correctColors >= MaxCorrectColors && !isFinished)
        {
            isFinished = true;
            finished();
        }

        if (correctColors < MaxCorrectColors && isFinished)
        {
            isFinished = false;
            unFinished();
        }

    }

    void finished()
    {
        Light.SetActive(true);
        PlayerPrefs.SetString(ppv.Level4Completed, ppv._true);
    }

    /// <summary>
    /// Dropping back below the target only writes a log line, so the light stays on and the saved
    /// flag stays true.
    /// </summary>
    void unFinished()
    {
        Debug.Log("weeb Wweeeb");
    }
}
