/*
 * Holds the running mission and plays its sounds; Start stores the instance, so the static
 * playClip works only after it.
 */
using UnityEngine;

public class MissionManager : MonoBehaviour
{
    public enum MissionSounds
    {
        hey,
        ouch,
    }

    public static MissionHandler currentMission;
    static MissionManager self;

    // one for each of MissionSounds
    public AudioSource[] sounds;

    void Start()
    {
        self = this;
    }

    public static void playClip(MissionSounds inSound)
    {
        self.sounds[(int)inSound].Play();
    }
}
