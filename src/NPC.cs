/*
 * Walks a customer along Waypoints.points with its Rigidbody2D and waits at the last waypoint
 * until the player hands over a book. It then walks the same path back to the first waypoint and
 * removes itself. Taking the book clears PlayerInventory.hasBook and adds a random person from
 * HoldingData to NotebookInteractScreen's borrowed list. The state field starts as Moving and
 * controls both movement and interaction.
 */
using UnityEngine;

public class NPC : MonoBehaviour, Interactable
{
    public float speed = 10f;
    public float reachDistance = 0.4f;

    public GameObject icon;

    public System.Action<NPC> OnNpcFinished; //notify Library Scene for NPC delete

    private Transform target;
    private int waypointIndex;
    /// <summary>
    /// Step added to waypointIndex on each arrival; it flips to -1 once the book is delivered.
    /// </summary>
    private int direction = 1;

    private enum State { Moving, WaitingForBook, ReadyToLeave }
    private State state;

    private PlayerInventory playerInventory;

    public Human humanData;

    public GameObject notebookRef;
    private NotebookInteractScreen interactScreen;
    
    private Animator animator;
    private Rigidbody2D rb;

    private void Awake()
    {
        if (icon != null)
        {
            icon.SetActive(false);
        }

        playerInventory = FindObjectOfType<PlayerInventory>();
        animator = GetComponent<Animator>();
        rb = GetComponent<Rigidbody2D>();
    }

    private void Start()
    {
        waypointIndex = 0;
        direction = 1; // 1 Forward || -1 Backward
        target = Waypoints.points[waypointIndex];
    }

    private void Update()
    {
        
    }

    private void FixedUpdate()
    {
        if (state == State.Moving)
        {
            Vector2 dir = (target.position - transform.position).normalized;
            float distance = Vector2.Distance(target.position, transform.position);

            // Set on each physics step while Moving; it is not reset when the target changes, only
            // when waiting starts.
            rb.velocity = dir * speed;

            if (distance <= reachDistance)
            {
                // The animator gets the heading only at the moment a waypoint is reached.
                animator.SetFloat(AnimationStrings.xSpeed, dir.x);
                animator.SetFloat(AnimationStrings.ySpeed, dir.y);
                AdvanceWaypointOrWait();
            }
        }
    }

    void AdvanceWaypointOrWait()
    {
        // With 5 waypoints, going forward visits 0 to 4 and waits at 4; going back visits 4 down
        // to 0 and ends at 0.
        int lastIndex = Waypoints.points.Length - 1;

        //enter library is last waypoint
        if (direction == 1 && waypointIndex >= lastIndex)
        {
            state = State.WaitingForBook;
            Debug.Log("NPC: Waiting for book.");
            rb.velocity = Vector2.zero;
            return;
        }

        //return OUTSIDE - first waypoint
        if (direction == -1 && waypointIndex <= 0)
        {
            EndPath();
            return;
        }

        
        waypointIndex += direction;
        target = Waypoints.points[waypointIndex];
    }

    public void Interact()
    {
        
        if (state != State.WaitingForBook)
        {
            return;
        }
        if (!playerInventory.hasBook)
        {
            Debug.Log("NPC: Bring me a book!");
            return;
        }
        else
        {
            playerInventory.hasBook = false;
        }

        state = State.Moving;
        direction = -1;
        // Retargets the current last waypoint, so on the next arrival the backward walk continues
        // from index lastIndex - 1.
        target = Waypoints.points[waypointIndex];

        if (icon != null)
        {
            icon.SetActive(false);
        }
        Debug.Log("NPC: Thank you! Leaving now.");

        interactScreen = NotebookInteractScreen.instance;
        // AllPeople rebuilds the roster, so the chosen Human is a new object.
        humanData = HoldingData.AllPeople().list[Random.Range(0, HoldingData.AllPeople().list.Count)];
        interactScreen.allBurrow.list.Add(humanData);
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        //show icon only when waiting for book and player near
        if (collision.CompareTag("Player") && state == State.WaitingForBook)
        {
            icon.SetActive(true);
        }
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            icon.SetActive(false);
        }
    }

    void EndPath()
    {
        //delete after leave
        OnNpcFinished?.Invoke(this);
        Destroy(gameObject);
    }
}
