/*
 * Gives CameraFollow a position source and a zoom source; the lambdas read followTransform and
 * zoom each time they are called, and with no target the position is the origin.
 */
using UnityEngine;

public class CameraFollowSetup : MonoBehaviour
{
    [SerializeField] private CameraFollow cameraFollow;
    [SerializeField] private Transform followTransform;
    [SerializeField] private float zoom;

    private void Start()
    {
        if (followTransform == null)
        {
            Debug.LogError("followTransform is null! Intended?");
            cameraFollow.Setup(() => Vector3.zero, () => zoom);
            return;
        }

        cameraFollow.Setup(() => followTransform.position, () => zoom);
    }
}
