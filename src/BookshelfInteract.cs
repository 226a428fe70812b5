/*
 * Lets the player take one book from a shelf. Interact sets PlayerInventory.hasBook, which NPC
 * clears when the book is handed over. A prompt icon shows while the Player-tagged collider is in
 * range.
 */
using UnityEngine;

public class BookshelfInteract : MonoBehaviour, Interactable
{
    public GameObject icon;
    private PlayerInventory playerInventory;

    private void Awake()
    {
        if (icon != null)
        {
            icon.SetActive(false);
        }

        playerInventory = FindObjectOfType<PlayerInventory>();
        if (playerInventory == null)
        {
            Debug.LogError("BookshelfInteract: No PlayerInventory found. Add PlayerInventory to the Player.");
        }
    }

    public void Interact()
    {
        if (playerInventory == null)
        {
            return;
        }

        // Only one book can be carried, so a second pick-up is refused until hasBook is cleared.
        if (playerInventory.hasBook)
        {
            Debug.Log("Bookshelf: You already have a book.");
            return;
        }

        playerInventory.hasBook = true;
        Debug.Log("Bookshelf: Book picked up!");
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
}
