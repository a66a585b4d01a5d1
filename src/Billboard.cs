/*
 * Each frame rotates this object to point along the camera-to-object direction, either fully or
 * only around the vertical axis, falling back to Camera.main.
 */
using UnityEngine;

public class Billboard : MonoBehaviour {
    public Type type = Type.AllAxes;
    public Camera mainCamera;
    
    void Start() {
        if (mainCamera == null)
            mainCamera = Camera.main;
    }
    
    void Update() {
        if (type != Type.None) {
            Vector3 dir = transform.position - mainCamera.transform.position;
            if (type == Type.XZ)
                dir.y = 0;
            transform.rotation = Quaternion.LookRotation(dir.normalized);
        }
    }

    public enum Type {
        None,
        AllAxes,
        XZ
    }
}
