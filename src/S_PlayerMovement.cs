/*
 * Handles two player inputs each frame. Interact casts a ray forward and, by the tag of the object
 * hit, calls into its block, symbol-button or mirror component. Light starts a pulse: ShowLight
 * may scare a nearby enemy, then Update eases ColorGrading saturation from -100 to -60. HideLight
 * then holds for three seconds before Update eases it back to -100. lightBusy is shared across
 * these steps and blocks a new pulse until the fade-out ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class S_PlayerMovement : MonoBehaviour
{
    private Rigidbody rb;
    public float lookRotation = 100.0f;
    public float moveSpeed = 100.0f;
    public float distanceHit = 1.5f;
    public GameObject Camera;
    private Vector3 lastDir;
    public LayerMask ignorePlayer;

    private bool showLight = false;
    private bool hideLight = false;
    private float startTime;
    private float journeyLength;

    public float lightOnSpeed = 5.0f;
    public float lightOffSpeed = 10.0f;

    private ColorGrading colorGrading;
    private bool lightBusy = false;
    private bool enemyScared = false;

    public GameObject enemy;

    public Animator animation;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        // The light pulse writes to this ColorGrading, so the scene needs an object named
        // "Post-process Volume" whose profile contains that setting.
        GameObject.Find("Post-process Volume").GetComponent<PostProcessVolume>().profile.TryGetSettings<ColorGrading>(out colorGrading);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Interact"))
        {
            RaycastHit toSend;
            // The ray starts half the capsule height above the transform position, points along
            // local forward, and reaches at most distanceHit.
            if (Physics.Raycast(transform.position + new Vector3(0, GetComponent<CapsuleCollider>().height / 2, 0), transform.TransformDirection(Vector3.forward), out toSend, distanceHit))
            {
                Debug.Log(toSend.transform.name);
                Debug.DrawRay(transform.position + new Vector3(0, GetComponent<CapsuleCollider>().height / 2, 0), transform.TransformDirection(Vector3.forward) * toSend.distance, Color.yellow);
                // Each tag is checked on its own; a hit object with none of these tags is only
                // logged.
                if (toSend.transform.tag == "BoxColliderCardinal")
                {
                    toSend.transform.GetComponent<S_MoveBlock_Collider>().MoveBlock();
                }
                if (toSend.transform.tag == "SymbolButton")
                {
                    toSend.transform.GetComponent<S_SymbolColour>().cycleColor();
                }
                if(toSend.transform.tag == "Mirror")
                {
                    toSend.transform.GetComponent<S_BlockRotatePlayerMovement>().Rotate();
                }
            }
            else
            {
                Debug.DrawRay(transform.position + new Vector3(0, GetComponent<CapsuleCollider>().height / 2, 0), transform.TransformDirection(Vector3.forward) * distanceHit, Color.white);
            }
        }

        if (Input.GetButtonDown("Light"))
        {
            ShowLight();
        }
        if (showLight)
        {
            // Progress is elapsed time times speed, divided by journeyLength 40. At lightOnSpeed 5
            // the fade-in takes 8 seconds; at lightOffSpeed 10 the fade-out takes 4.
            float distanceCovered = (Time.time - startTime) * lightOnSpeed;
            float fracJourney = distanceCovered / journeyLength;
            colorGrading.saturation.value = Mathf.Lerp(-100, -60, fracJourney);
            if (fracJourney >= 1)
            {
                showLight = false;
                // The finished fade-in hands over to the HideLight hold, and resetting Explode
                // stops a stale trigger from replaying the animation.
                StartCoroutine(HideLight());
                animation.ResetTrigger("Explode");
            }
        }
        if (hideLight)
        {
            float distanceCovered = (Time.time - startTime) * lightOffSpeed;
            float fracJourney = distanceCovered / journeyLength;
            colorGrading.saturation.value = Mathf.Lerp(-60, -100, fracJourney);
            if(fracJourney >= 1)
            {
                hideLight = false;
                // Clearing lightBusy only here means the next Light press can start a pulse only
                // after the whole fade-out is done.
                lightBusy = false;
            }
        }

    }

    private void ShowLight()
    {
        // A press during any phase of a pulse (fade-in, hold or fade-out) is ignored.
        if (!lightBusy)
        {
            showLight = true;
            lightBusy = true;
            startTime = Time.time;
            journeyLength = 40;
            animation.SetTrigger("Explode");
            if (enemy)
            {
                // Only an enemy closer than 15 units is scared, and enemyScared records this so
                // the later toggle happens only for a pulse that scared it.
                if (Vector3.Distance(gameObject.transform.position, enemy.transform.position)<15)
                {
                    enemy.GetComponent<S_MazeAI>().toggleScared();
                    enemyScared = true;
                    Debug.Log("lolll");
                }
                Debug.Log(Vector3.Distance(gameObject.transform.position, enemy.transform.position));
                Debug.Log("pushed");
            }
        }
    }

    /// <summary>
    /// Toggles the enemy's scared state back after the hold, if the pulse scared it.
    /// </summary>
    IEnumerator HideLight()
    {
        yield return new WaitForSeconds(3);
        hideLight = true;
        startTime = Time.time;
        journeyLength = 40;
        if (enemy && enemyScared)
        {
            enemy.GetComponent<S_MazeAI>().toggleScared();
            enemyScared = false;
        }

    }


}
