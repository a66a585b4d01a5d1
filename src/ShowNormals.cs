/*
 * When the object is selected in the editor, draws each vertex normal of its shared mesh as a red
 * world-space ray.
 */
using UnityEngine;

public class ShowNormals : MonoBehaviour {


void OnDrawGizmosSelected() {
	
		Mesh mesh = this.GetComponent<MeshFilter>().sharedMesh;
		for (int i = 0;i < mesh.vertexCount; i++) {
			    Debug.DrawRay(transform.TransformPoint(mesh.vertices[i]),  
					    transform.TransformDirection(mesh.normals[i]), Color.red);  
		}

	}
}
