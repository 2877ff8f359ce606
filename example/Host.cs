// Plays Unity's part, which is not here (scenes are not written either): builds the scene's
// objects in code with the game's real classes, calls Start on each, then runs the fixed steps
// as Unity would: FixedUpdate on each enabled script of each active object, then the physics
// (each active, non-kinematic body moved by its velocity), then the clock.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Host
{
    /// <summary>
    /// Every object made through Create, children included (wheels, colliders, waypoints), in
    /// creation order; StartAll and Step walk only this list, so an object built with a bare new
    /// GameObject gets no Start, no FixedUpdate and no movement.
    /// </summary>
    public static readonly List<GameObject> scene = new List<GameObject>();

    /// <summary>
    /// The heading becomes the yaw alone, with pitch and roll zero. A parent only links the
    /// hierarchy: the child keeps the world position it is given, since the transforms here do no
    /// hierarchy maths.
    /// </summary>
    public static GameObject Create(string name, Vector3 position, float heading = 0f, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.transform.eulerAngles = new Vector3(0f, heading, 0f);
        go.transform.parent = parent;
        scene.Add(go);
        return go;
    }

    /// <summary>
    /// Start goes to each object once, in creation order, so in the example the bike has started
    /// before the portals and cars. Iterating a copy keeps the loop valid if a Start handler adds
    /// to the scene list.
    /// </summary>
    public static void StartAll()
    {
        foreach (GameObject go in scene.ToArray())
            go.SendMessage("Start");
    }

    /// <summary>
    /// Each step is 0.02 s of game time with the default fixedDeltaTime, so 50 steps make one
    /// second; a body at velocity (0, 0, 12) moves 0.24 along z per step.
    /// </summary>
    public static void Step(int count = 1)
    {
        for (int n = 0; n < count; n++)
        {
            foreach (GameObject go in scene.ToArray())
                go.SendMessage("FixedUpdate");
            foreach (GameObject go in scene.Where(go => go.activeSelf))
            {
                Rigidbody body = go.GetComponent<Rigidbody>();
                // The test uses Object's implicit bool, so objects without a Rigidbody are
                // skipped, and kinematic bodies are left to their scripts.
                if (body && !body.isKinematic)
                    go.transform.position += body.velocity * Time.fixedDeltaTime;
            }
            Time.time += Time.fixedDeltaTime;
        }
    }

    /// <summary>
    /// CamEffects is added before the Camera, which works because it looks the Camera up only in
    /// its Start, after both exist.
    /// </summary>
    public static Camera CreateCamera(Vector3 position, float heading)
    {
        GameObject go = Create("Camera", position, heading);
        go.AddComponent<CamEffects>();
        return go.AddComponent<Camera>();
    }

    /// <summary>
    /// The two audio sources fill sounds in MissionSounds order, hey at index 0 and ouch at 1,
    /// because playClip indexes the array by the enum value.
    /// </summary>
    public static MissionManager CreateManagers()
    {
        Create("CObjectManager", Vector3.zero).AddComponent<CObjectManager>();
        GameObject go = Create("MissionManager", Vector3.zero);
        MissionManager missions = go.AddComponent<MissionManager>();
        missions.sounds = new[] { go.AddComponent<AudioSource>(), go.AddComponent<AudioSource>() };
        return missions;
    }

    /// <summary>
    /// The Rigidbody sits on the root, where Motorcycle_Controller.Start looks for it, while the
    /// collider is on a child, so code given that collider must climb to the root, as
    /// getMCFromParent does.
    /// </summary>
    public static Motorcycle_Controller CreateBike(Vector3 position, float heading)
    {
        GameObject go = Create("Bike", position, heading);
        go.AddComponent<Rigidbody>();
        Create("Bike collider", position, heading, go.transform).AddComponent<Collider>();
        return go.AddComponent<Motorcycle_Controller>();
    }

    public static CPortal CreatePortal(Vector3 position, float heading, bool isStart)
    {
        GameObject go = Create(isStart ? "Start portal" : "Target portal", position, heading);
        CPortal portal = go.AddComponent<CPortal>();
        portal.isZombie = true;
        portal.isStart = isStart;
        portal.mySource = go.AddComponent<AudioSource>();
        return portal;
    }

    public static CStartPlayer CreateMissionGiver(Vector3 position, float heading)
    {
        GameObject go = Create("Mission giver", position, heading);
        go.AddComponent<CapsuleCollider>();
        go.AddComponent<Animation>();
        Create("Mission giver body", position, heading, go.transform).AddComponent<Renderer>();
        CStartPlayer giver = go.AddComponent<CStartPlayer>();
        giver.isZombie = true;
        giver.spinnyBit = Create("Mission marker", position, heading, go.transform);
        giver.myMission = go.AddComponent<MissionHandler>();
        return giver;
    }

    /// <summary>
    /// Each path point becomes a waypoint object, so an empty path leaves AIHandler with nothing to
    /// do. Wheel offsets follow the world axes, not the heading: Car B at (300, 0, 210) gets its
    /// front-left wheel at (299.2, 0, 211.3).
    /// </summary>
    public static CVehicle CreateCar(string name, Vector3 position, float heading, params Vector3[] path)
    {
        GameObject go = Create(name, position, heading);
        go.AddComponent<Rigidbody>();
        go.AddComponent<NavMeshAgent>();
        go.AddComponent<AIHandler>().waypoints = path.Select(p => Create(name + " waypoint", p).transform).ToArray();
        go.AddComponent<CarScaler>().scale = new Vector3(1.2f, 1.2f, 1.2f);
        CarControl control = go.AddComponent<CarControl>();
        Transform Wheel(float x, float z) => Create(name + " wheel", position + new Vector3(x, 0f, z), heading, go.transform).transform;
        control.WheelFL = Wheel(-0.8f, 1.3f);
        control.WheelFR = Wheel(0.8f, 1.3f);
        control.WheelRL = Wheel(-0.8f, -1.3f);
        control.WheelRR = Wheel(0.8f, -1.3f);

        CVehicle car = go.AddComponent<CVehicle>();
        car.isZombie = true;
        car.meshCollider = go.AddComponent<MeshCollider>();
        string[] bodies = { "hatchback", "saloon", "taxi" };
        // Each body mesh has a low-detail twin whose name ends in " (low)"; one high and one low
        // filter are made, each on its own child, which also serve as the quality objects.
        car.hiSharedMeshes = bodies.Select(b => new Mesh { name = b }).ToArray();
        car.loSharedMeshes = bodies.Select(b => new Mesh { name = b + " (low)" }).ToArray();
        car.hiMeshFilters = new[] { Create(name + " body", position, heading, go.transform).AddComponent<MeshFilter>() };
        car.loMeshFilters = new[] { Create(name + " low body", position, heading, go.transform).AddComponent<MeshFilter>() };
        car.highQualityObjects = new[] { car.hiMeshFilters[0].gameObject };
        car.lowQualityObjects = new[] { car.loMeshFilters[0].gameObject };
        return car;
    }
}
