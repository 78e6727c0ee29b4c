/*
 * Moves the player's Rigidbody along diagonal axes from input-system move events, and chooses
 * which way the player faces. Normally the player turns toward its movement. AbilityManager sets
 * mouseTime and calls MouseRotate so the player faces the cursor during a cast, and it calls
 * Freeze, Unfreeze, StartAnim and StopAnim.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerMovement3D : MonoBehaviour
{
    [SerializeField] private float MoveSpeed;
    public float DefaultSpeed = 5;
    bool isMoving;

    public Animator animator;
    public Camera mainCamera;
    public float groundY;

    Vector3 moveDirection;
    Vector3 right;
    Vector3 forward;
    public float mouseTime;

    Rigidbody rb;
    public static PlayerMovement3D Instance { get; private set; }

    void Awake()
    {
        rb = GetComponent<Rigidbody>();
        if (Instance != null && Instance != this)
        {
            // Removes only this component, not the GameObject.
            Destroy(this);
        }
        else
        {
            Instance = this;
        }

        MoveSpeed = DefaultSpeed;
    }
    void Start()
    {
        right = new Vector3(1, 0, -1).normalized;
        forward = new Vector3(1, 0, 1).normalized;
    }

    void FixedUpdate()
    {
        animator.SetFloat("mvmtMagnitude", moveDirection.magnitude * MoveSpeed);
        mouseTime -= Time.fixedDeltaTime;
        if (isMoving == true && mouseTime <= 0)
        {
            MvmtRotate();
        }
        // Normalizing keeps diagonal input from moving faster, and a zero direction stays zero.
        rb.linearVelocity = moveDirection.normalized * MoveSpeed;
    }

    public void OnMove(InputAction.CallbackContext ctx)
    {
        Vector2 inputVector = ctx.ReadValue<Vector2>();

        // For example, input (0, 1) moves along the normalized (1, 0, 1), and input (1, 0) along
        // (1, 0, -1).
        moveDirection = inputVector.x * right + inputVector.y * forward;

        // A canceled move reads as zero; clearing isMoving stops MvmtRotate from calling
        // LookRotation with a zero vector.
        isMoving = ctx.canceled == true ? false : true;
    }

    public void MouseRotate()
    {
        Plane groundPlane = new Plane(Vector3.up, new Vector3(0, groundY, 0));
        Ray ray = mainCamera.ScreenPointToRay(Input.mousePosition);
        if (groundPlane.Raycast(ray, out float distance))
        {
            Vector3 hit = ray.GetPoint(distance);
            // Flattened to the player's height so the turn is only about the vertical axis; a
            // cursor almost on top of the player is ignored.
            hit.y = transform.position.y;
            Vector3 lookDir = (hit - transform.position).normalized;
            if (lookDir.sqrMagnitude > 0.001f)
            {
                transform.rotation = Quaternion.LookRotation(lookDir, Vector3.up);
            }
        }
    }
    private void MvmtRotate()
    {
        transform.rotation = Quaternion.LookRotation(moveDirection, Vector3.up);
    }

    public void StartAnim(float time)
    {
        animator.SetBool("skill", true);
        // Playback rate scales inversely with time, so halving the cast time doubles it.
        animator.SetFloat("animSpeed", .767f/time);
    }

    public void StopAnim()
    {
        animator.SetBool("skill", false);
    }

    public void Freeze()
    {
        MoveSpeed = 0;
    }

    public void Unfreeze()
    {
        MoveSpeed = DefaultSpeed;
    }
}
