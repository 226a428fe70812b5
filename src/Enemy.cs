/*
 * Patrols the shared Waypoints.points in a loop and ends the night when the player comes near.
 * Each frame it steps toward the current waypoint and moves to the next one on arrival. It also
 * checks a circle around itself for the player and loads loseSceneName on contact.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Enemy : MonoBehaviour
{
    [Header("Movement")]
    public float speed = 4f;
    public float reachDistance = 0.4f;

    [Header("Detection")]
    public float detectionRadius = 1.5f;
    public LayerMask playerLayer;

    public string loseSceneName = "LibraryScene";

    private Transform target;
    private int waypointIndex;
    void Start()
    {
        if (Waypoints.points == null || Waypoints.points.Length == 0)
        {
            Debug.LogError("Enemy: Waypoints.points is empty. Add a Waypoints object with children in the scene.");
            // Disabling stops Update, so Patrol never runs with a null target.
            enabled = false;
            return;
        }

        waypointIndex = 0;
        target = Waypoints.points[waypointIndex];
    }

    void Update()
    {
        Patrol();
        DetectPlayer();
    }

    void Patrol()
    {
        
        Vector3 dir = target.position - transform.position;
        // At speed 4 and 60 frames per second one step is about 0.067 units, well under
        // reachDistance 0.4, so a step never passes over the arrival check.
        transform.Translate(dir.normalized * speed * Time.deltaTime, Space.World);

        if (Vector3.Distance(transform.position, target.position) <= reachDistance)
        {
            GetNextWaypoint();
        }
    }

    void GetNextWaypoint()
    {
        waypointIndex++;

        if (waypointIndex >= Waypoints.points.Length)
        {
            // Wraps around: with 4 waypoints, index 4 goes back to 0.
            waypointIndex = 0;
        }

        target = Waypoints.points[waypointIndex];
    }

    void DetectPlayer()
    {
        Collider2D hit = Physics2D.OverlapCircle(transform.position, detectionRadius, playerLayer);

        if (hit != null && hit.CompareTag("Player"))
        {
            Debug.Log("Enemy: Player detected. You lose the night!");
            SceneManager.LoadScene(loseSceneName);
        }
    }
    private void OnDrawGizmosSelected()
    {   
        Gizmos.DrawWireSphere(transform.position, detectionRadius);
    }
}
