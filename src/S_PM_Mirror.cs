using UnityEngine;
using UnityEngine.SceneManagement;

public class S_PM_Mirror : MonoBehaviour
{
    public bool hasCompleted = false;
    public GameObject Light;

    // Start is called before the first frame update
    void Start()
    {
        if (PlayerPrefs.GetString(ppv.Level3Completed) == ppv._true)
        {
            Light.SetActive(true);
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Each frame the light follows hasCompleted, which overrides the saved state shown in
        // Start. While true, level 3 is saved every frame.
        if (hasCompleted)
        {
            Finished();
            return;
        }
        UnFinished();
    }

    void Finished()
    {
        PlayerPrefs.SetString(ppv.Level3Completed, ppv._true);
        Light.SetActive(true);
    }

    void UnFinished()
    {
        Light.SetActive(false);
    }


}
