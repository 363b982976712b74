/*
 * Chest that may remove itself on wake according to a spawn chance. Otherwise it creates a HUD
 * label under HUDRoot that follows displayTextLookAt and links back to this chest through
 * chestUpdate.
 */
using UnityEngine;

[RequireComponent (typeof(Animator))]
[RequireComponent (typeof(BoxCollider))]

public class chest : MonoBehaviour
{
    public GameObject HUDtextPrefab;
    GameObject HUDchild;
    public Transform displayTextLookAt;
    public GameObject[] randomLootDrop;
    public Animator anim;
    public float randomSpawnChance = 1;
    public int amountDroppedMax = 1;

    void Awake()
    {
        // Random.value lies in 0..1, so a chance of 1 keeps the chest and 0.3 keeps it about 30%
        // of the time.
        if (Random.value > randomSpawnChance)
        {
            Destroy(gameObject);
            return;
        }

        addHUDText();
    }

    void addHUDText()
    {
        HUDchild = NGUITools.AddChild(HUDRoot.go, HUDtextPrefab);

        chestUpdate CU = HUDchild.GetComponentInChildren<chestUpdate>();
        CU.curChest = this;
        CU.connHUDchest = HUDchild;
        CU.connChest = transform;

        UIFollowTarget UIFT = HUDchild.AddComponent<UIFollowTarget>();
        UIFT.target = displayTextLookAt;
    }
}
