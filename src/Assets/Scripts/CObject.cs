/*
 * Base for objects tracked by the grid manager: Start records the starting pose and then registers
 * with CObjectManager, showMesh switches the child renderers only when the wanted state, gated by
 * secondaryCheck, differs from the current one, and Tick calls PositionChanged once for each move.
 * resetZombieList gathers the non-null objects from the manager's zombie lists and calls
 * ResetObject on each.
 */
using System.Collections.Generic;
using UnityEngine;

public class CObject : MonoBehaviour
{
    public static float lastPlayerX;
    public static float lastPlayerZ;

    public bool isZombie;
    public bool m_alwaysEnabled;
    public bool currentlyEnabled;

    public int myGridValue = -1;
    public int originalGridValue = -1;

    public float lowBoundX;
    public float lowBoundY;
    public float highBoundX;
    public float highBoundY;

    protected Transform _thisTransform;
    protected Rigidbody _body;
    protected Vector3 _startPos;
    protected Vector3 _startRotation;

    Vector3 lastTickPos;

    public static bool goodToGo
    {
        get { return Motorcycle_Controller.playerCar != null; }
    }

    /// <summary>
    /// Tick reads the cached transform and lastTickPos, so Start must run first; registering last
    /// lets the manager see the fields already set.
    /// </summary>
    public virtual void Start()
    {
        _thisTransform = transform;
        _body = GetComponent<Rigidbody>();
        _startPos = _thisTransform.position;
        _startRotation = _thisTransform.localEulerAngles;
        lastTickPos = _startPos;

        CObjectManager.registerObject(this);
    }

    public bool showMesh(bool inVal)
    {
        // A request to show yields false when secondaryCheck refuses, and the returned value is
        // the state after the call.
        bool state = inVal && secondaryCheck();
        if (state != currentlyEnabled)
        {
            currentlyEnabled = state;
            stateChanged(state);
        }
        return currentlyEnabled;
    }

    protected virtual bool secondaryCheck()
    {
        return true;
    }

    public virtual void stateChanged(bool currVal)
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
            r.enabled = currVal;
    }

    public virtual void Tick()
    {
        // Compares with the position at the last reported move, so any movement at all, however
        // small, fires PositionChanged once.
        if ((_thisTransform.position - lastTickPos).sqrMagnitude > 0.0f)
        {
            lastTickPos = _thisTransform.position;
            PositionChanged();
        }
    }

    public virtual void PositionChanged()
    {
    }

    public virtual void ResetObject()
    {
    }

    public static void resetZombieList()
    {
        List<CObject> zombiesFound = new List<CObject>();
        for (int j = 0; j < CObjectManager.zombieObjects.Count; j++)
            for (int i = 0; i < CObjectManager.zombieObjects[j].Count; i++)
                if (CObjectManager.zombieObjects[j][i] != null)
                    zombiesFound.Add(CObjectManager.zombieObjects[j][i]);

        foreach (CObject obj in zombiesFound)
            obj.ResetObject();
    }
}
