/*
 * Turns this object 90 degrees about y on each Rotate call, over three seconds, and posts a sound
 * event. A coroutine eases the local angles and keeps rotating set while it runs, so calls made
 * during a turn are dropped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class S_BlockRotatePlayerMovement : MonoBehaviour
{
    public GameObject objectToRotate;
    public float speed = 0.36f;


    Vector3 pointA;
    Vector3 pointB;

    bool isclockwise = false;
    bool iscounterclockwise = false;
    public bool rotating;

    bool isTurned;
    void Start()
    {
        objectToRotate = gameObject;

        // rotateObject adds these offsets to the current angles, so the object turns +90 on y and
        // then -90 back.
        pointA = new Vector3(0, 90, 0);
        pointB = new Vector3(0, -90, 0);
    }

    public void Rotate()
    {
        objectToRotate = gameObject;
        if (!rotating)
        {
            // isTurned flips after each finished turn, so successive presses swing the object back
            // and forth.
            if (!isTurned)
            {
                AkSoundEngine.PostEvent("Play_MirrorTurn", gameObject);
                StartCoroutine(rotateObject(objectToRotate, pointA, 3));
                Debug.Log(pointA);
            }
            else
            {
                StartCoroutine(rotateObject(objectToRotate, pointB, 3));
                AkSoundEngine.PostEvent("Play_MirrorTurn", gameObject);
            }
        }
    }

    /// <summary>
    /// Lerps each Euler component from the start angles to the start plus the offset, with t =
    /// counter / duration. With duration 3, a y turn from 0 to 90 reaches 45 after 1.5 seconds.
    /// Lerp clamps t at 1, so the last frame lands exactly on the target even when counter
    /// overshoots.
    /// </summary>
    IEnumerator rotateObject(GameObject gameObjectToMove, Vector3 eulerAngles, float duration)
    {
        if (rotating)
        {
            yield break;
        }

        rotating = true;

        Vector3 newRot = gameObjectToMove.transform.localEulerAngles + eulerAngles;
        Vector3 currentRot = gameObjectToMove.transform.localEulerAngles;
        float counter = 0;
        while (counter < duration)
        {
            counter += Time.deltaTime;
            gameObjectToMove.transform.localEulerAngles = Vector3.Lerp(currentRot, newRot, counter / duration);
            yield return null;
        }

        rotating = false;
        Debug.Log(isTurned);
        isTurned = !isTurned;
    }

}
