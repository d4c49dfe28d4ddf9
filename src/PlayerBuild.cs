/*
 * Holds one run's build: the chosen class, equipped interface slots with their implementations,
 * method overrides, and the content found so far that those are picked from. Clear empties all of
 * it except maxInterfaceSlots, which StartNewRun sets immediately afterwards.
 */
using System.Collections.Generic;

[System.Serializable]
public class PlayerBuild
{
    public ClassDefinition_SO currentClass;
    public List<InterfaceSlot> interfaceSlots = new List<InterfaceSlot>();
    /// <summary>
    /// Holds at most one override per method, because the method is the key.
    /// </summary>
    public Dictionary<VirtualMethodDefinition_SO, OverrideDefinition_SO> overrides = new Dictionary<VirtualMethodDefinition_SO, OverrideDefinition_SO>();

    public List<ClassDefinition_SO> foundClasses = new List<ClassDefinition_SO>();
    public List<InterfaceDefinition_SO> foundInterfaces = new List<InterfaceDefinition_SO>();
    public List<ImplementationDefinition_SO> foundImplementations = new List<ImplementationDefinition_SO>();
    public List<OverrideDefinition_SO> foundOverrides = new List<OverrideDefinition_SO>();

    /// <summary>
    /// Clear leaves this untouched; StartNewRun recomputes it from meta bonuses.
    /// </summary>
    public int maxInterfaceSlots = 2;

    public void Clear()
    {
        currentClass = null;
        interfaceSlots.Clear();
        overrides.Clear();
        foundClasses.Clear();
        foundInterfaces.Clear();
        foundImplementations.Clear();
        foundOverrides.Clear();
    }
}

/// <summary>
/// Mutable and shared by reference between the build and compiled snapshots, so changing its
/// implementation affects both.
/// </summary>
[System.Serializable]
public class InterfaceSlot
{
    public InterfaceDefinition_SO interfaceDefinition;
    public ImplementationDefinition_SO activeImplementation;

    public InterfaceSlot(InterfaceDefinition_SO iface, ImplementationDefinition_SO impl)
    {
        interfaceDefinition = iface;
        activeImplementation = impl;
    }
}
