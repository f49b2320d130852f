/*
 * A NavMesh agent that chases the player's position each frame unless toggleScared has stopped it.
 * Touching the player makes the maze manager reset positions.
 */
using UnityEngine;
using Rewired;
using UnityEngine.AI;

public class S_MazeAI : MonoBehaviour
{
    NavMeshAgent _agent;
    public GameObject player;
    Transform moveToPos;
    bool isScared;
    Transform startTransform;
    void Start()
    {
        _agent = GetComponent<NavMeshAgent>();
        moveToPos = player.transform;

    }

    // Update is called once per frame
    void Update()
    {
        if (!isScared)
        {
            // The destination is set again every frame from the current position, so the agent
            // keeps following the player as it moves.
            _agent.SetDestination(moveToPos.position);
            _agent.isStopped = false;
        }
        else
        {
            _agent.isStopped = true;
        }

    }

    public void toggleScared()
    {
        isScared =!isScared;
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.transform.tag == "Player")
        {
            GameObject.Find("MazeManager").GetComponent<S_PM_Maze>().ResetPositions();
        }
    }
}
