/*
 * Empty component: its Start and Update methods have no body.
 */
using Rewired;
using UnityEngine;
using UnityEngine.AI;

public class S_BlockLaser : MonoBehaviour
{
    void Start()
    {
    }
    void Update()
    {
    }
}
