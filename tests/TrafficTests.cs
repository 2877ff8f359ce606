/*
 * Tests how CVehicle cars pick a body mesh, are shown or hidden in high or low detail by distance
 * and camera view, come back upright only while on a road, and are restored by
 * CObjectManager.ResetTraffic. BuildScene places the camera, managers, bike and one car at (50, 0,
 * 130), optionally with a waypoint path; each Ride moves the bike and camera and then steps once.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TrafficTests : SceneTest
{
    Camera cam;
    Motorcycle_Controller bike;

    CVehicle BuildScene(params Vector3[] path)
    {
        cam = Host.CreateCamera(Vector3.zero, 0f);
        Host.CreateManagers();
        bike = Host.CreateBike(Vector3.zero, 0f);
        return Host.CreateCar("car", new Vector3(50f, 0f, 130f), 0f, path);
    }

    [Fact]
    public void ACarTakesABodyThatIsNotTheLastUnlessOneIsForced()
    {
        CVehicle[] cars = Enumerable.Range(0, 20).Select(i => Host.CreateCar("car", new Vector3(i, 0f, 0f), 0f)).ToArray();
        CVehicle forced = Host.CreateCar("forced", Vector3.zero, 0f);
        forced.forceMeshID = 2;
        Host.StartAll();

        foreach (CVehicle car in cars)
        {
            Mesh body = car.hiMeshFilters[0].sharedMesh;
            Assert.NotEqual("taxi", body.name);
            Assert.Same(body, car.meshCollider.sharedMesh);
            Assert.Equal(body.name + " (low)", car.loMeshFilters[0].sharedMesh.name);
            // Car i stands at x = i, so its front-left wheel is expected at local x i − 0.8; the
            // forced taxi at x = 0 has its wheels at ±1.28 instead.
            Assert.Equal(car.transform.position.x - 0.8f, car.GetComponent<CarControl>().WheelFL.localPosition.x, 3);
        }
        Assert.Equal("taxi", forced.meshCollider.sharedMesh.name);
        Assert.Equal(-1.28f, forced.GetComponent<CarControl>().WheelFL.localPosition.x, 3);
        Assert.Equal(1.28f, forced.GetComponent<CarControl>().WheelRR.localPosition.x, 3);
    }

    [Fact]
    public void ACarIsShownByDistanceAndViewInHighOrLowQuality()
    {
        CVehicle car = BuildScene();
        GameObject high = car.highQualityObjects[0], low = car.lowQualityObjects[0];
        Host.StartAll();
        Assert.False(car.gameObject.activeSelf);

        // Distances from the car are 80 m at z 50, 30 m at z 100 and 125 m at z 5: far away the
        // low model is shown at scale 1.2, near the high model, and beyond both nothing.
        Ride(bike, cam, 50f);
        Assert.True(car.gameObject.activeSelf && low.activeSelf && !high.activeSelf);
        Assert.Equal(new Vector3(1.2f, 1.2f, 1.2f), low.transform.localScale);
        Ride(bike, cam, 100f);
        Assert.True(car.gameObject.activeSelf && high.activeSelf && !low.activeSelf);
        Ride(bike, cam, 5f);
        Assert.False(car.gameObject.activeSelf || high.activeSelf || low.activeSelf);
        // Once hidden, the car doesn't return at 30 m but does at 80 m, and not when the camera
        // faces away.
        Ride(bike, cam, 100f);
        Assert.False(car.gameObject.activeSelf);
        Ride(bike, cam, 50f);
        Assert.True(car.gameObject.activeSelf);
        Ride(bike, cam, 50f, 180f);
        Assert.False(car.gameObject.activeSelf);
    }

    [Fact]
    public void ACarComesBackUprightButNotOffTheRoadItHasBeenOn()
    {
        CVehicle car = BuildScene();
        GameObject road = Host.Create("road", Vector3.zero);
        road.AddComponent<RoadCreator>();
        Host.StartAll();
        Ride(bike, cam, 50f);
        // The car touches the road, is hidden at 125 m and flipped, and is set upright when it
        // returns; after it leaves the road it stays hidden.
        car.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = road });
        Ride(bike, cam, 50f);
        Ride(bike, cam, 5f);
        car.transform.eulerAngles = new Vector3(0f, 0f, 180f);
        Ride(bike, cam, 50f);
        Assert.True(car.gameObject.activeSelf);
        Assert.True(car.transform.up.y > 0.99f);

        car.gameObject.SendMessage("OnCollisionExit", new Collision { gameObject = road });
        Ride(bike, cam, 5f);
        Ride(bike, cam, 50f);
        Assert.False(car.gameObject.activeSelf);
    }

    [Fact]
    public void ResetTrafficPutsEachCarBackWithItsDriverRecovered()
    {
        CVehicle car = BuildScene(new Vector3(50f, 0f, 300f), new Vector3(50f, 0f, 200f));
        AIHandler driver = car.GetComponent<AIHandler>();
        Host.StartAll();
        Ride(bike, cam, 50f);
        // Setting waypoint 1 and 60 m/s eastward for 50 steps moves the car from cell 44 into 45,
        // which gives the reset something to undo.
        driver.currentWaypoint = 1;
        car.GetComponent<Rigidbody>().velocity = new Vector3(60f, 0f, 0f);
        Host.Step(50);
        Assert.Equal(45, car.myGridValue);

        CObjectManager.ResetTraffic();
        Assert.Equal(new Vector3(50f, 0f, 130f), car.transform.position);
        Assert.Equal(Vector3.zero, car.GetComponent<Rigidbody>().velocity);
        Assert.Contains(car, CObjectManager.zombieObjects[44]);
        // On the next step the driver is back at waypoint 0, heading for the first path point.
        Host.Step();
        Assert.Equal(0, driver.currentWaypoint);
        Assert.Equal(new Vector3(50f, 0f, 300f), car.GetComponent<NavMeshAgent>().destination);
    }
}
