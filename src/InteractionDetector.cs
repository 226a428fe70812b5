/*
 * Tracks the Interactable the player is overlapping and calls its Interact when the input action
 * is performed.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class InteractionDetector : MonoBehaviour
{
    private Interactable interactableInRange;

    public void onInteract(InputAction.CallbackContext context)
    {
        if (context.performed)
        {
            interactableInRange?.Interact();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.TryGetComponent(out Interactable interactable))
        {
            interactableInRange = interactable;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.TryGetComponent(out Interactable interactable))
        {
            // Clears only when leaving the tracked object, so leaving an older overlap does not
            // drop a newer one.
            if (interactable == interactableInRange)
            {
                interactableInRange = null;
            }
        }
    }
}
