/*
 * Editor panel that shows pseudo code, a class dropdown, computed stats and compile and close
 * buttons. It turns widget events into its own C# events for a controller to handle. The
 * controller pushes content in through the Set methods and listens to ClassSelected and
 * CompileClicked. Closing needs no listener because the panel hides itself.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CodeEditorUI : UIPanel
{
    [Header("Pseudo Code")]
    [SerializeField] private TMP_Text _pseudoCodeText;

    [Header("Class Selection")]
    [SerializeField] private TMP_Dropdown _classDropdown;

    [Header("Slots")]
    [SerializeField] private Transform _interfaceSlotsContainer;
    [SerializeField] private Transform _overrideSlotsContainer;

    [Header("Stats")]
    [SerializeField] private TMP_Text _statsText;

    [Header("Actions")]
    [SerializeField] private Button _compileButton;
    [SerializeField] private Button _closeButton;

    public event Action<int> ClassSelected;
    public event Action CompileClicked;

    protected override void Awake()
    {
        base.Awake();

        // Forwards the chosen dropdown index; the ?. makes the call do nothing when no listener is
        // attached.
        _classDropdown.onValueChanged.AddListener(i => ClassSelected?.Invoke(i));
        _compileButton.onClick.AddListener(() => CompileClicked?.Invoke());
        _closeButton.onClick.AddListener(() => Hide());
    }

    public void SetPseudoCode(string code)
    {
        _pseudoCodeText.text = code;
    }

    public void SetAvailableClasses(List<string> names, int currentIndex)
    {
        _classDropdown.ClearOptions();
        _classDropdown.AddOptions(names);
        // Sets the selection without firing onValueChanged, so refilling the list does not raise
        // ClassSelected back to the controller.
        _classDropdown.SetValueWithoutNotify(currentIndex);
    }

    public void SetStats(int hp, float speed, int dmg)
    {
        // Example: hp 120, speed 5, dmg 8 gives HP: 120  |  Speed: 5.0  |  Dmg: 8, with speed
        // always shown to one decimal.
        _statsText.text = $"HP: {hp}  |  Speed: {speed:F1}  |  Dmg: {dmg}";
    }

    public void SetReadOnly(bool readOnly)
    {
        _classDropdown.interactable = !readOnly;
        // Read-only mode hides the compile button entirely rather than greying it out.
        _compileButton.gameObject.SetActive(!readOnly);
    }
}
