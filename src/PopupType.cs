/// <summary>
/// Five popup kinds, numbered 0 to 4 in the order listed.
/// </summary>
public enum PopupType
{
    GenericPopup,
    TutorialPopup,
    LevelUpPopup,
    YesNoModal,
    QuantityModal
}
