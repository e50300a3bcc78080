/*
 * Holds the arguments of one pending popup; setters are private, so the values stay as the
 * constructor set them. _extraInfo holds a string or a boxed int, depending on the popup type.
 */
using UnityEngine.Events;

public class QueuedPopup
{
    public PopupType _popupType { get; private set; }
    public UnityAction<object> _onConfirmAction { get; private set; }
    public string _title { get; private set; }
    public string _description { get; private set; }
    public object _extraInfo { get; private set; }
    
    public QueuedPopup(PopupType popupType, string title, string description, object extraInfo, UnityAction<object> onConfirmAction) {
        _popupType = popupType;
        _onConfirmAction = onConfirmAction;
        _title = title;
        _description = description;
        _extraInfo = extraInfo;
    }
}
