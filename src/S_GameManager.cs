using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
/// <summary>
/// These are PlayerPrefs keys. Progress is stored as the strings "true" and "false", not as ints.
/// </summary>
internal static class ppv
{
    public static string 
        Level1Completed = "Level1Completed",
        Level2Completed = "Level2Completed",
        Level3Completed = "Level3Completed",
        Level4Completed = "Level4Completed",
        _true = "true",
        _false = "false";

}

public class S_GameManager : MonoBehaviour
{
    public GameObject Portal1;
    public GameObject Portal2;
    public GameObject Portal3;
    public GameObject Portal4;
    private float lightOnSpeed = 5;
    public GameObject Canvas;
    public bool whitewash;
    private float startTime;
    private float journeyLength;
    private ColorGrading colorGrading;




    void Start()
    {
        // Update writes to colorGrading, so the scene needs an object named "Post-process Volume"
        // whose profile includes Color Grading.
        GameObject.Find("Post-process Volume").GetComponent<PostProcessVolume>().profile.TryGetSettings(out colorGrading);


        // This counts completed levels 1 to 3. Portal4 only opens when all three are done.
        int completedLevels = 0;

        if (PlayerPrefs.GetString(ppv.Level1Completed) == ppv._true)
        {
            //Portal for Level2
            Portal1.SetActive(true);
            completedLevels++;
        }
        if (PlayerPrefs.GetString(ppv.Level2Completed) == ppv._true)
        {
            //Portal for Level3
            Portal2.SetActive(true);
            completedLevels++;
        }
        if (PlayerPrefs.GetString(ppv.Level3Completed) == ppv._true)
        {

            //Portal for Level4
            Portal3.SetActive(true);
            completedLevels++;

        }
        // Level 4 is counted after this check, so completedLevels only reaches 4 once all four
        // levels are complete.
        if(completedLevels ==3)
        {
            Portal4.SetActive(true);
        }
        //Play Whitewash
        if (PlayerPrefs.GetString(ppv.Level4Completed) == ppv._true)
        {
            completedLevels++;
        }
        if(completedLevels ==4)
        {
            startTime = Time.time;
            // 149 is the span from -49 to 100. At lightOnSpeed 5, contrast rises 5 per second and
            // reaches 100 after 149/5 = 29.8 seconds.
            journeyLength = 149f;

            //Activate whitewash
            Canvas.SetActive(true);
            whitewash = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (whitewash)
        {
            float distCovered = (Time.time - startTime) * lightOnSpeed;
            float fractionOfJourney = distCovered / journeyLength;
            // Lerp clamps, so contrast holds at 100 once the fade finishes.
            colorGrading.contrast.value = Mathf.Lerp(-49f, 100f, fractionOfJourney);
        }
    }
}
