/*
 * Shows one popup or modal at a time. Each Add method wraps its arguments in a QueuedPopup, which
 * opens at once when nothing is open and otherwise waits in a FIFO queue. Popup.OnPopupClosed and
 * Modal.OnModalClosed both call popupClosed, which clears the open flag and opens the next queued
 * entry, so the queue drains one item per close.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupManager : MonoBehaviour
{
    [SerializeField] private GenericPopup _genericPopupPrefab;
    [SerializeField] private TutorialPopup _tutorialPopupPrefab;

    [SerializeField] private LevelUpPopup _levelUpPopupPrefab;
    [SerializeField] private YesNoModal _yesNoModalPrefab;
    [SerializeField] private QuantityModal _quantityModalPrefab;

    private Queue<QueuedPopup> _queue = new Queue<QueuedPopup>();

    /// <summary>
    /// True from openPopup until a close event arrives; this flag alone decides whether a new entry
    /// waits.
    /// </summary>
    private bool _popupOpened = false;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    #region OnEnable/OnDisable

    private void OnEnable() {
        // Both events are static, so a Popup or Modal closing anywhere in the scene counts as the
        // current one closing.
        Popup.OnPopupClosed += popupClosed;
        Modal.OnModalClosed += popupClosed;
    }

    private void OnDisable() {
        Popup.OnPopupClosed -= popupClosed;
        Modal.OnModalClosed -= popupClosed;
    }

    #endregion OnEnable/OnDisable

    #region Add Popups to a Queue

    public void AddLevelUpPopup(string description, string extraInfo)
    {
        // The title is fixed for level-up popups; extraInfo carries the level text as a string.
        QueuedPopup queuedPopup = new QueuedPopup(
            PopupType.LevelUpPopup,
            "Level UP",
            description,
            extraInfo,
            null
        );
        addPopup(queuedPopup);
    }

    public void AddGenericPopup(string title, string description)
    {
        QueuedPopup queuedPopup = new QueuedPopup(
            PopupType.GenericPopup,
            title,
            description,
            null,
            null
        );
        addPopup(queuedPopup);
    }

    public void AddTutorialPopup(string title, string description)
    {
        QueuedPopup queuedPopup = new QueuedPopup(
            PopupType.TutorialPopup,
            title,
            description,
            null,
            null
        );
        addPopup(queuedPopup);
    }

    public void AddYesNoModal(UnityEngine.Events.UnityAction<object> onConfirmAction, string title, string description, string extraInfo)
    {
        QueuedPopup queuedPopup = new QueuedPopup(
            PopupType.YesNoModal,
            title,
            description,
            extraInfo,
            onConfirmAction
        );
        addPopup(queuedPopup);
    }

    public void AddQuantityModal(UnityEngine.Events.UnityAction<object> onConfirmAction, string title, string description, int totalQuantity)
    {
        // totalQuantity is boxed into extraInfo; openPopup unboxes it with (int), which needs an
        // int stored there.
        QueuedPopup queuedPopup = new QueuedPopup(
            PopupType.QuantityModal,
            title,
            description,
            totalQuantity,
            onConfirmAction
        );
        addPopup(queuedPopup);
    }

    #endregion Add Popups to a Queue

    private void addPopup(QueuedPopup queuedPopup)
    {
        if(!_popupOpened)
        {
            openPopup(queuedPopup);
        } else {
            _queue.Enqueue(queuedPopup);
        }
    }

    private void openPopup(QueuedPopup queuedPopup)
    {
        // Each case casts _extraInfo back to the type its Add method stored: string for level-up
        // and yes/no, int for quantity. A null cast to string passes.
        switch (queuedPopup._popupType)
        {
            case PopupType.GenericPopup:
                // Instances are created as children of this manager's transform.
                GenericPopup genericPopup = Instantiate(_genericPopupPrefab, transform);
                genericPopup.Initialize(queuedPopup._title, queuedPopup._description);
                break;
            case PopupType.TutorialPopup:
                TutorialPopup tutorialPopup = Instantiate(_tutorialPopupPrefab, transform);
                tutorialPopup.Initialize(queuedPopup._title, queuedPopup._description);
                break;
            case PopupType.LevelUpPopup:
                LevelUpPopup levelUpPopup = Instantiate(_levelUpPopupPrefab, transform);
                levelUpPopup.Initialize(queuedPopup._description, (string) queuedPopup._extraInfo);
                break;
            case PopupType.YesNoModal:
                YesNoModal yesNoModal = Instantiate(_yesNoModalPrefab, transform);
                yesNoModal.Initialize(queuedPopup._onConfirmAction, queuedPopup._title, queuedPopup._description, (string) queuedPopup._extraInfo);
                break;
            case PopupType.QuantityModal:
                QuantityModal quantityModal = Instantiate(_quantityModalPrefab, transform);
                quantityModal.Initialize(queuedPopup._onConfirmAction, queuedPopup._title, queuedPopup._description, (int) queuedPopup._extraInfo);
                break;
        }

        _popupOpened = true;
        Debug.Log("PopupManager: Popup opened");
    }

    private void popupClosed()
    {
        _popupOpened = false;
        Debug.Log("PopupManager: Popup closed");

        // Opens one entry per close; for example, three adds made while a popup is open wait and
        // then open one after another as each closes.
        if (_queue.Count > 0)
        {
            openPopup(_queue.Dequeue());
        }
    }
}
