/*
 * Patrols a NavMesh agent through patrolWaypoints in a loop, pausing patrolWaitTime seconds at
 * each before targeting the next and wrapping from the last back to the first.
 */
using UnityEngine;
using UnityEngine.AI;

public class BasicGuyAI : MonoBehaviour
{
    public Transform[] patrolWaypoints;
    public float patrolSpeed = 2f;
    public float patrolWaitTime = 1f;

    private NavMeshAgent nav;
    private float patrolTimer;
    private int waypointIndex;

    private void Awake()
    {
        nav = GetComponent<NavMeshAgent>();
    }

    // Update is called once per frame
    private void Update()
    {
        Patrolling();
    }

    private void Patrolling()
    {
        nav.speed = patrolSpeed;

        // The timer only accumulates while the agent is within stopping distance; moving out of
        // that range resets it to zero, so the whole wait must be spent at the waypoint.
        if (nav.remainingDistance <= nav.stoppingDistance)
        {
            patrolTimer += Time.deltaTime;

            if (patrolTimer >= patrolWaitTime)
            {
                if (waypointIndex == patrolWaypoints.Length - 1)
                {
                    waypointIndex = 0;
                }
                else
                {
                    waypointIndex++;
                }

                patrolTimer = 0;
            }
        }
        else
        {
            patrolTimer = 0;
        }

        // The destination is reassigned every frame, even when the index has not changed.
        nav.destination = patrolWaypoints[waypointIndex].position;
    }
}
