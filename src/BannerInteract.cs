/*
 * Shows a prompt icon while any collider overlaps this trigger. Interact activates the first child
 * of the NotebookInteractScreen object.
 */
using UnityEngine;

public class BannerInteract : MonoBehaviour, Interactable
{
    public GameObject icon;
    public GameObject screen;

    public Canvas canvas;

    private void Awake()
    {
        icon.SetActive(false);
        canvas = FindObjectOfType<Canvas>();
        // Looked up once in Awake, so a NotebookInteractScreen must already be present.
        screen = FindObjectOfType<NotebookInteractScreen>().transform.GetChild(0).gameObject;
        
    }
    public void Interact()
    {
        screen.SetActive(true);
        Debug.Log("Interacted");
    }
    void Start()
    {
    }

    void Update()
    {
        
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        icon.SetActive(true);
    }
    void OnTriggerExit2D(Collider2D collision)
    {
        icon.SetActive(false);
    }
}
