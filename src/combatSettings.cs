/*
 * Holds an AI's combat stats and grows them by level. At Start a non-player takes a level near the
 * player's, and its turn time gains one unit per ten levels. Curves from 1 at level 0 to a
 * randomized maximum at maxLevel give each level's stat gains. AddExperience turns experience into
 * a level through another curve, and LevelUp adds the gains while keeping the health percentage.
 */
using UnityEngine;

public class combatSettings : MonoBehaviour
{
    [HideInInspector]
    public int attackType;
    public GameObject[] combatFX;
    public string[] namesFX;

    [HideInInspector]
    public float selectedSpell;

    //Movement
    public float characterSpeed = 2.5f;
    public float meleeRange = 1.0f;
    public float spellRange = 3.0f;
    public float meleeDelay = 1.0f;
    public float spellDelay = 3.0f;
    public float itemDelay = 2.0f;

    //Stats
    public float Attack = 2f,
        Defense = 1f,
        Magic = 1.5f,
        Health = 10f;

    [HideInInspector]
    public float curMaxHealth;

    [HideInInspector]
    public float AttackBonus,
        DefenseBonus,
        MagicBonus;

    //Level
    [HideInInspector]
    public int Level = 1;

    public Vector2 randomLevelRange = new Vector2(0, 5);

    public AnimationCurve AttackMultiplier,
        DefenseMultiplier,
        MagicMultiplier,
        HealthMultiplier;

    //Experience
    [HideInInspector]
    public float experience = 1f;
    public float experienceGain = 3f;

    public AnimationCurve experienceCurve;
    float baseCombatTimer;

    public int maxLevel = 50;
    public float maxAttack = 10;
    public float maxDefense = 15;
    public float maxMagic = 15;
    public int maxHealth = 25;
    public int maxExperience = 500;
    public Vector2 randomizeFactor = new Vector2(0.75f, 1.25f);

    AI ai;

    void Start()
    {
        ai = gameObject.GetComponent<AI>();
        baseCombatTimer = ai.combatTimer;

        if (!ai.isPlayer && AI.playerAI)
        {
            // For player level 4 and range (0, 5), the floored offset is usually 0 to 4, giving 4
            // to 8, clamped to between 1 and 9.
            Level = (int)Mathf.Clamp(AI.playerAI.settings.Level + Mathf.FloorToInt(Random.Range(randomLevelRange.x, randomLevelRange.y)), 1, AI.playerAI.settings.Level + randomLevelRange.y);
        }
        // Level 25 adds floor(2.5) = 2 to the base turn time.
        ai.combatTimer = baseCombatTimer + Mathf.FloorToInt(Level / 10f);

        // The gain is 1 at level 0 and the stat maximum times a random 0.75 to 1.25 at maxLevel;
        // each stat gets its own random factor.
        AttackMultiplier = new AnimationCurve(new Keyframe(0, 1), new Keyframe(maxLevel, maxAttack * Random.Range(randomizeFactor.x, randomizeFactor.y)));
        DefenseMultiplier = new AnimationCurve(new Keyframe(0, 1), new Keyframe(maxLevel, maxDefense * Random.Range(randomizeFactor.x, randomizeFactor.y)));
        MagicMultiplier = new AnimationCurve(new Keyframe(0, 1), new Keyframe(maxLevel, maxMagic * Random.Range(randomizeFactor.x, randomizeFactor.y)));
        HealthMultiplier = new AnimationCurve(new Keyframe(0, 1), new Keyframe(maxLevel, maxHealth * Random.Range(randomizeFactor.x, randomizeFactor.y)));

        // Experience 0 maps to level 1 and maxExperience to maxLevel.
        experienceCurve = new AnimationCurve(new Keyframe(0, 1, 0.25f, 0.25f), new Keyframe(maxExperience, maxLevel));

        // Adds the gains for each level above 1, so level 3 adds Evaluate(2) and Evaluate(3);
        // curMaxHealth is set from the result below.
        for (float i = 2; i <= Level; i++)
        {
            Attack += AttackMultiplier.Evaluate(i);
            Defense += DefenseMultiplier.Evaluate(i);
            Magic += MagicMultiplier.Evaluate(i);
            Health += HealthMultiplier.Evaluate(i);
        }

        curMaxHealth = Health;
    }

    public void AddExperience(AI ai)
    {
        // Experience is never gained from the player itself.
        if (ai == AI.playerAI)
            return;

        experience += ai.settings.experienceGain;

        LevelUp();
    }

    void LevelUp()
    {
        // A curve value of 3.7 gives level 3, kept within 1..maxLevel.
        int newLevel = Mathf.Clamp(Mathf.FloorToInt(experienceCurve.Evaluate(experience)), 1, maxLevel);

        // The gains are evaluated once, at the new level.
        if (newLevel > Level)
        {
            if (UISettings.UIScript && !UISettings.UIScript.levelUI.activeSelf)
                StartCoroutine(UISettings.UIScript.showPanel(UISettings.UIScript.levelUI, 4));

            Level = newLevel;
            ai.combatTimer = baseCombatTimer + Mathf.FloorToInt(Level / 10f);

            // per is health as a percentage of the maximum, so 6 of 12 gives 50, and after the
            // maximum grows to 16, Health becomes 8.
            float per = (Health / (curMaxHealth / 100));

            Attack += AttackMultiplier.Evaluate(Level);
            Defense += DefenseMultiplier.Evaluate(Level);
            Magic += MagicMultiplier.Evaluate(Level);
            curMaxHealth += HealthMultiplier.Evaluate(Level);

            Health = ((curMaxHealth / 100) * per);
        }
    }
}
