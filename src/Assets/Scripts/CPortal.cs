/*
 * Implements a linked pair of portals: a start portal (isStart) that teleports the player's
 * motorcycle to its target, and an exit portal that briefly grows into view and then vanishes. On
 * entry the start portal moves the body to the target's position and heading and sets the exit
 * velocity. It then hands the target the cached angle and velocity and starts a one-second
 * cooldown. The target's Tick re-applies that heading and velocity for several ticks while it
 * scales up towards TARG_SCALE.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;

public class CPortal : CObject {
	public enum CollectableState {
		state_ready,
		state_regenerating,
		state_null,
    }

    public float boostTime = 1.0f;
    public float boostMultiplier = 1.0f;

    public const float TARG_SCALE = 1.5f;

    public bool isStart;
    public CPortal target;

    float resetTime;
    CollectableState state;
    float outScale;

    public float forcedExitSpeed;
    public float minimum_forcedExitSpeed;
    public AudioSource mySource;

    public const int rotation_enforce_frames = 10;
    public int reapply_frames = -1;
    private bool reapply_heading_on_next_frame;
    
    private Vector3 cachedVelocity = Vector3.zero;
    private Vector3 cachedAngle = Vector3.zero;
    /// <summary>
    /// Exit portals start hidden at zero scale; only start portals are visible by default.
    /// </summary>
    public override void Start () {
        base.Start();

        if (!isStart)
            hidePortal();
    }
    
    void OnTriggerEnter(Collider obj) {
        // Fires only for the player's own controller and only while the portal is ready. Switching
        // to regenerating blocks re-entry until Tick finds resetTime, one second later, has
        // passed.
        if (isStart && state == CollectableState.state_ready && Motorcycle_Controller.getMCFromParent(obj.transform) == Motorcycle_Controller.self) {
            state = CollectableState.state_regenerating;

            resetTime = Time.time + 1f;
            
            Motorcycle_Controller.self.body.transform.position = target.transform.position;
            cachedAngle = target.transform.eulerAngles;
            Motorcycle_Controller.self.body.transform.eulerAngles = cachedAngle;

            float magnitude = Motorcycle_Controller.self.body.velocity.magnitude;
            
            // A nonzero forcedExitSpeed wins. Otherwise a nonzero minimum applies when the current
            // speed is lower: speed 5 with a minimum of 12 leaves at 12. Otherwise the current
            // speed is kept, and the direction is always the target's forward.
            if (target.forcedExitSpeed != 0.0f)
                cachedVelocity = target.transform.forward * target.forcedExitSpeed;
            else if ((target.minimum_forcedExitSpeed != 0.0f) && (magnitude < target.minimum_forcedExitSpeed))
                cachedVelocity = target.transform.forward * target.minimum_forcedExitSpeed;
            else
                cachedVelocity = target.transform.forward * magnitude;
            
            Motorcycle_Controller.self.body.velocity = cachedVelocity;
            Motorcycle_Controller.self.body.angularVelocity = Vector3.zero;

            target.animate();
            
            // Both target values must be nonzero, but only boostTime is passed to the player car
            // here.
            if (target.boostTime != 0.0f && target.boostMultiplier != 0.0f)
            {
                Motorcycle_Controller.playerCar.boostTime = target.boostTime;
            }

            // From the next tick the target re-applies the heading and velocity while
            // reapply_frames counts from 10 down to 0, which is 11 ticks.
            target.reapply_heading_on_next_frame = true;
            target.reapply_frames = rotation_enforce_frames;
            target.cachedAngle = cachedAngle;
            target.cachedVelocity = cachedVelocity;
            
            if (mySource != null)
                mySource.Play();
        }
    }

	public void animate() {
		hidePortal();
		state = CollectableState.state_regenerating;
	}

	void hidePortal() {
		outScale = 0f;
		transform.localScale = Vector3.zero;
	}

	public override void Tick() {
        base.Tick();
        if (isStart)
        {
            if (state == CollectableState.state_regenerating)
                if (Time.time > resetTime)
                {
                    state = CollectableState.state_ready;
                    showMesh(true);
                }
            return;
        }

        // Only exit portals reach this point, because the start portal returned above after its
        // cooldown check.
        if (state == CollectableState.state_regenerating)
        {
            if (reapply_heading_on_next_frame || reapply_frames > -1)
            {
                reapply_heading_on_next_frame = false;
                Motorcycle_Controller.self.body.transform.eulerAngles = cachedAngle;
                Motorcycle_Controller.self.body.velocity = cachedVelocity;
                Motorcycle_Controller.self.body.angularVelocity = Vector3.zero;

                if (reapply_frames > -1)
                    reapply_frames--;
            }
            
            // Each tick closes a tenth of the gap to 1.5 (0, 0.15, 0.285, ...). The gap falls
            // below 0.015 after 44 ticks, when the portal is hidden again and set back to ready.
            outScale += (TARG_SCALE - outScale) / 10f;
            
            if (outScale > TARG_SCALE - 0.015f) {
                outScale = TARG_SCALE;

                hidePortal();
                state = CollectableState.state_ready;
            }
            transform.localScale = Vector3.one * outScale;
        }
	}

    /// <summary>
    /// Reset returns both kinds to ready, but only exit portals are hidden again.
    /// </summary>
    public override void ResetObject() {
        base.ResetObject();
        state = CollectableState.state_ready;
        if (!isStart)
            hidePortal();
    }
}
