/*
 * A pressure plate that counts a moving block resting on it. While a block that has finished
 * moving is inside its trigger, the plate turns on once. It swaps forMat's first material to
 * mats[1] and adds one to blocksActivated on the PuzzleManager's S_PM_MovingBlock, and it reverses
 * both when the block leaves.
 */
using UnityEngine;

public class S_MoveBlock_Detector : MonoBehaviour
{
    public bool blockIsOnMe;
    public bool _blockIsOnMe { get { return blockIsOnMe;} }
    public GameObject forMat;
    public Material[] mats;

    // Start is called before the first frame update
    void Start()
    {
        Material[] forMatType;
        // Renderer.materials returns a copy of the array, so the edited array is assigned back to
        // take effect. mats needs at least two entries.
        forMatType = forMat.GetComponent<Renderer>().materials;
        forMatType[0] = mats[0];
        forMat.GetComponent<Renderer>().materials = forMatType;
    }

    private void OnTriggerStay(Collider other)
    {
        // blockIsOnMe makes OnTriggerStay count a block once, not on every physics step it stays
        // inside.
        if(blockIsOnMe == false)
        {
            if(other.transform.tag == "MovingBlock")
            {
                // A block still sliding across the plate is not counted until it comes to rest.
                if(other.transform.GetComponent<S_MoveBlock_Block>().hasFinishedMoving == true)
                {
                    blockIsOnMe = true;
                    Material[] forMatType;
                    forMatType = forMat.GetComponent<Renderer>().materials;
                    forMatType[0] = mats[1];
                    forMat.GetComponent<Renderer>().materials = forMatType;
                    Debug.Log(this.transform.GetChild(0).GetChild(0).name);
                    GameObject.Find("PuzzleManager").GetComponent<S_PM_MovingBlock>().blocksActivated = GameObject.Find("PuzzleManager").GetComponent<S_PM_MovingBlock>().blocksActivated + 1;
                    _lightOn(true);
                }
            }
        }
    }

     private void OnTriggerExit(Collider other)
    {
        if(other.transform.tag == "MovingBlock" && blockIsOnMe)
        {
            // When a counted block leaves, the plate turns off and takes one from the count.
            blockIsOnMe = false;
            Material[] forMatType;
            forMatType = forMat.GetComponent<Renderer>().materials;
            forMatType[0] = mats[0];
            forMat.GetComponent<Renderer>().materials = forMatType;
            Debug.Log(this.transform.GetChild(0).GetChild(0).name);
            GameObject.Find("PuzzleManager").GetComponent<S_PM_MovingBlock>().blocksActivated = GameObject.Find("PuzzleManager").GetComponent<S_PM_MovingBlock>().blocksActivated -1;
            _lightOn(false);
        }
    }

    void _lightOn(bool on = true)
    {
    }
}
