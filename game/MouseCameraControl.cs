using UnityEngine;

/// <summary>
/// Eases the camera toward a position derived from the mouse, clamped to a range.
/// </summary>
public class MouseCameraControl : MonoBehaviour 
{
    public float linearSensitivityX = 0.1f; // To adjust the importance of the mouse
    public float linearSensitivityY = 0.1f; // To adjust the importance of the mouse
    public float speed = 1f; // To adjust the importance of the mouse
    public Vector2 clambX = new Vector2(-50, 50); // To limit the amplitude of the motion
    public Vector2 clambY = new Vector2(-20, 20);

    private Vector3 position;
    private Vector3 oldPosition;
    private Vector3 oldMousePosition;
    private Vector2 offset = new Vector2(0, 0);
    private float distanceToMouse;
    private Vector3 originPosition;
    private float acceleration = 5f;

    void Awake()
    {
        // Half the scaled screen size is subtracted so that a centred cursor maps to zero. For
        // example, with width 1000 and sensitivity 0.1, the offset is -50.
        offset.x = -0.5f * linearSensitivityX * Screen.width;
        offset.y = -0.5f * linearSensitivityY * Screen.height;
    }

    // Update is called once per frame
    void Update()
    {
        originPosition = transform.localPosition;
        position = Input.mousePosition;

        position.z = originPosition.z;
        position.x = position.x * linearSensitivityX + offset.x;
        position.y = position.y * linearSensitivityY + offset.y;
        float factor;
        // The lerp factor is step / distance, so the camera moves about speed × deltaTime units
        // per frame no matter how far away the target is.
        float step = Time.deltaTime * speed;
        distanceToMouse = Vector3.Distance(transform.localPosition, position);
        if (distanceToMouse != 0f)
            factor = step/distanceToMouse;
        else
            factor = 0f;
        

        position = Vector3.Lerp(transform.localPosition, position, factor);


        position.x = Mathf.Clamp(position.x, clambX.x, clambX.y);
        position.y = Mathf.Clamp(position.y, clambY.x, clambY.y);


        transform.localPosition = position;
        oldPosition = position;

    }
}
