/*
 * Drives a character that offers a mission. While no mission runs, it passes itself and myMission
 * to MissionStarter.SetCurrent, turns to face the player and picks an animation by distance band.
 * secondaryCheck keeps it active only while no mission is current, and only when the player is
 * close or in front of the camera within 80 units. Trigger callbacks track whether a motorcycle is
 * inside its capsule. Moderate collisions play a fright reaction and a sound that shares a
 * 5-second cooldown with the greeting.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;

public class CStartPlayer : CObject {
    
    public float turnSpeed = 42f;

    bool inSweetSpot;
    
    public float _maxDistance = 40;
    public float _minDistance = 1.4f;
    public float _maxStep = 0.2f;
    float stateChangeTimer;
    
    Vector3 scanHeight = Vector3.up;
    public Material[] materialList;

    public GameObject spinnyBit;

    public int myGroup;

    public MissionHandler myMission;

    CapsuleCollider capColl;

    string anim = "idle";

    bool firstFrame = true;

    public bool carInside;

    float lastSoundTime;
    float timeSinceSound;
    bool lastInSweetSpot;
    int lastState = -1;
    
    /// <summary>
    /// The capsule collider and spinnyBit follow the enabled state, so a disabled character has
    /// neither.
    /// </summary>
    public override void stateChanged(bool currVal)
    {
        base.stateChanged(currVal);
        
        capColl.enabled = currVal;
        spinnyBit.SetActive(currVal);
    }

    public override void Start()
    {
        base.Start();
        capColl = GetComponent<CapsuleCollider>();
    }
    
    /// <summary>
    /// Always true with no transform yet, and false while a mission runs. Within 10 units (squared
    /// 100) it is true, and beyond 80 it is false. In between it is true only when the camera's
    /// forward and the direction to the character have a dot product of at least 0.8, about 37
    /// degrees off centre.
    /// </summary>
    protected override bool secondaryCheck()
    {
        if (_thisTransform == null)
            return true;
        
        if (MissionManager.currentMission != null)
            return false;
        
        if ((new Vector2(CObject.lastPlayerX - _thisTransform.position.x, CObject.lastPlayerZ - _thisTransform.position.z)).sqrMagnitude < 100.0f)
            return true;
        
        float farThresh = 80.0f * 80.0f;
        if ((new Vector2(CObject.lastPlayerX - _thisTransform.position.x, CObject.lastPlayerZ - _thisTransform.position.z)).sqrMagnitude > farThresh)
            return false;
        
        float dVal = Vector3.Dot(CamEffects.currentCamera.transform.forward, (_thisTransform.position - CamEffects.currentCamera.transform.position).normalized);
        if (dVal < 0.8f)
            return false;

        return true;
    }
    
    public override void Tick()
    {
        base.Tick();
        
        if (firstFrame)
        {
            firstFrame = false;
        }

        if (StateManager.shouldThingsTick == false)
            return;

        // Called on every tick while no mission is current.
        if (MissionManager.currentMission == null)
            MissionStarter.SetCurrent(this, myMission);

        scanHeight = Vector3.up * 0.4f;

        float x = CObject.lastPlayerX - _thisTransform.position.x;
        float z = CObject.lastPlayerZ - _thisTransform.position.z;

        // Atan2(x, z) in degrees is the world yaw to the player. Subtracting the character's own
        // yaw and normalising gives the turn needed, which is then mapped to -4..4. Example: 90
        // degrees off, with turnSpeed 42 and a 0.02 s step, turns 90/180*4*0.02*42 = 1.68 degrees
        // this tick, so the turn slows as the character faces the player.
        float angle = Mathf.Atan2(x, z);
        angle *= Mathf.Rad2Deg;
        
        angle = fixAngle(angle);
        float targetAngle = angle - fixAngle(_thisTransform.localEulerAngles.y);
        targetAngle = fixAngle(targetAngle);

        targetAngle /= 180f;
        targetAngle *= 4f;
        
        transform.localEulerAngles = new Vector3(0f, _thisTransform.localEulerAngles.y + targetAngle * Time.fixedDeltaTime * turnSpeed, 0f);

        float dist = new Vector2(z, x).magnitude;
        // The bands are 3 beyond _maxDistance, 2 inside it, 1 inside the midpoint (20.7 with 1.4
        // and 40) and 0 inside _minDistance. Bands 0 and 1 count as the sweet spot.
        float mid = (_minDistance + _maxDistance) * .5f;

        int state = 3;

        if (dist < _maxDistance)
            state = 2;
        
        if (dist < mid)
            state = 1;

        if (dist < _minDistance)
            state = 0;

        inSweetSpot = state <= 1;

        // The greeting plays only on the tick the player enters the sweet spot, with no mission
        // running and more than 5 s since the last sound.
        if (inSweetSpot && (!lastInSweetSpot))
        {
            timeSinceSound = (Time.time - lastSoundTime);
            if ((MissionManager.currentMission == null) && (timeSinceSound > 5.0f))
            {
                lastSoundTime = Time.time;
                MissionManager.playClip(MissionManager.MissionSounds.hey);
            }
        }
        
        // The timer must pass 0.8 s before the first animation change. It is then set back to 0.8
        // rather than 0, so each later band change passes the gate on the tick it happens.
        stateChangeTimer += Time.fixedDeltaTime;

        if (stateChangeTimer > 0.8f)
            if (state != lastState)
            {
                
                // anim starts as "idle", which matches none of these names, so the first band
                // reached always triggers a crossfade.
                if (state == 3)
                    if (anim != "female_Idle")
                    {
                        anim = "female_Idle";
                        animation.CrossFade(anim);
                    }
            
                if (state == 2)
                    if (anim != "female_dance happy")
                    {
                        anim = "female_dance happy";
                        animation.CrossFade(anim);
                    }

                if (state == 1)
                    if (anim != "female_ahoy!!")
                    {
                        anim = "female_ahoy!!";
                        animation.CrossFade(anim);
                    }

                if (state == 0)
                    if (anim != "female_talk1")
                    {
                        anim = "female_talk1";
                        animation.CrossFade(anim);
                    }
                
                stateChangeTimer = 0.8f;
            }

        lastInSweetSpot = inSweetSpot;
        lastState = state;
    }

    /// <summary>
    /// carInside is set for any collider for which getMCFromParent finds a controller.
    /// </summary>
    public void OnTriggerEnter(Collider coll)
    {
        var mCont = Motorcycle_Controller.getMCFromParent(coll.transform);
        if (mCont)
            carInside = true;
    }

    
    public void OnTriggerExit(Collider coll)
    {
        var mCont = Motorcycle_Controller.getMCFromParent(coll.transform);
        if (mCont)
            carInside = false;
    }
    
    /// <summary>
    /// Only impacts with relative speed above 2 and at most 4.4 react. The fright clip plays at
    /// once with the current animation queued behind it, and both are skipped if anim already names
    /// the fright clip.
    /// </summary>
    public void OnCollisionEnter(Collision coll)
    {
        if (!currentlyEnabled)
            return;
        
        if (coll.relativeVelocity.magnitude > 2.0f && coll.relativeVelocity.magnitude <= 4.4f)
        {
            timeSinceSound = (Time.time - lastSoundTime);
            if ((MissionManager.currentMission == null) && (timeSinceSound > 5.0f))
            {
                lastSoundTime = Time.time;
                MissionManager.playClip(MissionManager.MissionSounds.ouch);
            }

            if (anim != "female_fright")
            {
                animation.CrossFadeQueued("female_fright", 0.5f, QueueMode.PlayNow);
                animation.CrossFadeQueued(anim, 0.5f, QueueMode.CompleteOthers);
            }
            
            return;
        }
    }
    
    /// <summary>
    /// Normalises to (-180, 180]: 450 becomes 90, -270 becomes 90 and 270 becomes -90.
    /// </summary>
    float fixAngle(float inAngle)
    {
        while (inAngle > 360)
            inAngle = inAngle - 360f;
        
        while (inAngle < 0)
            inAngle = inAngle + 360f;
        
        if (inAngle > 180f)
            inAngle = inAngle - 360f;
        
        return inAngle;
    }
}
