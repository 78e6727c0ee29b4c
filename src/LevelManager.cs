/*
 * Tracks XP and level. On a level-up it pauses the game and offers three abilities from the
 * learnable pool on buttons. Choosing one adds it to AbilityManager, binds the next key, removes
 * it from the pool and resumes time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
    public int maxXP;
    public int currentXP;
    public int level;
    public int maxLevel;
    public Slider xpBar;
    /// <summary>
    /// Read at index level minus two in ChooseAbility, so four keys cover the level-ups through
    /// level 5.
    /// </summary>
    private List<KeyCode>keyCodes = new()
        {KeyCode.Mouse1, KeyCode.Q, KeyCode.F, KeyCode.E };
    public AbilityManager abilityManager; 
    public ActiveAbility starter;
    public List<ActiveAbility> learnables;

    public TMPro.TextMeshProUGUI levelText;
    public Button abilityButton1;
    public Button abilityButton2;
    public Button abilityButton3;

    public TMPro.TextMeshProUGUI abilityText1;
    public TMPro.TextMeshProUGUI abilityText2;
    public TMPro.TextMeshProUGUI abilityText3;
    public TMPro.TextMeshProUGUI ability1Description;
    public TMPro.TextMeshProUGUI ability2Description;
    public TMPro.TextMeshProUGUI ability3Description;
    
    public GameObject levelUpPanel;

    private SoundManager soundManager;
    
    void Start()
    {
        currentXP = 0;
        level = 1;
        xpBar.maxValue = maxXP;
        levelText.text = level.ToString();
        
        soundManager = SoundManager.Instance;
        
        // AbilityManager.Awake has padded its slots before any Start runs, so the starter ability
        // takes slot 0.
        abilityManager.AddAbility(starter);
    }
    
    void Update()
    {
        // Levels up at most once per frame, and not while an offer is open; leftover XP triggers
        // another level once the ability is chosen.
        if(currentXP >= maxXP && !levelUpPanel.activeSelf)
        {
            if(level >= maxLevel)
            {
                currentXP = maxXP;
            }
            else
            {
                LevelUp();
            }
        }
        xpBar.value = currentXP;
    }

    void LevelUp()
    {
        Time.timeScale = 0;

        // The shuffle works on a copy, so the pool keeps its order; the pool needs at least three
        // entries for the picks below.
        var learnables = new List<ActiveAbility>(this.learnables);
        
        soundManager.LevelSound();
        
        // Fisher-Yates shuffle; the integer Random.Range excludes its upper bound, so j runs from
        // i to the last index.
        for (int i = 0; i < learnables.Count; i++)
        {
            int j = UnityEngine.Random.Range(i, learnables.Count);
            ActiveAbility temp = learnables[i];
            learnables[i] = learnables[j];
            learnables[j] = temp;
        }
        
        ActiveAbility ability1 = learnables[0];
        ActiveAbility ability2 = learnables[1];
        ActiveAbility ability3 = learnables[2];

        abilityText1.text = ability1.AbilityName;
        abilityText2.text = ability2.AbilityName;
        abilityText3.text = ability3.AbilityName;
        ability1Description.text = ability1.Tooltip;
        ability2Description.text = ability2.Tooltip;
        ability3Description.text = ability3.Tooltip;
        
        levelUpPanel.SetActive(true);

        // Clearing first drops the previous offer's handlers, so a click adds only the ability
        // shown now.
        abilityButton1.onClick.RemoveAllListeners();
        abilityButton1.onClick.AddListener(() => ChooseAbility(ability1));

        abilityButton2.onClick.RemoveAllListeners();
        abilityButton2.onClick.AddListener(() => ChooseAbility(ability2));

        abilityButton3.onClick.RemoveAllListeners();
        abilityButton3.onClick.AddListener(() => ChooseAbility(ability3));

        // Leftover XP carries over; for example, 130 XP with maxXP 100 leaves 30.
        currentXP -= maxXP;
        level++;
        levelText.text = level.ToString();
    }

    void ChooseAbility(ActiveAbility ability)
    {
        abilityManager.AddAbility(ability);
        // LevelUp has already raised the level, so the first choice, at level 2, gets keyCodes[0].
        // The key is written on the shared asset and read by AbilityManager every frame.
        ability.Key = keyCodes[level - 2];
        learnables.Remove(ability);

        levelUpPanel.SetActive(false);
        Time.timeScale = 1;
    }

    public void GainXp(int xp)
    {
        currentXP += xp;
    }
}
