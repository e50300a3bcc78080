/*
 * Enemy asset variant adding minimum and maximum inactive values.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Characters/Monstra")]
public class MonstrumSO : EnemySO
{
    public int minInactive;
    public int maxInactive;
}
