/*
 * One side collider of a pushable block, whose parent is the block itself. MoveBlock slides the
 * parent one BlockSize along the axis set by SelfDirection. It does so only when the block is at
 * rest and the collider named by OpposideCollider is not touching another side collider or a
 * moving block. Update then lerps the parent over the move and marks the block at rest again when
 * the move ends. Start has to run first, since it caches the parent.
 */
using UnityEngine;

public class S_MoveBlock_Collider : MonoBehaviour
{
    public float BlockSize = 1f;
    public BoxColliderDirection SelfDirection;
    public GameObject OpposideCollider;
    public float distanceHit = 1.5f;
    Vector3 newPos = Vector3.zero;
    Vector3 oldPos = Vector3.zero;
    bool _moveBlock = false;
    float speed = 1f;

    Transform parent;

    bool isOccupied;
    public bool _isOccupied { get { return isOccupied; } }
    float startTime;
    float journeyLength;
    void Start()
    {
        parent = gameObject.transform.parent.transform;
    }
    private void Update()
    {
        if (_moveBlock)
        {
            float distCovered = (Time.time - startTime) * speed;
            float fractionOfJourney = distCovered / journeyLength;
            parent.position = Vector3.Lerp(oldPos, newPos, fractionOfJourney);
            // Lerp clamps the fraction at 1, so the block stops exactly on newPos before the flag
            // is set.
            if (fractionOfJourney >= 1)
            {
                _moveBlock = false;
                GetComponentInParent<S_MoveBlock_Block>().hasFinishedMoving = true;
            }
        }

    }
    /// <summary>
    /// Directions map to world axes: North moves toward -x, South toward +x, East toward +z and
    /// West toward -z.
    /// </summary>
    public void MoveBlock()
    {
        if (parent.GetComponent<S_MoveBlock_Block>().hasFinishedMoving == true && CheckIfCanMove())
        {
            
            AkSoundEngine.PostEvent("Play_RockPushOneShot", gameObject);
            // CheckIfCanMove returned true a moment ago and nothing has changed since, so this
            // stores false and blocks further pushes until Update finishes the move.
            GetComponentInParent<S_MoveBlock_Block>().hasFinishedMoving = !CheckIfCanMove();
            oldPos = parent.position;
            switch (SelfDirection)
            {
                case BoxColliderDirection.North:
                    newPos = new Vector3(parent.position.x - BlockSize, parent.position.y, parent.position.z);
                    break;
                case BoxColliderDirection.East:
                    newPos = new Vector3(parent.position.x, parent.position.y, parent.position.z + BlockSize);
                    break;
                case BoxColliderDirection.South:
                    newPos = new Vector3(parent.position.x + BlockSize, parent.position.y, parent.position.z);
                    break;
                case BoxColliderDirection.West:
                    newPos = new Vector3(parent.position.x, parent.position.y, parent.position.z - BlockSize);
                    break;
            }



            startTime = Time.time;
            // The move takes journeyLength / speed seconds, so with BlockSize 1 and speed 1 it
            // takes one second.
            journeyLength = Vector3.Distance(oldPos, newPos);
            _moveBlock = true;
        }
    }

    bool CheckIfCanMove()
    {
        if (OpposideCollider.GetComponent<S_MoveBlock_Collider>()._isOccupied || parent.GetComponent<S_MoveBlock_Block>().hasFinishedMoving == false)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag == "BoxColliderCardinal" || collision.transform.tag == "MovingBlock")
        {
            isOccupied = true;
        }
            Debug.Log(collision.transform.tag);
            Debug.Log(SelfDirection);

    }

    void OnCollisionExit(Collision collision)
    {
        if (collision.transform.tag == "BoxColliderCardinal" || collision.transform.tag == "MovingBlock")
        {
            isOccupied = false;
        }
    }
}
