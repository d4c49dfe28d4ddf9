/*
 * Drives one HUD ability slot: an icon, a key hint label and a cooldown overlay shown through its
 * fill amount. Both Set and Clear reset the overlay to empty, so a newly assigned or cleared slot
 * never shows a leftover cooldown.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AbilitySlotUI : MonoBehaviour
{
    [SerializeField] private Image _icon;
    [SerializeField] private Image _cooldownOverlay;
    [SerializeField] private TMP_Text _keyText;

    public void Set(Sprite icon, string key)
    {
        _icon.sprite = icon;
        // With no sprite the Image is switched off, so an empty slot shows nothing instead of a
        // plain white rectangle.
        _icon.enabled = icon != null;
        _keyText.text = key;
        _cooldownOverlay.fillAmount = 0f;
    }

    public void SetCooldown(float fill)
    {
        // Image keeps fillAmount within 0 to 1, so out-of-range values show as an empty or full
        // overlay.
        _cooldownOverlay.fillAmount = fill;
    }

    public void Clear()
    {
        _icon.sprite = null;
        _icon.enabled = false;
        _keyText.text = "";
        _cooldownOverlay.fillAmount = 0f;
    }
}
