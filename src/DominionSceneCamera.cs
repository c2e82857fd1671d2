/*
 * Drives a Unity camera over a fixed map. Start places it at defaultPosition, pitched 60 degrees.
 * DefaultPosition, OnTopView and both MoveCamera overloads only set endPos and rotX and turn on
 * isMoving; Update then eases position and pitch toward them every frame. ZoomIn and ZoomOut
 * switch that easing off and take a single eased step per call, so callers must repeat them.
 * CheckCameraPosition tests a candidate position against sixteen map points.
 */
using UnityEngine;

public class DominionSceneCamera : MonoBehaviour
{
    public Transform target;
    public Vector3 endPos;
    public Vector3 defaultPosition = new Vector3(21, 340, -160);
    public float damping = 6.0f;
    public bool isMoving = false;
    protected Camera cam;
    protected const int NUM_POINTS = 16;
    /// <summary>
    /// Ground points at y 0 on the edges of the rectangle x -180 to 200, z -100 to 200: corners,
    /// edge midpoints and extra edge points, filled in Awake.
    /// </summary>
    protected Vector3[] mapExtentPoints = new Vector3[NUM_POINTS];
    private float rotX = 90;

    void Awake()
    {
        mapExtentPoints[0] = new Vector3(-180, 0, 200);
        
        mapExtentPoints[1] = new Vector3(-180, 0, -100);
        mapExtentPoints[2] = new Vector3(200, 0, -100);
        mapExtentPoints[3] = new Vector3(200, 0, 200);

        mapExtentPoints[4] = new Vector3(-180, 0, 0);
        mapExtentPoints[5] = new Vector3(20, 0, -100);
        mapExtentPoints[6] = new Vector3(200, 0, 0);
        mapExtentPoints[7] = new Vector3(20, 0, 200);

        mapExtentPoints[8] = new Vector3(-180, 0, 65);
        mapExtentPoints[9] = new Vector3(-180, 0, -30);

        mapExtentPoints[10] = new Vector3(-90, 0, -100);
        mapExtentPoints[11] = new Vector3(110, 0, -100);

        mapExtentPoints[12] = new Vector3(200, 0, -45);
        mapExtentPoints[13] = new Vector3(200, 0, 70);

        mapExtentPoints[14] = new Vector3(110, 0, 200);
        mapExtentPoints[15] = new Vector3(-60, 0, 200);
    }

    void Start()
    {
        endPos = transform.position = defaultPosition;

        rotX = 60;
        transform.rotation = Quaternion.Euler(rotX, 0, 0);

        cam = GetComponent<Camera>();
        cam.fieldOfView = 30.0f;
    }

    void Update()
    {
        if (isMoving)
        {
            // The factor is deltaTime times damping: at 60 fps with damping 6, each frame covers
            // 10% of the remaining distance. isMoving is never cleared here.
            transform.position = Vector3.Lerp(transform.position, endPos, Time.deltaTime * damping);

            Quaternion target = Quaternion.Euler(new Vector3(rotX, 0, 0));
            transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * damping);
        }
    }

    /// <summary>
    /// Moves the camera to newPos, returns true at the first extent point that projects strictly
    /// inside the screen, then restores the old position. Rotation is not changed. cam is set in
    /// Start.
    /// </summary>
    public bool CheckCameraPosition( Vector3 newPos )
    {
        bool anyOnScreen = false;

        // Store old position
        Vector3 oldPos = cam.transform.position;
        cam.transform.position = newPos;
        
        for (int i = 0; i < mapExtentPoints.Length; i++)
        {
            Vector3 pos = cam.WorldToScreenPoint(mapExtentPoints[i]);
            if (pos.x > 0 && pos.x < Screen.width && pos.y > 0 && pos.y < Screen.height)
            {
                anyOnScreen = true;
                break;
            }
        }

        cam.transform.position = oldPos;

        return anyOnScreen;
    }

    public void DefaultPosition()
    {
        isMoving = true;

        endPos = defaultPosition;
        rotX = 60;
    }

    public void MoveCamera(Transform t)
    {
        isMoving = true;

        target = t;

        // Example: a target at (0,0,0) gives endPos (25,80,-40), seen at 50 degrees pitch.
        Vector3 pos = target.transform.position;
        pos.x = pos.x + 25;
        pos.y = 80;
        pos.z = pos.z - 40;
        endPos = pos;
        rotX = 50;
    }

    public void MoveCamera(Vector3 t)
    {
        isMoving = true;

        // target is cleared so that ZoomIn uses the current position. Example: (10,0,10) gives
        // endPos (30,75,-70).
        target = null;

        t.x = t.x + 20;
        t.y = 75;
        t.z = t.z - 80;
        endPos = t;

        rotX = 30;
    }

    public void ZoomIn()
    {
        isMoving = false;

        Vector3 zoomTo = Vector3.zero;
        if( target != null )
        {
            Vector3 pos = target.transform.position;
            pos.y = 70;
            pos.z = pos.z - 60;
            zoomTo = pos;
        }
        else
        {
            // With no target, x and z stay and only the height heads toward 165.
            zoomTo = new Vector3(cam.gameObject.transform.position.x, 165, cam.gameObject.transform.position.z);
        }

        // Only one step per call; isMoving was cleared so Update does not pull back toward endPos.
        transform.position = Vector3.Lerp(transform.position, zoomTo, Time.deltaTime * damping);

        Quaternion targetRotation = Quaternion.Euler(new Vector3(50, 0, 0));
        transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * damping);
    }

    public void ZoomOut()
    {
        isMoving = false;

        transform.position = Vector3.Lerp(transform.position, defaultPosition, Time.deltaTime * damping);

        Quaternion target = Quaternion.Euler(new Vector3(60, 0, 0));
        transform.rotation = Quaternion.Slerp(transform.rotation, target, Time.deltaTime * damping);
    }

    public void OnTopView()
    {
        isMoving = true;

        endPos = defaultPosition;
        rotX = 60;
    }
}
