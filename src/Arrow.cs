/*
 * Points a UI arrow at a world target each frame. It rotates the pointer toward targetPos as seen
 * from the main camera. It then places the pointer at the target's screen position, clamped to a
 * border inset when the target is near or past a screen edge. The screen point comes from the main
 * camera and is mapped back to a position through uiCamera, which renders the pointer.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arrow : MonoBehaviour
{
    public Camera uiCamera;
    public Transform book;
    public Transform customer;
    private RectTransform pointerRectTransform;
    /// <summary>
    /// Set from book only in Awake, so later moves of the book do not move the target.
    /// </summary>
    public Vector3 targetPos;
    public float borderSize = 100f;

    private void Awake() {
        pointerRectTransform = transform.Find("Pointer").GetComponent<RectTransform>();
        targetPos = book.position;
    }
    // Start is called before the first frame update
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
        Vector3 fromPos = Camera.main.transform.position;
        // Zeroing z keeps the direction in the x-y plane.
        fromPos.z = 0f;
        Vector3 dir = (targetPos - fromPos).normalized;
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        // Atan2 returns -180 to 180; adding 360 maps this to 0 to 360, so a target straight below
        // (-90) becomes 270.
        if (angle < 0) angle += 360;
        
        pointerRectTransform.localEulerAngles = new Vector3(0, 0, angle);
        Vector3 targetPositionScreenPoint = Camera.main.WorldToScreenPoint(targetPos);
        bool isOffscreen = targetPositionScreenPoint.x <= borderSize || targetPositionScreenPoint.x >= Screen.width - borderSize || 
                            targetPositionScreenPoint.y <= borderSize || targetPositionScreenPoint.y >= Screen.height - borderSize;
        Debug.Log(isOffscreen.ToString() + " " + targetPositionScreenPoint.ToString());

        if(isOffscreen)
        {
            Vector3 cappedTargetPos = targetPositionScreenPoint;

            // On a 1920-wide screen with borderSize 100, a target at x 2500 is capped to 1820, and
            // one at x -50 becomes 100.
            if(cappedTargetPos.x <= borderSize)
                cappedTargetPos.x = borderSize;
            if(cappedTargetPos.y <= borderSize)
                cappedTargetPos.y = borderSize;
            
            if(cappedTargetPos.x >= Screen.width - borderSize)
                cappedTargetPos.x = Screen.width - borderSize;
            if(cappedTargetPos.y >= Screen.height - borderSize)
                cappedTargetPos.y = Screen.height - borderSize;


            Vector3 pointerWorldPos = uiCamera.ScreenToWorldPoint(cappedTargetPos);
            pointerRectTransform.position = pointerWorldPos;
            // Resets local z so the pointer stays on its canvas plane after the world-space
            // assignment.
            pointerRectTransform.localPosition = new Vector3(pointerRectTransform.localPosition.x, pointerRectTransform.localPosition.y, 0);
        }
        else
        {
            Vector3 pointerWorldPos = uiCamera.ScreenToWorldPoint(targetPositionScreenPoint);
            pointerRectTransform.position = pointerWorldPos;
            pointerRectTransform.localPosition = new Vector3(pointerRectTransform.localPosition.x, pointerRectTransform.localPosition.y, 0);
        }
    }
}
