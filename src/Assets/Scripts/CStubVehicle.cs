/*
 * Manages a traffic car held in CObjectManager's grid. Start picks a body mesh and leaves the
 * object inactive until stateChanged switches it on. secondaryCheck uses distance and camera
 * direction to decide whether the car should be on, and records in subStateVisible whether it uses
 * high- or low-quality scripts and objects. Tick applies that choice when it or the on state
 * changes, and checkGrid re-files the car whenever its position falls in a different cell.
 * ResetObject puts the car back at its start pose and cell.
 */
using UnityEngine;

using Random = UnityEngine.Random;

public class CVehicle : CObject {
    public float _maxDistance = 1600.0f;
    public float _minDistance = 1.96f;
    public float _maxStep = 0.2f;

    public int forceMeshID = -1; // set to a value > -1 to force a specific mesh
    
    public Behaviour[] allQualityScripts;
    public Behaviour[] lowQualityScripts;
    public Behaviour[] highQualityScripts;
    
    public GameObject[] lowQualityObjects;
    public GameObject[] highQualityObjects;

    public MeshFilter[] hiMeshFilters;
	public MeshFilter[] loMeshFilters;
	public Mesh[] hiSharedMeshes;
	public Mesh[] loSharedMeshes;
    
    public MeshCollider meshCollider;

    NavMeshAgent navAgent;
    AIHandler myHandler;
    CarScaler myScaler;
    
    int meshID;
    
    CarControl myCC;
    
    public bool subStateVisible;
    public bool lastStubStateVisible;

    bool gotState;
    bool returnVal;

    /// <summary>
    /// Squared distances (120, 50 and 10 units), compared against sqrMagnitude.
    /// </summary>
    float thresh_far = 120f * 120f;
    float thresh_mid = 50f * 50f;
    float thresh_close = 10.0f * 10.0f;
    /// <summary>
    /// Once set, a disabled car that is off the road is kept off.
    /// </summary>
    bool beenOnRoad;

    /// <summary>
    /// Velocities are cleared before RecoverVehicle and again after the pose is restored; the
    /// second pass is not limited to non-kinematic bodies. The final checkGrid moves the car's
    /// entry back to the cell of its start position.
    /// </summary>
    public override void ResetObject() {
        base.ResetObject();
        beenOnRoad = false;

        if (_body && !_body.isKinematic) {
            _body.angularVelocity = Vector3.zero;
            _body.velocity = Vector3.zero;
        }
        myHandler.RecoverVehicle(true);
        
        _thisTransform.position = _startPos;
        _thisTransform.localEulerAngles = _startRotation;
        
        if (_body != null)
        {
            _body.velocity = Vector3.zero;
            _body.angularVelocity = Vector3.zero;
        }

        checkGrid();
    }

    public override void Start() {
		base.Start();

		navAgent = GetComponent<NavMeshAgent>();
		myHandler = GetComponent<AIHandler>();
		myScaler = GetComponent<CarScaler>();
		myCC = GetComponent<CarControl>();

		// The car stays inactive until stateChanged(true) activates it.
		gameObject.SetActive(false);

		// The integer Random.Range excludes its upper bound. Without a forced ID the last mesh is
		// shifted down, so with 4 meshes a roll of 3 becomes 2, and mesh 3 is used only when
		// forced.
		meshID = Random.Range(0, hiSharedMeshes.Length);
        
        if (forceMeshID >= 0)
            meshID = forceMeshID;
        else
            if ((hiSharedMeshes.Length > 1) && (meshID == hiSharedMeshes.Length - 1))
			    meshID--;
			
		for (int i = 0; i < loMeshFilters.Length; i++)
			loMeshFilters[i].sharedMesh = loSharedMeshes[meshID];
		for (int i = 0; i < hiMeshFilters.Length; i++)
			hiMeshFilters[i].sharedMesh = hiSharedMeshes[meshID];

        // A forced mesh also moves each wheel 0.48 units outward on its own side.
        if (forceMeshID > -1)
        {
            myCC.WheelFL.gameObject.transform.localPosition += new Vector3(-0.48f, 0f, 0f);
            myCC.WheelFR.gameObject.transform.localPosition += new Vector3(0.48f, 0f, 0f);
            myCC.WheelRL.gameObject.transform.localPosition += new Vector3(-0.48f, 0f, 0f);
            myCC.WheelRR.gameObject.transform.localPosition += new Vector3(0.48f, 0f, 0f);
        }

		meshCollider.sharedMesh = hiSharedMeshes[meshID];
	}

