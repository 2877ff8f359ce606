// The start: a short ride through a small scene, with Host playing Unity's part.
using System;
using UnityEngine;

Camera cam = Host.CreateCamera(Vector3.zero, 0f);
MissionManager missions = Host.CreateManagers();
Motorcycle_Controller bike = Host.CreateBike(new Vector3(0f, 0f, -200f), 0f);
CStartPlayer giver = Host.CreateMissionGiver(new Vector3(1f, 0f, -60f), 0f);
CPortal start = Host.CreatePortal(new Vector3(0f, 0f, -20f), 0f, true);
start.target = Host.CreatePortal(new Vector3(200f, 0f, 200f), 90f, false);
start.target.forcedExitSpeed = 25f;
GameObject road = Host.Create("Road", Vector3.zero);
road.AddComponent<RoadCreator>();
CVehicle[] cars =
{
    Host.CreateCar("Car A", new Vector3(0f, 0f, 60f), 180f, new Vector3(0f, 0f, -40f), new Vector3(0f, 0f, -100f)),
    Host.CreateCar("Car B", new Vector3(300f, 0f, 210f), 270f, new Vector3(100f, 0f, 210f)),
};
Host.StartAll();
// Set after StartAll because Motorcycle_Controller.Start is what fills bike.body; before it the
// field is null.
bike.body.velocity = new Vector3(0f, 0f, 12f);
// A collision built by hand with the road object gives each car's CarControl one road contact, so
// isOnRoad reports true from here on.
foreach (CVehicle car in cars)
    car.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = road });

// The root holds no Collider, and GetComponentsInChildren lists the root's components before its
// children's, so index 0 is the collider on "Bike collider".
Collider bikeCollider = bike.GetComponentsInChildren<Collider>()[0];
string[] anims = { "female_Idle", "female_dance happy", "female_ahoy!!", "female_talk1" };
string lastAnim = null;
string[] carStates = new string[cars.Length];
bool inGiver = false, missionStarted = false, portalled = false;

// 900 steps of 0.02 s run 18 seconds of game time.
for (int step = 0; step < 900; step++)
{
    // The camera trails 8 units behind the bike and 2 above, facing its heading; it is placed
    // before the step, so it lags the bike by one step.
    cam.transform.position = bike.transform.position - bike.transform.forward * 8f + Vector3.up * 2f;
    cam.transform.eulerAngles = new Vector3(0f, bike.transform.eulerAngles.y, 0f);
    Host.Step();
    string at = $"{Time.time:F2}s, bike at {bike.transform.position}: ";

    if (step == 0)
    {
        Console.WriteLine($"{at}grid ({CObjectManager.numActiveGrids} cells live):\n{CObjectManager.getDebugString}");
        // the cars drive off; the grid puts back those of a cell that it switches off
        cars[0].GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, -4f);
        cars[1].GetComponent<Rigidbody>().velocity = new Vector3(-5f, 0f, 0f);
    }

    string anim = Array.Find(anims, a => giver.animation.IsPlaying(a));
    if (anim != lastAnim)
        Console.WriteLine($"{at}the mission giver plays \"{lastAnim = anim}\", heading {giver.transform.eulerAngles.y:F0}");
    // Play only raises isPlaying, so the flag is cleared after printing and each Play prints once.
    foreach (MissionManager.MissionSounds sound in Enum.GetValues<MissionManager.MissionSounds>())
        if (missions.sounds[(int)sound].isPlaying)
        {
            Console.WriteLine($"{at}she says \"{sound}\"");
            missions.sounds[(int)sound].isPlaying = false;
        }

    // Trigger enter and exit are judged by distance. The bike runs along x = 0 and the giver
    // stands at x = 1, so at z = -60 the distance is 1.0 < 1.2, and the bike counts as inside
    // while its z is within about 0.66 of -60 (the root of 1.44 - 1).
    bool nearGiver = (giver.transform.position - bike.transform.position).magnitude < 1.2f;
    if (nearGiver != inGiver)
        giver.gameObject.SendMessage((inGiver = nearGiver) ? "OnTriggerEnter" : "OnTriggerExit", bikeCollider);
    // The assignment inside the condition latches missionStarted, so the start prints once.
    if (!missionStarted && (missionStarted = MissionManager.currentMission != null))
        Console.WriteLine($"{at}mission started: \"{MissionManager.currentMission.name}\"");

    // Fires at most once, on the first step the bike comes within 2 units of the start portal at z
    // = -20.
    if (!portalled && (start.transform.position - bike.transform.position).magnitude < 2f)
    {
        start.gameObject.SendMessage("OnTriggerEnter", bikeCollider);
        portalled = true;
        Console.WriteLine($"{at}the portal sent the bike to {bike.transform.position}, heading {bike.transform.eulerAngles.y:F0}, at {bike.body.velocity.magnitude:F1} m/s, boost {bike.boostTime:F1}s");
        Console.WriteLine($"grid ({CObjectManager.numActiveGrids} cells live):\n{CObjectManager.getDebugString}");
    }

    for (int i = 0; i < cars.Length; i++)
    {
        // A car's state prints only when it differs from the last one printed; carStates starts as
        // nulls, so step 0 prints every car.
        string state = !cars[i].gameObject.activeSelf ? "hidden" : cars[i].subStateVisible ? "shown, high quality" : "shown, low quality";
        if (state != carStates[i])
            Console.WriteLine($"{at}{cars[i].name} ({cars[i].hiMeshFilters[0].sharedMesh.name}) {carStates[i] = state} at {cars[i].transform.position}");
    }
}

Console.WriteLine($"{Time.time:F2}s: the boost has run out, the bike rides at {bike.body.velocity.magnitude:F1} m/s");
Console.WriteLine($"grid ({CObjectManager.numActiveGrids} cells live):\n{CObjectManager.getDebugString}");
PrintCars("before");
CObjectManager.ResetTraffic();
PrintCars("after");

void PrintCars(string when)
{
    foreach (CVehicle car in cars)
        Console.WriteLine($"{when} ResetTraffic: {car.name} at {car.transform.position} in cell {car.myGridValue}, driver at waypoint {car.GetComponent<AIHandler>().currentWaypoint}");
}
