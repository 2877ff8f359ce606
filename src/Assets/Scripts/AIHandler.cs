/*
 * Sends a car's NavMeshAgent round a closed loop of waypoints, moving on to the next one each
 * fixed step in which the car is within reachedDistance of the current destination.
 */
using UnityEngine;

// the car's driver: gives its NavMeshAgent the waypoints of its path, one after another
public class AIHandler : MonoBehaviour
{
    public Transform[] waypoints;
    public int currentWaypoint;
    public float reachedDistance = 4.0f;
    public bool forceUpdatePathWithoutIncrement;

    NavMeshAgent navAgent;

    void Start()
    {
        navAgent = GetComponent<NavMeshAgent>();
    }

    void FixedUpdate()
    {
        if (waypoints.Length == 0)
            return;

        // RecoverVehicle's flag reissues the current waypoint for one step without advancing; with
        // two waypoints, index 1 wraps to (1 + 1) % 2 = 0.
        if (!forceUpdatePathWithoutIncrement && (transform.position - navAgent.destination).magnitude < reachedDistance)
            currentWaypoint = (currentWaypoint + 1) % waypoints.Length;

        forceUpdatePathWithoutIncrement = false;
        navAgent.destination = waypoints[currentWaypoint].position;
    }

    public void RecoverVehicle(bool toStart)
    {
        if (toStart)
            currentWaypoint = 0;
        forceUpdatePathWithoutIncrement = true;
    }
}