	/// <summary>
	/// Cases are tried in order and the first match wins. Within 10 units the car keeps its current
	/// on/off state in high quality. Beyond 120 units, or more than about 76 degrees off the
	/// camera's forward (dot below 0.24), it is off unless debugEverything is set. Within 50 units
	/// an enabled car stays on in high quality and a disabled one stays off. Otherwise, 50 to 120
	/// units away and in view, it is on in low quality.
	/// </summary>
	protected override bool secondaryCheck() {
		gotState = false;
		subStateVisible = false;
		returnVal = false;

		if (_thisTransform == null)
			return true;

		float sqrDistance = (new Vector2(CObject.lastPlayerX - _thisTransform.position.x, CObject.lastPlayerZ - _thisTransform.position.z)).sqrMagnitude;

		if (!gotState && sqrDistance < thresh_close) {
			if (currentlyEnabled) {
				subStateVisible = true;
				returnVal = true;
				gotState = true;
			} else {
				subStateVisible = true;
				returnVal = false;
				gotState = true;
                }
        }
        
		if (!gotState && sqrDistance > thresh_far && !CObjectManager.debugEverything)
        {
			subStateVisible = false;
			returnVal = false;
			gotState = true;
        }

		if (!gotState && !CObjectManager.debugEverything) {
			float dVal = Vector3.Dot(CamEffects.currentCamera.transform.forward, (_thisTransform.position - CamEffects.currentCamera.transform.position).normalized);
			if (dVal < 0.24f) {
				returnVal = false;
				gotState = true;
				subStateVisible = false;
			}
		}

		if (!gotState && sqrDistance < thresh_mid)
        {
			if (currentlyEnabled) {
				subStateVisible = true;
				returnVal = true;
				gotState = true;
			} else {
				subStateVisible = false;
				returnVal = false;
				gotState = true;
				}
        }

		if (!gotState) {
			subStateVisible = false;
			gotState = true;
			returnVal = true;
		}

		// These checks run only when the car would be on. A car about to be switched on whose up
		// vector has y below -0.1 is flipped. A car that has been on a road before stays off while
		// it is off the road.
		if (returnVal) {
            
			if (!currentlyEnabled)
            {
				if (transform.up.y < -0.1f) {
					transform.up *= -1f;
					_body.angularVelocity = Vector3.zero;
                }
            }

			if (beenOnRoad) {
				if (!currentlyEnabled) {
					if (myCC != null && !myCC.isOnRoad()) {
						subStateVisible = false;
						gotState = true;
						returnVal = false;
					}
				}
			}
			else {
				if (myCC != null) {
					if (myCC.isOnRoad())
						beenOnRoad = true;
				}
            }
        }
        return returnVal;
    }

    /// <summary>
    /// Switching off deactivates the object and every quality script and object. Switching on sets
    /// flags so the next Tick applies the quality set and may rescale the low-quality objects. It
    /// also sets forceUpdatePathWithoutIncrement on the AIHandler.
    /// </summary>
    public override void stateChanged(bool currVal)
    {
        gameObject.SetActive(currVal);
        
        if (!currVal) {
            foreach(Behaviour b in allQualityScripts)
                b.enabled = false;
			
            foreach(Behaviour b in highQualityScripts)
                b.enabled = false;
			
            foreach(Behaviour b in lowQualityScripts)
                b.enabled = false;
            
            foreach(GameObject b in highQualityObjects)
                b.SetActive(false);
           
            foreach(GameObject b in lowQualityObjects)
                b.SetActive(false);
        }
        else
            updateFromSwitch = true;
            
        if (currVal)
        {
            myHandler.forceUpdatePathWithoutIncrement = true;
            doHandleStateChange = true;
        }
    }
    
    /// <summary>
    /// Only a car away from its original cell re-checks here; Tick also calls checkGrid on every
    /// tick.
    /// </summary>
    public override void PositionChanged()
    {
        base.PositionChanged();
        
        if (myGridValue != originalGridValue)
            checkGrid();
    }

    /// <summary>
    /// moveObject updates myGridValue, so a car crossing a cell boundary is re-filed once.
    /// </summary>
    void checkGrid()
    {
        int lastGrid = myGridValue;
        int newGrid = GridCulling.getGridForPosition(_thisTransform.position.x, _thisTransform.position.z);
        if (newGrid != lastGrid)
            CObjectManager.moveObject(this, newGrid);
    }
    
    bool doHandleStateChange = false;
    bool updateFromSwitch = false;
    
    public override void Tick () {
        base.Tick();
        
        checkGrid();
        
        if (currentlyEnabled)
        {
            // The quality set is re-applied only when the high/low choice changed since the last
            // enabled tick, or the car was just switched on. allQualityScripts stay on in both
            // modes.
            if ((lastStubStateVisible != subStateVisible) || updateFromSwitch)
            {
                foreach(Behaviour b in allQualityScripts)
                    b.enabled = currentlyEnabled;
                
                foreach(Behaviour b in highQualityScripts)
                    b.enabled = (subStateVisible && currentlyEnabled);
                
                foreach(Behaviour b in lowQualityScripts)
                    b.enabled = !subStateVisible && currentlyEnabled;
                
                foreach(GameObject b in highQualityObjects)
                    b.SetActive (subStateVisible && currentlyEnabled);
                
                foreach(GameObject b in lowQualityObjects)
                    b.SetActive(!subStateVisible && currentlyEnabled);
                
            }
            // Low-quality objects are rescaled only on the first enabled tick after a switch-on,
            // and only in low-quality mode.
            if (doHandleStateChange)
                if (!subStateVisible)
                    myScaler.scaleObjects(lowQualityObjects);
            
            doHandleStateChange = false;
            lastStubStateVisible = subStateVisible;
            // On each enabled tick the NavMeshAgent is told not to move or rotate the transform
            // itself.
            navAgent.updatePosition = false;
            navAgent.updateRotation = false;
        }

        updateFromSwitch = false;
	}
    
    /// <summary>
    /// Results fall in (-180, 180]; for example, 450 gives 90 and 270 gives -90.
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
