/*
 * Raises static Enabled and Disabled events when this object is activated or deactivated.
 */
using UnityEngine;
using UnityEngine.Events;

public class NotebookTrigger : MonoBehaviour
{
    public static UnityAction Enabled;
    public static UnityAction Disabled;
   private void OnEnable()
    {
        Enabled();
    }
    private void OnDisable()
    {
        Disabled();
    }
}
