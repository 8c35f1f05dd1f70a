/*
 * Moves the singleton camera in two ways: Update translates it in local space from the keyboard
 * axes, and PanCamera, called from elsewhere, pans it over the world XZ plane from the touch drag
 * that InputManager reports.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    private enum CameraStatus
    {
        Pan = 0,
        Rotating = 1,
        Idle = -1
    }

    private const float _maxDragVelocity = 2.0f;
    private float speed = 12.5f;

    public static CameraMovement Shared;

    public float PanSpeed;

    private Vector3[] _dragOrigin;
    private Vector3[] _dragLastPosition;


    void Awake()
    {
        // Keeps one instance; a second copy destroys itself and leaves Shared to the first.
        if (Shared != null)
        {
            Destroy(gameObject);
            return;
        }

        Shared = this;

        _dragOrigin = new Vector3[2];
        _dragLastPosition = new Vector3[2];
    }

    void Update()
    {
        transform.Translate(new Vector3(Input.GetAxis("Vertical") * speed * Time.deltaTime, 0,
                                        -Input.GetAxis("Horizontal") * speed * Time.deltaTime));
    }

    public void PanCamera()
    {
        _dragOrigin[0] = InputManager.Shared.InitialTouchPosition;
        _dragLastPosition[0] = InputManager.Shared.CurrentTouchPosition;
        // Panning needs a held touch that has moved. The offset runs from where the touch began,
        // so a finger held still away from its start keeps panning on every call.
        if (InputManager.Shared.CurrentInputType != InputType.Hold || Vector3.Distance(_dragLastPosition[0], _dragOrigin[0]) == 0)
        {
            return;
        }

        Vector3 pos = Camera.main.ScreenToViewportPoint(_dragLastPosition[0] - _dragOrigin[0]);
        // Maps the viewport drag onto diagonal world axes: pos (0.1, 0) with PanSpeed 10 gives (1,
        // 0, -1) before time scaling and clamping.
        Vector3 move = new Vector3((pos.x + pos.y) * PanSpeed, 0, (pos.y - pos.x) * PanSpeed); 
        move *= Time.deltaTime;

        // Each step is clamped to the limit either way before the sign flip.
        move.x = -Mathf.Clamp(move.x, -_maxDragVelocity, _maxDragVelocity);
        move.z = -Mathf.Clamp(move.z, -_maxDragVelocity, _maxDragVelocity);
		
        transform.Translate(move, Space.World);		
    }
}
