/*
 * Lets the player leave for another scene only at night. It listens to Clock.TimeSectionChange to
 * set CanExit, and Interact saves the game before loading targetSceneName.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class DoorInteract : MonoBehaviour ,Interactable
{
    public GameObject icon;
    public bool CanExit;

    [Header("Scene")]
    public string targetSceneName = "OutsideScene";

    private void Awake()
    {
        if (icon != null)
        {
            icon.SetActive(false);
        }

        Clock.TimeSectionChange += OnTimeSectionChange;
    }

    private void OnDestroy()
    {
        // The event is static, so without this it would keep a reference to a destroyed door.
        Clock.TimeSectionChange -= OnTimeSectionChange;
    }

    public void Interact()
    {
        if (CanExit)
        {
            // Saving first means the next scene, which DataPersistenceManager reloads from the
            // file, sees the current state.
            DataPersistenceManager.instance.SaveGame();
            Debug.Log("Door: Going to scene " + targetSceneName);
            SceneManager.LoadScene(targetSceneName);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player") && icon != null)
        {
            icon.SetActive(true);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.CompareTag("Player") && icon != null)
        {
            icon.SetActive(false);
        }
    }

    public void OnTimeSectionChange(TimeSection timeSection)
    {
        CanExit = (timeSection == TimeSection.Night);
    }
}
