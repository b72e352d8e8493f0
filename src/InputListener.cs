/*
 * Extends the UGUI input field so outside code hears about focus changes: after the base select or
 * deselect handling runs, it invokes whichever of two stored callbacks has been registered.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;

///此类是为手机上弹出键盘占满屏幕下半部分添加的脚本 监听键盘输入
///此类需要挂曾到UGUI中的Inputfield组件上
public class InputListener : InputField
{
    /// <summary>
    /// Both callbacks stay null until RegisterSelectCallback is called, and a later call replaces
    /// the earlier pair rather than adding to it.
    /// </summary>
    CallbackOnChangeSelectInputField _selectCallback;

    CallbackOnChangeSelectInputField _deselectCallback;


    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);

        // The null check lets the field work when no listener was registered.
        if (_selectCallback != null)
        {
            _selectCallback();
        }
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);

        if (_deselectCallback != null)
        {
            _deselectCallback();
        }
    }

    /// <summary>
    /// 注册回调
    /// </summary>
    /// <param name="selectCallback">选中</param>
    /// <param name="deselectCallback">反选</param>
    public void RegisterSelectCallback(CallbackOnChangeSelectInputField selectCallback, CallbackOnChangeSelectInputField deselectCallback)
    {
        _selectCallback = selectCallback;
        _deselectCallback = deselectCallback;
    }
}
