/*
 * Passes a laser beam from node to node. A lit node raycasts forward, draws its line to the hit
 * point and lights the S_Laser on the first child of any Mirror it hits, which then casts its own
 * beam. P_Target remembers the mirror this node lit, so that mirror can be switched off when the
 * beam leaves it or this node goes dark. A node marked finalNode casts no beam and only reports to
 * the mirror puzzle manager whether it is lit.
 */
using Rewired;
using UnityEngine;
using UnityEngine.AI;

public class S_Laser : MonoBehaviour
{
    GameObject P_Target;
    Transform goTransform;
    Vector3 dir;
    LineRenderer lr;
    float maxlength = 25f;
    public bool beingHit;
    public bool finalNode;
    bool left;

    void Start()
    {
        lr = GetComponent<LineRenderer>();
        goTransform = GetComponent<Transform>();
    }

    void Update()
    {

        if (!finalNode)
        {
            lr.positionCount = 2;


            if (beingHit)
            {


                // If nothing is hit within maxlength, neither the line nor P_Target changes this
                // frame.
                if (Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, maxlength))
                {
                    lr.enabled = true;

                    lr.SetPosition(0, goTransform.position);
                    lr.SetPosition(1, hit.point);

                    // A mirror hit lights that mirror's node. Hitting anything else, or another
                    // mirror, darkens the mirror lit before.
                    if (hit.collider.tag == "Mirror")
                    {
                        if (P_Target != null && P_Target != hit.transform.gameObject)
                        {
                            P_Target.transform.GetChild(0).GetComponent<S_Laser>().notHitByRay();
                        }
                        hit.transform.GetChild(0).GetComponent<S_Laser>().hitByRay();
                        P_Target = hit.transform.gameObject;
                    }
                    else
                    {
                        if (P_Target != null)
                        {
                            P_Target.transform.GetChild(0).GetComponent<S_Laser>().notHitByRay();
                            P_Target = null;
                        }
                    }
                }


            }
            else
            {
                // Going dark also darkens the mirror this node lit, so the chain after it shuts
                // off in turn.
                lr.enabled = false;
                if (P_Target != null)
                {
                    P_Target.transform.GetChild(0).GetComponent<S_Laser>().notHitByRay();
                    P_Target = null;
                }
            }
        }
        else
        {
            //FINAL NODE
            if (beingHit)
            {
                // hasCompleted is rewritten every frame, so the puzzle counts as complete only
                // while the beam stays on this node.
                GameObject.Find("MirrorPuzzleManager").GetComponent<S_PM_Mirror>().hasCompleted = true;
            }
            else
            {
                GameObject.Find("MirrorPuzzleManager").GetComponent<S_PM_Mirror>().hasCompleted = false;
            }
        }
        Debug.DrawRay(transform.position, transform.TransformDirection(Vector3.forward) * maxlength, Color.red);
    }
    public void hitByRay()
    {
        beingHit = true;
    }

    public void notHitByRay()
    {
        beingHit = false;
    }
}
