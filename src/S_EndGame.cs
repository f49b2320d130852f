/*
 * Logs a message and then quits the application when End is called.
 */
using UnityEngine;

public class S_EndGame : MonoBehaviour
{
    public void End()
    {
        Debug.Log("Quit");
        Application.Quit();
    }
}
