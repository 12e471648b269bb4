/*
 * Defines the selectable player abilities and a component that switches between them. Each ability
 * changes stats or components on the player object in Apply and undoes that in Remove, so the two
 * must run in pairs. AbilityManager keeps the abilities and their icons in two parallel lists,
 * filled by InitializeAbilityContainer, which must run before any other call. SetAbility removes
 * the current ability, hides its icon, applies the chosen one and shows its icon. IncrementAbility
 * and DecrementAbility wrap around the list and publish an AbilityChanged event with the new
 * index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Multiplies dashDuration by 0.5 and dashCooldown by 0.8, and Remove divides by the same factors;
/// for example, a cooldown of 1.0 becomes 0.8 and then returns to 1.0.
/// </summary>
public class dashFaster : Ability
{
    public float dashDistanceModifier = 0.5f;
    public float dashCooldownModifier = 0.8f;

    public dashFaster() {
        abilityName = "Shorter Dash";
    }
    
    public override void Apply(GameObject player)
    {
        player.GetComponent<PlayerStateMachine>().dashDuration *= dashDistanceModifier;
        player.GetComponent<PlayerStateMachine>().dashCooldown *= dashCooldownModifier;
    }

    public override void Remove(GameObject player)
    {
        player.GetComponent<PlayerStateMachine>().dashDuration /= dashDistanceModifier;
        player.GetComponent<PlayerStateMachine>().dashCooldown /= dashCooldownModifier;
    }

    public override string GetDescription()
    {
        // The benefit line and the drawback line are joined by a newline, each led by its sprite
        // tag from the base class.
        return positiveModifier + "-20% dash cooldown\n" + negativeModifier + "-50% dash distance";
    }
}

/// <summary>
/// Sets absolute values rather than scaling. Apply sets the scale to 1.2 on every axis and the y
/// position to 1.2, and Remove sets them back to 1, so a base scale of 1 is assumed.
/// </summary>
public class biggerModel : Ability {
    public float modelModifier = 1.2f;

    public biggerModel() {
        abilityName = "Bigger Player";
    }
    
    public override void Apply(GameObject player)
    {
        Transform playerTransform = player.GetComponent<Transform>();
        playerTransform.localScale = new Vector3(modelModifier, modelModifier, modelModifier);
        playerTransform.position = new Vector3(playerTransform.position.x, modelModifier, playerTransform.position.z);
    }

    public override void Remove(GameObject player)
    {
        Transform playerTransform = player.GetComponent<Transform>();
        playerTransform.localScale = new Vector3(1, 1, 1);
        playerTransform.position = new Vector3(playerTransform.position.x, 1, playerTransform.position.z);
    }

    public override string GetDescription()
    {
        return "+20% player size";
    }
}

public class smallerModel : Ability {
    public float modelModifier = 0.8f;

    public smallerModel() {
        abilityName = "Smaller Player";
    }
    
    /// <summary>
    /// Shrinks the player to 0.8 on every axis and adjusts child canvases and the mesh so they keep
    /// their apparent size and height.
    /// </summary>
    public override void Apply(GameObject player)
    {
        player.GetComponent<Transform>().localScale = new Vector3(modelModifier, modelModifier, modelModifier);
        // Dividing the canvases' scale and offset by 0.8 cancels the parent's 0.8 scale, so their
        // world size matches scale 1 (0.8 × 1.25 = 1).
        player.transform.Find("CustomizationCanvas").localScale /= modelModifier;
        player.transform.Find("CustomizationCanvas").localPosition /= modelModifier;
        player.transform.Find("DashIndicatorCanvas").localScale /= modelModifier;
        player.transform.Find("DashIndicatorCanvas").localPosition /= modelModifier;
        // The mesh is lifted 0.075 in world space and the collider center by 0.075 in local space;
        // Remove subtracts both.
        player.GetComponentInChildren<MeshRenderer>().transform.position += Vector3.up * 0.075f;
        player.GetComponent<BoxCollider>().center += Vector3.up * 0.075f;
    }

    public override void Remove(GameObject player)
    {
        player.GetComponentInChildren<MeshRenderer>().transform.position -= Vector3.up * 0.075f;
        player.GetComponent<Transform>().localScale = new Vector3(1, 1, 1);
        // Multiplying by 0.8 reverses the divisions made in Apply, after the player's scale has
        // been reset to 1.
        player.transform.Find("CustomizationCanvas").localScale *= modelModifier;
        player.transform.Find("CustomizationCanvas").localPosition *= modelModifier;
        player.transform.Find("DashIndicatorCanvas").localScale *= modelModifier;
        player.transform.Find("DashIndicatorCanvas").localPosition *= modelModifier;
        player.GetComponent<BoxCollider>().center -= Vector3.up * 0.075f;
    }
    
    public override string GetDescription()
    {
        return positiveModifier + "Easier to evade players/hazards\n" + negativeModifier + "Harder to hit other players";
    }
}

public class noTrail : Ability {
    public float followDistanceModifier = 0.5f;
    public float followSpeedModifier = 3f;
    public float speedModifier = 0.05f;

    public noTrail() {
        abilityName = "Stack Orders";
    }
    
    /// <summary>
    /// Apply and Remove only switch the Trail component's stackOnTop flag on and off.
    /// </summary>
    public override void Apply(GameObject player)
    {
        player.GetComponent<Trail>().stackOnTop = true;
    }

    public override void Remove(GameObject player)
    {
        player.GetComponent<Trail>().stackOnTop = false;
    }
    
    public override string GetDescription()
    {
        return positiveModifier + "Stack all orders on player\n" + negativeModifier + "Slower with more held orders";
    }
}

public class goldBuff : Ability {
    public float goldenModifier = 1.5f;
    public float otherModifier = 0.8f;
    
    public goldBuff() {
        abilityName = "Gold Hoarder";
    }
    
    /// <summary>
    /// Writes fixed values to the OrderCollector multipliers instead of multiplying, and Remove
    /// resets each one it set to 1. Because SetAbility always removes the old ability first,
    /// switching between score abilities leaves none of the previous values behind.
    /// </summary>
    public override void Apply(GameObject player)
    {
        player.GetComponent<OrderCollector>().goldenOrderModifier = goldenModifier;
        player.GetComponent<OrderCollector>().stolenOrderModifier = otherModifier;
        player.GetComponent<OrderCollector>().defaultOrderModifier = otherModifier;
    }

    public override void Remove(GameObject player)
    {
        player.GetComponent<OrderCollector>().goldenOrderModifier = 1;
        player.GetComponent<OrderCollector>().stolenOrderModifier = 1;
        player.GetComponent<OrderCollector>().defaultOrderModifier = 1;
    }
    
    public override string GetDescription()
    {
        return positiveModifier + "+50% golden order points\n" + negativeModifier + "-20% all other order points";
    }
}

public class thiefBuff : Ability {
    public float stolenModifier = 1.5f;
    public float otherModifier = 0.8f;
    
    public thiefBuff() {
        abilityName = "Kleptomaniac";
    }
    
    /// <summary>
    /// Raises the stolen-order multiplier to 1.5 and lowers the golden and default multipliers to
    /// 0.8.
    /// </summary>
    public override void Apply(GameObject player)
    {
        player.GetComponent<OrderCollector>().stolenOrderModifier = stolenModifier;
        player.GetComponent<OrderCollector>().goldenOrderModifier = otherModifier;
        player.GetComponent<OrderCollector>().defaultOrderModifier = otherModifier;
    }

    public override void Remove(GameObject player)
    {
        player.GetComponent<OrderCollector>().stolenOrderModifier = 1;
        player.GetComponent<OrderCollector>().defaultOrderModifier = 1;
        player.GetComponent<OrderCollector>().goldenOrderModifier = 1;
    }
    
    public override string GetDescription()
    {
        return positiveModifier + "+50% stolen order points\n" + negativeModifier + "-20% all other order points";
    }
}

public class tipBuff : Ability {
    public float tipModifier = 1.5f;
    public float otherModifier = 0.6f;
    
    public tipBuff() {
        abilityName = "Tip Solicitor";
    }
    
    /// <summary>
    /// Sets tipModifier to 1.5 and lowers the stolen, golden and default multipliers to 0.6.
    /// </summary>
    public override void Apply(GameObject player)
    {
        player.GetComponent<OrderCollector>().tipModifier = tipModifier;
        player.GetComponent<OrderCollector>().stolenOrderModifier = otherModifier;
        player.GetComponent<OrderCollector>().goldenOrderModifier = otherModifier;
        player.GetComponent<OrderCollector>().defaultOrderModifier = otherModifier;
    }

    public override void Remove(GameObject player)
    {
        player.GetComponent<OrderCollector>().tipModifier = 1;
        player.GetComponent<OrderCollector>().defaultOrderModifier = 1;
        player.GetComponent<OrderCollector>().goldenOrderModifier = 1;
        player.GetComponent<OrderCollector>().stolenOrderModifier = 1;
    }
    
    public override string GetDescription()
    {
        return positiveModifier + "+50% tip points\n" + negativeModifier + "-40% all other order points";
    }
}

public class oilSlick : Ability {
    public float dashCooldownModifier = 1.2f;

    public oilSlick() {
        abilityName = "Oil Slicker";
    }

    /// <summary>
    /// Turns on dropOil and multiplies dashCooldown by 1.2, which Remove undoes by division; for
    /// example, 0.8 becomes 0.96 and then returns to 0.8.
    /// </summary>
    public override void Apply(GameObject player)
    {
        player.GetComponent<PlayerStateMachine>().dropOil = true;
        player.GetComponent<PlayerStateMachine>().dashCooldown *= dashCooldownModifier;
    }

    public override void Remove(GameObject player)
    {
        player.GetComponent<PlayerStateMachine>().dropOil = false;
        player.GetComponent<PlayerStateMachine>().dashCooldown /= dashCooldownModifier;
    }

    public override string GetDescription()
    {
        return positiveModifier + "Spill oil during dash\n" + negativeModifier + "+20% dash cooldown";
    }
}

/// <summary>
/// Placeholder at list index 0. Its Apply and Remove do nothing, so the first SetAbility call has
/// no effect to undo.
/// </summary>
public class noAbility : Ability {
    public noAbility() {
        abilityName = "Default";
    }
    
    public override void Apply(GameObject player) {}

    public override void Remove(GameObject player) {}

    public override string GetDescription()
    {
        return "No bonus ability";
    }
}

public class AbilityManager : MonoBehaviour {
    
    
    /// <summary>
    /// One instance per ability, created along with the component and reused each time that ability
    /// is selected.
    /// </summary>
    dashFaster dashFasterAbility = new dashFaster();
    biggerModel biggerModelAbility = new biggerModel();
    smallerModel smallerModelAbility = new smallerModel();
    noTrail noTrailAbility = new noTrail();
    goldBuff goldBuffAbility = new goldBuff();
    thiefBuff thiefBuffAbility = new thiefBuff();
    tipBuff tipBuffAbility = new tipBuff();
    oilSlick oilSlickAbility = new oilSlick();
    noAbility nothingAbility = new noAbility();

    /// <summary>
    /// Index into both lists for the ability currently applied. It starts at 0, the empty ability,
    /// before initialization.
    /// </summary>
    private int abilityIndex;
    private GameObject player;
    
    private List<Ability> abilities = new List<Ability>();
    /// <summary>
    /// Kept parallel with abilities: entry i in each list belongs to the same ability, because both
    /// are filled in pairs.
    /// </summary>
    private List<Image> abilityImages = new List<Image>();

    public bool increment, decrement, apply;
    private bool prevApply;
    
    [SerializeField] private Image nothingImage;
    [SerializeField] private Image dashFasterImage;
    [SerializeField] private Image biggerModelImage;
    [SerializeField] private Image smallerModelImage;
    [SerializeField] private Image noTrailImage;
    [SerializeField] private Image goldBuffImage;
    [SerializeField] private Image thiefBuffImage;
    [SerializeField] private Image tipBuffImage;
    [SerializeField] private Image oilSlickImage;

    void Update() {
    }

    public void InitializeAbilityContainer(int defaultAbility) {
        
        // get reference to our player
        player = transform.root.gameObject;
        
        // The order of these pairs sets the indices used by SetAbility, defaultAbility and
        // AbilityChanged: 0 none, 1 dash, 2 smaller, 3 stack, 4 gold, 5 thief, 6 tip, 7 oil.
        abilities.Add(nothingAbility);
        abilityImages.Add(nothingImage);
        
        abilities.Add(dashFasterAbility);
        abilityImages.Add(dashFasterImage);
        
        abilities.Add(smallerModelAbility);
        abilityImages.Add(smallerModelImage);
        
        abilities.Add(noTrailAbility);
        abilityImages.Add(noTrailImage);
        
        abilities.Add(goldBuffAbility);
        abilityImages.Add(goldBuffImage);
        
        abilities.Add(thiefBuffAbility);
        abilityImages.Add(thiefBuffImage);
        
        abilities.Add(tipBuffAbility);
        abilityImages.Add(tipBuffImage);
        
        abilities.Add(oilSlickAbility);
        abilityImages.Add(oilSlickImage);

        // abilityIndex is still 0 here, so SetAbility removes the empty ability and hides the none
        // icon before applying defaultAbility. defaultAbility must be between 0 and 7.
        SetAbility(defaultAbility);
    }

    public void IncrementAbility() {
        // Wraps at the end of the list: with 8 entries, index 7 gives (7 + 1) % 8 = 0.
        int nextAbility = (abilityIndex + 1) % abilities.Count;
        SetAbility(nextAbility);
        // Published after the change takes effect, carrying this object and the new index.
        EventBus.Publish(new AbilityChanged(gameObject, nextAbility));
    }
    
    public void DecrementAbility() {
        // Adding Count keeps the operand non-negative, because C# % keeps the sign of the
        // dividend. Index 0 gives (0 - 1 + 8) % 8 = 7 rather than -1.
        int nextAbility = (abilityIndex - 1 + abilities.Count) % abilities.Count;
        SetAbility(nextAbility);
        EventBus.Publish(new AbilityChanged(gameObject, nextAbility));
    }

    /// <summary>
    /// The old ability's Remove must run before the new Apply, because several abilities write the
    /// same fields. Passing the current index removes the ability and applies it again. The index
    /// must lie within the lists.
    /// </summary>
    public void SetAbility(int index) {
        abilities[abilityIndex].Remove(player);
        abilityImages[abilityIndex].enabled = false;
        abilities[index].Apply(player);
        abilityImages[index].enabled = true;
        abilityIndex = index;
    }

    public string GetCurrentAbilityDescription() {
        return abilities[abilityIndex].GetDescription();
    }

    public string GetCurrentAbilityName() {
        // ToString on Ability returns its abilityName.
        return abilities[abilityIndex].ToString();
    }
}
