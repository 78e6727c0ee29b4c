/*
 * Runs every player ability through a per-slot cycle of ready, casting, active and cooldown, using
 * parallel lists that share one slot index. AddAbility fills slots in order, first from the
 * serialized list in Awake and later from LevelManager. Update reads each slot's key and mana
 * cost, then counts its timers down. At each phase change it calls the ability's hooks, its hitbox
 * coroutine, PlayerMovement3D's freeze, facing and animation methods, and the UI cooldown overlay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AbilityManager : MonoBehaviour
{
    /// <summary>
    /// Index i here matches index i of every private list below and of both UI lists; an empty slot
    /// holds null.
    /// </summary>
    [SerializeField] private List<ActiveAbility> abilities;
    /// <summary>
    /// Per-slot countdowns in seconds; each is reloaded from the ability when its phase starts and
    /// then reduced by Time.deltaTime.
    /// </summary>
    private List<float> cooldownTimes = new();
    private List<float> activeTimes = new();
    private List<float> castTimes = new();
    enum AbilityState {
        ready,
        casting,
        active,
        cooldown,
    }
    private List<AbilityState> states = new();
    [SerializeField] private PlayerMovement3D playerMovement;
    public Player player;
    private List<GameObject> hitboxes = new();
    /// <summary>
    /// Awake does not pad these, so they need an entry for every slot that gets an ability.
    /// </summary>
    public List<Image> cooldownOverlays = new();
    public List<Image> abilityIcons = new();
    /// <summary>
    /// Next free slot; slots fill in order and are never freed, so no more than ten abilities fit.
    /// </summary>
    private int activeAbilities;

    /// <summary>
    /// Pads every parallel list to ten entries so AddAbility and Update can index slots 0 to 9
    /// directly; serialized abilities are then added back through AddAbility, so they take the first
    /// slots with their hitboxes and icons.
    /// </summary>
    private void Awake()
    {
        // Copied first because Clear empties the same serialized list these abilities are read
        // from.
        List<ActiveAbility> assigned = new(abilities);
        abilities.Clear();
        for (int i = 0; i < 10; i++)
        {
            abilities.Add(null);
            cooldownTimes.Add(0);
            activeTimes.Add(0);
            castTimes.Add(0);
            states.Add(AbilityState.ready);
            hitboxes.Add(null);
        }
        assigned.FindAll(ability => ability != null).ForEach(AddAbility);
    }
    void Start()
    {
        
    }

    /// <summary>
    /// A timer is checked before it is decremented, so a phase ends on the first frame after it
    /// reaches zero; for example, a 0.5 s cast at 60 fps switches to active on about frame 31.
    /// </summary>
    void Update()
    {

        for (int i = 0; i < 10; i++)
        {
            if (abilities[i] != null)
            {
                switch (states[i])
                {
                    case AbilityState.ready:
                        if (Input.GetKeyDown(abilities[i].Key))
                        {  
                            // Mana is taken when the key is pressed. With too little mana the
                            // press is ignored and the slot stays ready.
                            if(abilities[i].Cost <=  player.currentMana)
                            {
                                states[i] = AbilityState.casting;
                                player.currentMana -= abilities[i].Cost;
                                // The overlay stays full through casting and active, and drains
                                // only during cooldown.
                                cooldownOverlays[i].fillAmount = 1;
                                castTimes[i] = abilities[i].CastTime;
                                // Stops PlayerMovement3D from turning to the movement direction
                                // until 0.1 s after the cast ends, so the mouse facing set next
                                // holds.
                                playerMovement.mouseTime = abilities[i].CastTime + 0.1f;
                                playerMovement.MouseRotate();
                                playerMovement.StartAnim(abilities[i].CastTime);
                                if (abilities[i].freeze)
                                {
                                    playerMovement.Freeze();
                                }
                            }
                        }
                        break;
                    case AbilityState.casting:

                        if (castTimes[i] > 0)
                        {
                            castTimes[i] -= Time.deltaTime;
                        }
                        else
                        {
                            states[i] = AbilityState.active;
                            activeTimes[i] = abilities[i].ActiveTime;
                            if (hitboxes[i] != null)
                            {
                                // Runs on this MonoBehaviour because the ability is a
                                // ScriptableObject; the coroutine spreads the hitbox pulses over
                                // the active time just loaded.
                                StartCoroutine(abilities[i].HitboxFunction(abilities[i].hitboxCount, activeTimes[i],
                                    hitboxes[i]));
                            }
                            abilities[i].OnActivate();
                            // With freeze alone, movement is locked only while casting; with
                            // activeFreeze, Unfreeze waits until the active phase ends.
                            if (abilities[i].activeFreeze == false)
                            {
                                playerMovement.Unfreeze();
                            }
                            playerMovement.StopAnim();
                        }
                        break;
                    case AbilityState.active:

                        if (activeTimes[i] > 0)
                        {
                            activeTimes[i] -= Time.deltaTime;
                        }
                        else
                        {
                            states[i] = AbilityState.cooldown;
                            cooldownTimes[i] = abilities[i].CooldownTime;
                            // A non-null prefab means AddAbility created hitboxes[i]; hiding it
                            // here covers a pulse still shown when the active time runs out.
                            if (abilities[i].hitboxPrefab != null)
                            {
                                hitboxes[i].SetActive(false);
                            }
                            abilities[i].OnEnd();
                            if (abilities[i].activeFreeze)
                            {
                                playerMovement.Unfreeze();
                            }
                        }
                        break;
                    case AbilityState.cooldown:
                        if (cooldownTimes[i] > 0)
                        {
                            cooldownTimes[i] -= Time.deltaTime;
                            // This branch runs only if CooldownTime was positive, so the division
                            // is never by zero; for example, 3 s left of 4 gives a fill of 0.75.
                            cooldownOverlays[i].fillAmount = cooldownTimes[i] / abilities[i].CooldownTime;
                        }
                        else
                        {
                            states[i] = AbilityState.ready;
                            cooldownOverlays[i].fillAmount = 0;
                        }
                        break;
                }
            }
        }
    }

    /// <summary>
    /// The hitbox is parented to the player so it follows them. It starts hidden and is marked
    /// player-owned, so it damages only enemies.
    /// </summary>
    public void AddAbility(ActiveAbility ability)
    {
        if (ability.hitboxPrefab != null)
        {
            GameObject hitbox = Instantiate(ability.hitboxPrefab, player.transform);
            hitbox.SetActive(false);
            hitbox.GetComponent<Hitbox>().Initialize(ability.damage, true);
            hitboxes[activeAbilities] = hitbox;
        }
        
        cooldownTimes[activeAbilities] = ability.CooldownTime;
        activeTimes[activeAbilities] = ability.ActiveTime;
        castTimes[activeAbilities] = ability.CastTime;
        states[activeAbilities] = AbilityState.ready;
        
        abilities[activeAbilities] = ability;
        // abilityIcons is written at the same index, so that list must already be long enough.
        abilityIcons[activeAbilities].sprite = ability.abilityIcon;
        activeAbilities++;
    }
}
