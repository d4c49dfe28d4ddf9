/*
 * Builds a C#-like class listing from a player's build. The header names the current class, or
 * Object when there is none, followed by each interface. Below it come a stat comment line, the
 * active passives, one method per interface slot and one override method per override entry. Only
 * PlayerBuild and CompiledStats are read, and the finished string is returned.
 */
using System.Text;
using UnityEngine;

/// <summary>
/// Generates human-readable pseudo-code from a compiled build.
/// Shown on the player death screen as their "source code".
/// </summary>
public static class PseudoCodeGenerator
{
    /// <summary>
    /// Generates the full class pseudo-code for a completed run.
    /// </summary>
    public static string Generate(PlayerBuild build, CompiledStats stats)
    {
        var sb = new StringBuilder();

        // Example: class Mage with one slot whose interface is IDash gives "class Player : Mage,
        // IDash".
        sb.Append("class Player : ");

        if (build.currentClass != null)
        {
            sb.Append(build.currentClass.ClassName);
        }
        else
        {
            sb.Append("Object");
        }

        // The separator is written before each name, so none trails. Each slot's
        // interfaceDefinition is dereferenced without a null check, both here and below.
        foreach (var slot in build.interfaceSlots)
        {
            sb.Append(", ");
            sb.Append(slot.interfaceDefinition.InterfaceName);
        }

        sb.AppendLine();
        sb.AppendLine("{");

        // Stat overview comment
        sb.AppendLine($"    // HP: {stats.hp}  |  Speed: {stats.speed:F1}  |  Dmg: {stats.damage}");

        // Passives
        if (stats.activePassives.Count > 0)
        {
            sb.AppendLine();
            sb.AppendLine("    // Passives:");
            foreach (var passive in stats.activePassives)
            {
                sb.AppendLine($"    // {passive.Name}");
            }
        }

        // Interface implementations
        if (build.interfaceSlots.Count > 0)
        {
            sb.AppendLine();
            foreach (var slot in build.interfaceSlots)
            {
                string method = slot.interfaceDefinition.MethodName;
                // A slot with no active implementation still gets a method, with a placeholder
                // comment as its body.
                string line = slot.activeImplementation != null
                    ? slot.activeImplementation.PseudoCodeLine
                    : "/* not implemented */";

                sb.AppendLine($"    void {method}()");
                // Doubled braces in an interpolated string emit a literal brace.
                sb.AppendLine($"    {{");
                sb.AppendLine($"        {line}");
                sb.AppendLine($"    }}");
                sb.AppendLine();
            }
        }

        // Overrides
        if (build.overrides.Count > 0)
        {
            // The key supplies the method name and the value supplies the body line. Methods
            // appear in the enumeration order of build.overrides.
            foreach (var kvp in build.overrides)
            {
                sb.AppendLine($"    override void {kvp.Key.MethodName}()");
                sb.AppendLine($"    {{");
                sb.AppendLine($"        {kvp.Value.PseudoCodeLine}");
                sb.AppendLine($"    }}");
                sb.AppendLine();
            }
        }

        // Append rather than AppendLine, so the result has no trailing newline.
        sb.Append("}");
        return sb.ToString();
    }
}
