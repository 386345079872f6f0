/*
 * Holds an enemy's display title and icon sprite for other components.
 */
using UnityEngine;

public class EnemyDescriptor : MonoBehaviour
{
    public string Title;
    public Sprite Icon;
}
