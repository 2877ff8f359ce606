/*
 * Counts road objects (those with a RoadCreator) the car touches: enter adds one, exit removes
 * one, and isOnRoad holds while any remain.
 */
using UnityEngine;

public class CarControl : MonoBehaviour
{
    public Transform WheelFL;
    public Transform WheelFR;
    public Transform WheelRL;
    public Transform WheelRR;

    int roadContacts;

    public bool isOnRoad()
    {
        return roadContacts > 0;
    }

    void OnCollisionEnter(Collision coll)
    {
        if (coll.gameObject.GetComponent<RoadCreator>())
            roadContacts++;
    }

    void OnCollisionExit(Collision coll)
    {
        if (coll.gameObject.GetComponent<RoadCreator>())
            roadContacts--;
    }
}
