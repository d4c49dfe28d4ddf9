/// <summary>
/// Contract for objects whose health can be raised by a given amount.
/// </summary>
public interface IHealable
{
    void Heal(int amount);
}
