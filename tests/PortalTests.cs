/*
 * Tests CPortal teleporting the bike from a start portal to its target. Entering the start's
 * trigger with the bike's collider moves the bike to the target's position and heading and sets
 * its exit speed and boost. While the boost runs, the target opens. The start refuses the bike
 * again for a while, and ResetObject clears that wait. RideIn puts the bike just short of the
 * start, moving north at 10, before sending the trigger.
 */
using UnityEngine;
using Xunit;

public class PortalTests : SceneTest
{
    Motorcycle_Controller bike;
    CPortal start;
    Collider bikeCollider;

    CPortal BuildScene()
    {
        Host.CreateCamera(new Vector3(50f, 2f, 30f), 0f);
        Host.CreateManagers();
        bike = Host.CreateBike(new Vector3(50f, 0f, 40f), 0f);
        start = Host.CreatePortal(new Vector3(50f, 0f, 50f), 0f, true);
        start.target = Host.CreatePortal(new Vector3(80f, 0f, 60f), 90f, false);
        Host.StartAll();
        bikeCollider = bike.GetComponentsInChildren<Collider>()[0];
        Host.Step();
        return start.target;
    }

    void RideIn()
    {
        bike.transform.position = new Vector3(50f, 0f, 49f);
        bike.transform.eulerAngles = Vector3.zero;
        bike.body.velocity = new Vector3(0f, 0f, 10f);
        bike.body.angularVelocity = Vector3.one;
        start.gameObject.SendMessage("OnTriggerEnter", bikeCollider);
    }

    /// <summary>
    /// Exit speed is the forced speed if one is set; otherwise it is the incoming 10, raised to the
    /// minimum when that is larger, so a minimum of 15 gives 15 and a minimum of 5 keeps 10.
    /// </summary>
    [Theory]
    [InlineData(0f, 0f, 10f)]   // the speed it came with
    [InlineData(25f, 0f, 25f)]  // the target's forced exit speed
    [InlineData(0f, 15f, 15f)]  // at least the minimum
    [InlineData(0f, 5f, 10f)]
    public void TheBikeLeavesTheTargetOnItsHeadingAtItsExitSpeed(float forced, float minimum, float exitSpeed)
    {
        CPortal target = BuildScene();
        target.forcedExitSpeed = forced;
        target.minimum_forcedExitSpeed = minimum;
        RideIn();

        Assert.Equal(target.transform.position, bike.transform.position);
        // The target's heading of 90 points the exit along +x, so all the speed lies in x and none
        // in z.
        Assert.Equal(90f, bike.transform.eulerAngles.y);
        Assert.Equal(exitSpeed, bike.body.velocity.x, 3);
        Assert.Equal(0f, bike.body.velocity.z, 3);
        Assert.Equal(Vector3.zero, bike.body.angularVelocity);
        Assert.True(start.mySource.isPlaying);
    }

    [Fact]
    public void TheTargetOpensAndClosesTheStartWaitsASecondAndTheBoostRunsOut()
    {
        CPortal target = BuildScene();
        Assert.Equal(Vector3.zero, target.transform.localScale);
        // A collider on an object that isn't the bike causes no teleport.
        start.gameObject.SendMessage("OnTriggerEnter", new GameObject("Car").AddComponent<Collider>());
        Assert.NotEqual(target.transform.position, bike.transform.position);
        RideIn();
        Assert.Equal(target.boostTime, bike.boostTime);

        bike.body.velocity = Vector3.zero;
        bike.transform.eulerAngles = new Vector3(0f, 45f, 0f);
        Host.Step();
        Assert.True(target.transform.localScale.x > 0f);
        Assert.InRange(bike.body.velocity.x, 10f, 10.5f);  // held, and boosted
        Assert.Equal(90f, bike.transform.eulerAngles.y);

        // Straight after a teleport, the start doesn't accept the bike again.
        RideIn();
        Assert.NotEqual(target.transform.position, bike.transform.position);

        Host.Step(60);
        Assert.Equal(Vector3.zero, target.transform.localScale);
        Assert.True(bike.boostTime <= 0f);
        float boosted = bike.body.velocity.x;
        Assert.True(boosted > 10.5f);
        // Once the boost has run out, the x speed stops growing.
        Host.Step(5);
        Assert.Equal(boosted, bike.body.velocity.x);

        RideIn();
        Assert.Equal(target.transform.position, bike.transform.position);

        start.ResetObject();
        RideIn();
        Assert.Equal(target.transform.position, bike.transform.position);
    }
}
