/*
 * Drives a mission giver (CStartPlayer) through a scene where only the bike's distance, the
 * camera's heading, the clock and messages sent to her change. One test follows her reactions as
 * the bike comes near: turning, animations by distance, a rate-limited call sound, flinching on a
 * hard bump, and handing over her mission when the bike enters her trigger. The other test checks
 * when she is shown.
 */
using UnityEngine;
using Xunit;

public class MissionGiverTests : SceneTest
{
    Camera cam;
    MissionManager missions;
    Motorcycle_Controller bike;
    CStartPlayer giver;

    void BuildScene()
    {
        cam = Host.CreateCamera(Vector3.zero, 0f);
        missions = Host.CreateManagers();
        bike = Host.CreateBike(Vector3.zero, 0f);
        giver = Host.CreateMissionGiver(new Vector3(50f, 0f, 95f), 0f);
        Host.StartAll();
        Time.time = 10f;
    }

    [Fact]
    public void SheFacesTheBikeCallsAndFlinchesAndStartsHerMission()
    {
        BuildScene();
        AudioSource hey = missions.sounds[0], ouch = missions.sounds[1];
        Ride(bike, cam, 45f);
        Host.Step(44);
        // She stands 50 m north of the bike, where a heading of 180 would face it; the range asks
        // only that she has turned past 90 toward it.
        Assert.InRange(giver.transform.eulerAngles.y, 90f, 179f);

        // Distances to her at z = 95: 30 m gives the dance, 10 m the ahoy and call, 0.5 m the
        // talk, and 50 m the idle.
        Ride(bike, cam, 65f);
        Assert.True(giver.animation.IsPlaying("female_dance happy"));
        Assert.False(hey.isPlaying);
        Ride(bike, cam, 85f);
        Assert.True(giver.animation.IsPlaying("female_ahoy!!"));
        Assert.True(hey.isPlaying);
        Ride(bike, cam, 94.5f);
        Assert.True(giver.animation.IsPlaying("female_talk1"));
        Ride(bike, cam, 45f);
        Assert.True(giver.animation.IsPlaying("female_Idle"));

        // at most once in 5 s
        hey.isPlaying = false;
        Ride(bike, cam, 85f);
        Assert.False(hey.isPlaying);

        Time.time += 6f;
        giver.gameObject.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = new Vector3(0f, 0f, 5f) });
        // With 6 s passed, a bump at relative speed 5 brings no ouch sound, while one at 3 plays
        // it along with the fright animation.
        Assert.False(ouch.isPlaying);
        Assert.True(giver.animation.IsPlaying("female_ahoy!!"));
        giver.gameObject.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = new Vector3(0f, 0f, 3f) });
        Assert.True(ouch.isPlaying);
        Assert.True(giver.animation.IsPlaying("female_fright"));

        giver.gameObject.SendMessage("OnTriggerEnter", Host.Create("other", Vector3.zero).AddComponent<Collider>());
        Assert.False(giver.carInside);
        giver.gameObject.SendMessage("OnTriggerEnter", bike.GetComponentsInChildren<Collider>()[0]);
        Assert.True(giver.carInside);
        // One step after the bike enters, her mission becomes current; the next step hides and
        // disables her.
        Host.Step();
        Assert.Same(giver.myMission, MissionManager.currentMission);
        Host.Step();
        Assert.False(giver.currentlyEnabled);
        Assert.False(giver.GetComponent<CapsuleCollider>().enabled);
        Assert.False(giver.spinnyBit.activeSelf);
        Assert.False(giver.GetComponentsInChildren<Renderer>()[0].enabled);
    }

    [Fact]
    public void SheIsShownNearAlwaysFarNeverAndBetweenOnlyInFrontOfTheCamera()
    {
        BuildScene();
        // At 50 m, she is shown when the camera faces her and hidden when it faces away; at 5 m
        // she is shown even with the camera turned away; at 90 m she is hidden although the camera
        // faces her.
        Ride(bike, cam, 45f);
        Assert.True(giver.currentlyEnabled);
        Ride(bike, cam, 45f, 180f);
        Assert.False(giver.currentlyEnabled);
        Ride(bike, cam, 90f, 180f);
        Assert.True(giver.currentlyEnabled);
        Ride(bike, cam, 5f);
        Assert.False(giver.currentlyEnabled);
    }
}
