/*
 * The player's bike: Start publishes it in both static fields and caches its transform and
 * Rigidbody, and each fixed step with boost left adds speed along its forward direction.
 * getMCFromParent returns the controller on a transform or its nearest ancestor, or null.
 */
using UnityEngine;

public class Motorcycle_Controller : MonoBehaviour
{
    public static Motorcycle_Controller self;
    public static Motorcycle_Controller playerCar;

    public Transform _thisTransform;
    public Rigidbody body;

    public float boostTime;
    public float boostAcceleration = 20.0f;

    void Start()
    {
        self = this;
        playerCar = this;
        _thisTransform = transform;
        body = GetComponent<Rigidbody>();
    }

    void FixedUpdate()
    {
        if (boostTime <= 0.0f)
            return;

        // Each step adds 20 × 0.02 = 0.4 m/s, so a 1 s boost adds about 20 m/s over about 50
        // steps.
        boostTime -= Time.fixedDeltaTime;
        body.velocity += _thisTransform.forward * (boostAcceleration * Time.fixedDeltaTime);
    }

    public static Motorcycle_Controller getMCFromParent(Transform inTransform)
    {
        for (Transform t = inTransform; t != null; t = t.parent)
        {
            Motorcycle_Controller mCont = t.GetComponent<Motorcycle_Controller>();
            if (mCont)
                return mCont;
        }
        return null;
    }
}
