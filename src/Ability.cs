/*
 * Defines the shared shape of a player ability: effects applied to and removed from a player
 * object, plus a display name and description text.
 */
using UnityEngine;

public abstract class Ability
{
    protected string abilityName;
    /// <summary>
    /// Sprite tags placed in front of description lines, one marking a benefit and the other a
    /// drawback.
    /// </summary>
    protected string positiveModifier = "<sprite=0>";
    protected string negativeModifier = "<sprite=1>";

    public abstract void Apply(GameObject player);
    public abstract void Remove(GameObject player);
    public abstract string GetDescription();

    public override string ToString()
    {
        return abilityName;
    }
}
