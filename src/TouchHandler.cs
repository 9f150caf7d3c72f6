/*
 * Turns pointer presses on its UI element into shots. With ActionType set to Fire, each press
 * spawns a pooled click effect where the finger is and asks GameManager to fire. Drag and release
 * only track the latest pointer event, which is cleared on release.
 */
using AFramework;
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchHandler : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public enum TouchActionType
    {
        Fire
    }

    public TouchActionType ActionType;

    PointerEventData mCacheEvent;

    public void OnPointerDown(PointerEventData eventData)
    {
        mCacheEvent = eventData;

        switch (ActionType)
        {
            case TouchActionType.Fire:
                //Create effect
                var click = SingletonMono<PoolManager>.instance.GetClickEffect();
                // Projects the screen point to 5 units in front of the main camera.
                click.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(eventData.position.x, eventData.position.y, 5f));
                click.StartEffect();

                ManualSingletonMono<GameManager>.instance.RequestFireBullet();
                break;

            default:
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
