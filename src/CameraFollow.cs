using UnityEngine;

/// <summary>
/// Moves the camera each frame to the position it is handed, keeping its own depth, and zooms it;
/// CameraFollowSetup hands it the functions.
/// </summary>
public class CameraFollow : MonoBehaviour
{
    private Camera myCamera;
    private System.Func<Vector3> getCameraFollowPosition;
    private System.Func<float> getCameraZoom;

    private void Awake()
    {
        myCamera = transform.GetComponent<Camera>();
    }

    public void Setup(System.Func<Vector3> getCameraFollowPosition, System.Func<float> getCameraZoom)
    {
        this.getCameraFollowPosition = getCameraFollowPosition;
        this.getCameraZoom = getCameraZoom;
    }

    private void Update()
    {
        Vector3 cameraFollowPosition = getCameraFollowPosition();
        transform.position = new Vector3(cameraFollowPosition.x, cameraFollowPosition.y, transform.position.z);
        myCamera.orthographicSize = getCameraZoom();
    }
}
