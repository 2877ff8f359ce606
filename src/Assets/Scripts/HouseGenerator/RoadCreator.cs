using UnityEngine;

[ExecuteInEditMode]
public class RoadCreator : MonoBehaviour
{
	
	public void UnwrapMesh(Mesh inMesh) {
	}
	
}
