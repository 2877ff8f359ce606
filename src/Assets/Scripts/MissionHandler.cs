using UnityEngine;

// a mission, handed on by the mission giver (CStartPlayer)
public class MissionHandler : MonoBehaviour
{
}
