/*
 * Moves the player by tilt, touch and arrow keys, and on each jump from a platform spawns the next
 * platforms and side-wall segments above. Movement is gated by static flags shared with the other
 * scripts: BigOOF.canGetRekt (cleared on death), canJump (set by the menu screens) and
 * alreadyJumped (set on the first jump here). Platform and wall heights only grow upward, each
 * batch continuing from where the last ended.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Controls : MonoBehaviour
{
    public float moveSpeed = 3f;
    public LayerMask platformsLayerMask;
    private Rigidbody2D rigidbody2d;
    private BoxCollider2D boxCollider2d;
    private Touch tch;
    public Vector3 movement;
    /// <summary>
    /// Upgrades.RefreshUpgradeStatus rewrites this as 12 + 0.5 per jump level; it also sets how
    /// many platforms and wall segments each jump spawns.
    /// </summary>
    public static float jumpVelocity = 12f;
    public static bool alreadyJumped = false;
    public static bool canJump = false;
    public Text debugText;

    public Object platform;
    public static bool gotInControl = false;
    public float currentHeight = 2f;
    public RaycastHit2D[] res = new RaycastHit2D[1];

    /// <summary>
    /// Screen shown: 0 menu, 1 game, 2 shop, set by MenuBehav's buttons.
    /// </summary>
    public static int location = 0;

    public Object spikes;
    public float currentHeightSideS = 20f;

    void Awake()
    {
        BigOOF.canGetRekt = true;
        alreadyJumped = false;
        rigidbody2d = transform.GetComponent<Rigidbody2D>();
        boxCollider2d = transform.GetComponent<BoxCollider2D>();

        // After a death the reloaded scene builds its start here: 9 platforms from height 2 and
        // two wall batches, which at jumpVelocity 12 cover y 20 to 43.
        if (MenuBehav.alreadyDied == true)
        {
            for (int num = 0; num < 9; num++)
            {
                CreatePlatform();
            }
            GenerateSideSpikes();
            GenerateSideSpikes();
        }
    }

    void Start()
    {
        rigidbody2d = transform.GetComponent<Rigidbody2D>();
        boxCollider2d = transform.GetComponent<BoxCollider2D>();

        // Start runs after every Awake of the load, so this outlasts MenuBehav.Awake clearing
        // canJump and lets the player jump right after try again.
        if (MenuBehav.alreadyDied == true && location == 1)
        {
            rigidbody2d.constraints = RigidbodyConstraints2D.None;
            BigOOF.canGetRekt = true;
            canJump = true;
        }
    }

    void Update()
    {
        if (BigOOF.canGetRekt == true && canJump == true && alreadyJumped == true)
        {
            rigidbody2d.constraints = RigidbodyConstraints2D.None;
            movement = new Vector3(Input.acceleration.x, rigidbody2d.velocity.y/10, 0);
            MovementTouchScreen();
            MovementKeyboard();
        }
        else if (BigOOF.canGetRekt == true && canJump == true && alreadyJumped == false)
        {
            // Before the first jump x is frozen, so tilt can't slide the player off the start.
            rigidbody2d.constraints = RigidbodyConstraints2D.FreezePositionX;
            movement = new Vector3(Input.acceleration.x, rigidbody2d.velocity.y/10, 0);
            MovementTouchScreen();
            MovementKeyboard();
        }
        else
        {
            // Dead or off the game screen: the player is held in place.
            rigidbody2d.velocity = Vector2.zero;
            rigidbody2d.constraints = RigidbodyConstraints2D.FreezePosition;
        }
    }

    private bool IsGrounded()
    {
        return boxCollider2d.IsTouchingLayers(platformsLayerMask);
    }

    private void MovementTouchScreen()
    {
        // A default Touch has phase Began, so with no finger down the stationary test fails.
        tch = Input.touchCount > 0 ? Input.GetTouch(0) : new Touch();
        if (IsGrounded() && tch.phase == TouchPhase.Stationary)
        {
            alreadyJumped = true;
            rigidbody2d.velocity = new Vector2(rigidbody2d.velocity.x, jumpVelocity);
            CreatePlatform();
            GenerateSideSpikes();
        }
        // Tilt sets horizontal speed, a full tilt of 1 giving 9 at moveSpeed 3; MovementKeyboard
        // runs after this, so arrow keys override it.
        rigidbody2d.velocity = new Vector2(Input.acceleration.x * moveSpeed * 3, rigidbody2d.velocity.y);
    }

    private void MovementKeyboard()
    {
        // Jumps only on the frame a click or up arrow is pressed, and only while grounded.
        if (IsGrounded() && Input.GetKeyDown(KeyCode.Mouse0) || IsGrounded() && Input.GetKeyDown(KeyCode.UpArrow))
        {
            alreadyJumped = true;
            rigidbody2d.velocity = new Vector2(rigidbody2d.velocity.x, jumpVelocity);
            CreatePlatform();
            GenerateSideSpikes();
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            rigidbody2d.velocity = new Vector2(-moveSpeed, rigidbody2d.velocity.y);
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            rigidbody2d.velocity = new Vector2(moveSpeed, rigidbody2d.velocity.y);
        }
    }

    public void CreatePlatform()
    {
        // The first batch on the game screen continues above the platforms the menu built, read
        // from MenuBehav.curHeight; gotInControl is static and nothing here clears it, so this
        // hand-off happens once.
        if (location == 1 && gotInControl == false && MenuBehav.alreadyDied == false)
        {
            gotInControl = true;
            currentHeight = MenuBehav.curHeight;
        }
        // jumpVelocity 12 gives 4 platforms per jump.
        for (int num = 0; num < Mathf.RoundToInt(jumpVelocity/3); num++)
        {
            float xCoord = Random.Range(-2f, 2f);
            float yCoord = Random.Range(currentHeight + 2f, currentHeight + 3.5f);
            // Same as setting currentHeight to yCoord, so each platform lands 2 to 3.5 above the
            // one before; from 2 the next is between 4 and 5.5.
            currentHeight += yCoord - currentHeight;
            Instantiate(platform, new Vector3(xCoord, yCoord), Quaternion.identity);
        }
    }


    public void GenerateSideSpikes()
    {
        // round(jumpVelocity) segments, one unit apart, from where the last batch stopped; at 12
        // the first batch covers 20 to 31 and the next starts at 32.
        for (int num = 0; num < Mathf.RoundToInt(jumpVelocity); num++)
        {
            Vector3 position = new Vector3(0, currentHeightSideS);
            Instantiate(spikes, position, Quaternion.identity);
            currentHeightSideS += 1f;
        }
    }
}
