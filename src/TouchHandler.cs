/*
 * Handles pointer events from the EventSystem. A press on a Fire handler spawns a click effect at
 * the touch point and asks GameManager to fire a bullet. The latest pointer event is kept while
 * the pointer is down and cleared on release.
 */
using UnityEngine;
using UnityEngine.EventSystems;

using AFramework;

public class TouchHandler : MonoBehaviour , IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public enum TouchActionType
    {
        Fire
    }

    public TouchActionType ActionType;

    private PointerEventData mCacheEvent;

    public void OnPointerDown(PointerEventData eventData)
    {
        mCacheEvent = eventData;


        switch(ActionType)
        {
        case TouchActionType.Fire:

            PooledParticleObject obj = PoolManager.instance.GetClickEffect();
            // A z of 5 places the effect five world units in front of the main camera at the
            // touched screen point.
            obj.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 5.0f));
            obj.StartEffect();

            GameManager.instance.RequestFireBullet();
         break;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        mCacheEvent = eventData;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        mCacheEvent = null;
    }
}
