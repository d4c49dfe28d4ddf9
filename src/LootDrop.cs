/// <summary>
/// Bundles possible rewards: a class scroll, an interface, an implementation, an override item, and
/// heal and commit amounts.
/// </summary>
public struct LootDrop
{
    public ClassDefinition_SO classScroll;
    public InterfaceDefinition_SO interfaceContract;
    public ImplementationDefinition_SO implementation;
    public OverrideDefinition_SO overrideItem;
    public int healAmount;
    public int commitAmount;
}
