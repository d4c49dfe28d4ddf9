/*
 * Heads-up display for a run: a health bar and text, the current class name, a row of ability
 * slots, a commit counter and a floor label. Callers push each value in. Ability calls are routed
 * by index to AbilitySlotUI entries, and any index outside the serialized array is silently
 * ignored.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InGameHUD : UIPanel
{
    [Header("Health")]
    [SerializeField] private Image _hpFill;
    [SerializeField] private TMP_Text _hpText;

    [Header("Class")]
    [SerializeField] private TMP_Text _classNameText;

    [Header("Abilities")]
    [SerializeField] private AbilitySlotUI[] _abilitySlots;

    [Header("Info")]
    [SerializeField] private TMP_Text _commitCountText;
    [SerializeField] private TMP_Text _floorText;

    public void UpdateHP(int current, int max)
    {
        // A max of zero or less yields an empty bar instead of dividing by zero; otherwise 30 of
        // 120 gives a fill of 0.25. The Image keeps fillAmount within 0 to 1, so current above max
        // shows a full bar.
        _hpFill.fillAmount = max > 0 ? (float)current / max : 0f;
        _hpText.text = $"{current}/{max}";
    }

    public void SetClassName(string className)
    {
        _classNameText.text = className;
    }

    public void SetAbilitySlot(int index, Sprite icon, string keyHint)
    {
        // The bounds check means a caller with more abilities than slots gets no exception; the
        // extra abilities simply have no slot.
        if (index >= 0 && index < _abilitySlots.Length)
        {
            _abilitySlots[index].Set(icon, keyHint);
        }
    }

    public void SetAbilityCooldown(int index, float normalizedCooldown)
    {
        if (index >= 0 && index < _abilitySlots.Length)
        {
            _abilitySlots[index].SetCooldown(normalizedCooldown);
        }
    }

    public void ClearAbilitySlot(int index)
    {
        if (index >= 0 && index < _abilitySlots.Length)
        {
            _abilitySlots[index].Clear();
        }
    }

    public void SetCommitCount(int count)
    {
        _commitCountText.text = count.ToString();
    }

    public void SetFloorText(string text)
    {
        _floorText.text = text;
    }
}
