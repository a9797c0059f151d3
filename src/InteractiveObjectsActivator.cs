/*
 * Turns taps into interactions. A ray goes from this camera through the screen point, limited to
 * rayWidth units and the layer mask, and if the hit collider has an InteractiveObject, its
 * OnInteraction is called. Two paths feed it: DOWN events from the gesture detector, and in Update
 * the first touch in its Began phase when it lies above the bottom screen band.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class InteractiveObjectsActivator : MonoBehaviour
{
    private Camera camera;

    /// <summary>
    /// -1 sets every bit, so by default all layers can be hit.
    /// </summary>
    public LayerMask mask = -1;

    /// <summary>
    /// Used as the raycast's maximum distance, in world units.
    /// </summary>
    public float rayWidth = 2;

    [Range(0, 1), Space]
    public float screenHeightBottomOffset = 0.3f;

    private void OnEnable()
    {
        // Subscribing happens only if the detector already exists when this enables.
        if (OG.GestureDetector.Instance)
        {
            OG.GestureDetector.Instance.onMouseEvent += OG_GestureDetector_Instance_onMouseEvent;
        }
        // RequireComponent ensures the Camera exists on this object.
        camera = GetComponent<Camera>();
    }

    private void OnDisable()
    {
        if (OG.GestureDetector.Instance)
        {
            OG.GestureDetector.Instance.onMouseEvent -= OG_GestureDetector_Instance_onMouseEvent;
        }
    }

    /// <summary>
    /// arg is the screen position of the event. UP events are ignored.
    /// </summary>
    private void OG_GestureDetector_Instance_onMouseEvent(OG.GestureDetector.MouseEvent e, Vector2 arg)
    {
        switch (e)
        {
            case OG.GestureDetector.MouseEvent.DOWN:
                RaycastHit hit;
                Ray ray = camera.ScreenPointToRay(arg);

                if (Physics.Raycast(ray, out hit, rayWidth, mask))
                {
                    InteractiveObject obj = hit.collider.GetComponent<InteractiveObject>();
                    if (obj)
                    {
                        obj.OnInteraction();
                    }
                }
                break;

            case OG.GestureDetector.MouseEvent.UP:
                break;
        }
    }

    private void Update()
    {
        // Only the first touch is tested, and only in the frame it begins.
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // Only this touch path applies the bottom band. The gesture path raycasts anywhere
                // on screen.
                if (Input.GetTouch(0).position.y > Screen.height * screenHeightBottomOffset)
                {
                    Ray ray = camera.ScreenPointToRay(Input.GetTouch(0).position);
                    RaycastHit hit;

                    if (Physics.Raycast(ray, out hit, rayWidth, mask))
                    {
                        InteractiveObject obj = hit.collider.GetComponent<InteractiveObject>();
                        if (obj)
                        {
                            obj.OnInteraction();
                        }
                    }
                }
            }
        }
    }
}
