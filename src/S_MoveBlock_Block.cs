/*
 * Holds the flag that push colliders clear during a move.
 */
using UnityEngine;
public class S_MoveBlock_Block : MonoBehaviour
{
    public bool hasFinishedMoving = true;

}
