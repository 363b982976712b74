/*
 * Links a ragdoll's shield and weapon so death handling can remove them.
 */
using UnityEngine;

public class ragdollWeapons : MonoBehaviour
{
    public GameObject shield, weapon;
}
