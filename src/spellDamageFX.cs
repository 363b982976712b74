/*
 * Holds a magic attack damage value, defaulting to 1.
 */
using UnityEngine;

public class spellDamageFX : MonoBehaviour
{
    public float MagicAttackDamage = 1.0f;
}
