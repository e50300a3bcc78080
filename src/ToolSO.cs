/*
 * Tool item asset with a durability value and a usage sound clip returned by GetSound.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Items/Tools")]
public class ToolSO : ItemSO
{
    public int durability;
    [SerializeField]
    private AudioClip usageSound;
    public AudioClip GetSound() => usageSound;
}
