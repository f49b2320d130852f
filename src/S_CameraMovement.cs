/*
 * Orbits the camera around target in LateUpdate from mouse input. The mouse axes add to yaw and
 * pitch velocities, which are capped, applied and then damped toward zero, so the view keeps
 * gliding briefly after the mouse stops. Pitch is clamped between yMinLimit and yMaxLimit. A
 * linecast pulls the camera in front of any geometry between it and the target.
 */
using UnityEngine;

public class S_CameraMovement : MonoBehaviour
{
    public Transform target;

    public float distance = 0.5f;
    public float originalDistance = 0.5f;
    public float xSpeed = 2f;
    public float ySpeed = 2f;
    public float xMaxSpeed = 2f;
    public float yMaxSpeed = 2f;
    public float yMinLimit = 20f;
    public float yMaxLimit = 42f;

    public float distanceMin = 2f;
    public float distanceMax = 10f;

    public float smoothTime = 2f;

    private float lerpSpeed = 1f;


    private float rotationYAxis;
    private float rotationXAxis;
    private float velocityX;
    private float velocityY;
    private bool lerpDistanceBack = false;
    private float startTime;
    private float journeyLength;
    private float startDistance;

    // Use this for initialization
    void Start()
    {
        Vector3 angles = transform.eulerAngles;
        rotationYAxis = angles.y;
        rotationXAxis = angles.x;

        if (GetComponent<Rigidbody>())
        {
            GetComponent<Rigidbody>().freezeRotation = true;
        }
    }

    // Update is called once per frame
    void LateUpdate()
    {
        if (target)          
        {
            // Yaw input is scaled by distance, so the same mouse movement orbits faster when the
            // camera is farther out.
            velocityX += xSpeed * Input.GetAxis("Mouse X") * distance * 0.02f;      
            velocityY += ySpeed * Input.GetAxis("Mouse Y") * 0.02f;

            // Caps each velocity to plus or minus its max. With xMaxSpeed 2, a velocity of 2.5
            // becomes 2 and -3 becomes -2.
            velocityX = (velocityX >= xMaxSpeed) ? xMaxSpeed : (velocityX <= xMaxSpeed * -1) ? xMaxSpeed * -1 : velocityX;
            velocityY = (velocityY >= yMaxSpeed) ? yMaxSpeed : (velocityY <= yMaxSpeed * -1) ? yMaxSpeed * -1 : velocityY;

            rotationYAxis += velocityX;                                             
            rotationXAxis -= velocityY;                                             
            rotationXAxis = ClampAngle(rotationXAxis, yMinLimit, yMaxLimit);

            Quaternion toRotation = Quaternion.Euler(rotationXAxis, rotationYAxis, 0);

            distance = Mathf.Clamp(distance, distanceMin, distanceMax);

            RaycastHit hit;
            if (Physics.Linecast(target.position, toRotation * new Vector3(0.0f, 0.0f, -distance) + target.position, out hit))
            {
                Debug.Log("hit");
                // When geometry blocks the line from target to where the camera goes, the camera
                // stops at the hit. The next frame's clamp lifts it back to at least distanceMin.
                distance = hit.distance;
            }
            Vector3 negDistance = new Vector3(0.0f, 0.0f, -distance);
            Vector3 position = toRotation * negDistance + target.position;

            transform.rotation = toRotation;
            transform.position = position;
            // At 60 fps with smoothTime 2, t is about 0.033, so each frame keeps roughly 97% of
            // the velocity.
            velocityX = Mathf.Lerp(velocityX, 0, Time.deltaTime * smoothTime);
            velocityY = Mathf.Lerp(velocityY, 0, Time.deltaTime * smoothTime);

            

        }
    }

    /// <summary>
    /// Wraps the angle by 360 at most once and then clamps it. For example, 380 becomes 20, which
    /// stays 20 with limits 20 and 42.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
}
