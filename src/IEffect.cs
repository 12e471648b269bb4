/// <summary>
/// An effect the rider's state machine turns on when a dash begins and off when it ends.
/// </summary>
public interface IEffect
{
    void StartEffect();
    void StopEffect();
}
