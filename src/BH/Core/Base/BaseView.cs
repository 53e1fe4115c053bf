using UnityEngine;
using UnityEngine.EventSystems;

namespace BH.Core.Base
{
    public delegate void ButtonEventHandler(GameObject btn, object sender);

    /// <summary>
    /// 界面基类：给按钮物体绑定点击、按下、抬起事件，回调带上按钮和sender。
    /// </summary>
    public class BaseView : MonoBehaviour
    {
        public void AddButtonEvent(GameObject btn, ButtonEventHandler handler, object sender = null)
        {
            ButtonEventListener.Get(btn).onClick += () => handler(btn, sender);
        }

        public void AddButtonPressDownEvent(GameObject btn, ButtonEventHandler handler, object sender = null)
        {
            ButtonEventListener.Get(btn).onDown += () => handler(btn, sender);
        }

        public void AddButtonPressUpEvent(GameObject btn, ButtonEventHandler handler, object sender = null)
        {
            ButtonEventListener.Get(btn).onUp += () => handler(btn, sender);
        }
    }

    /// <summary>
    /// 挂在按钮物体上，把指针事件转给绑定的回调
    /// </summary>
    public class ButtonEventListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
    {
        public System.Action onClick, onDown, onUp;

        public static ButtonEventListener Get(GameObject go)
        {
            ButtonEventListener listener = go.GetComponent<ButtonEventListener>();
            if (listener == null)
                listener = go.AddComponent<ButtonEventListener>();
            return listener;
        }

        public void OnPointerClick(PointerEventData eventData) { if (onClick != null) onClick(); }
        public void OnPointerDown(PointerEventData eventData) { if (onDown != null) onDown(); }
        public void OnPointerUp(PointerEventData eventData) { if (onUp != null) onUp(); }
    }
}
