/*
 * Two-step setup panel: the player first picks a class from one dropdown, then an implementation
 * from a second. Each step lives under its own root object, and ShowStep activates the matching
 * one. Show always restarts at the class step. The caller fills the options through the Set
 * methods and listens for ClassConfirmed and ImplementationConfirmed. Moving on to the
 * implementation step is left to the caller through ShowStep(1).
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InitialCompileUI : UIPanel
{
    [Header("Class Step")]
    [SerializeField] private GameObject _classStepRoot;
    [SerializeField] private TMP_Text _classPromptText;
    [SerializeField] private TMP_Dropdown _classDropdown;
    [SerializeField] private Button _classConfirmButton;

    [Header("Interface Step")]
    [SerializeField] private GameObject _interfaceStepRoot;
    [SerializeField] private TMP_Text _interfacePromptText;
    [SerializeField] private TMP_Dropdown _implDropdown;
    [SerializeField] private Button _implConfirmButton;

    public event Action<int> ClassConfirmed;
    public event Action<int> ImplementationConfirmed;

    protected override void Awake()
    {
        base.Awake();

        // The dropdown index is read at click time, so each event carries whatever option is
        // selected when the button is pressed.
        _classConfirmButton.onClick.AddListener(() => ClassConfirmed?.Invoke(_classDropdown.value));
        _implConfirmButton.onClick.AddListener(() => ImplementationConfirmed?.Invoke(_implDropdown.value));
    }

    public override void Show()
    {
        base.Show();
        ShowStep(0);
    }

    public void ShowStep(int step)
    {
        // Any step other than 0 or 1 hides both roots.
        _classStepRoot.SetActive(step == 0);
        _interfaceStepRoot.SetActive(step == 1);
    }

    public void SetClassOptions(string prompt, List<string> names)
    {
        _classPromptText.text = prompt;
        _classDropdown.ClearOptions();
        _classDropdown.AddOptions(names);
    }

    public void SetImplementationOptions(string prompt, List<string> names)
    {
        _interfacePromptText.text = prompt;
        _implDropdown.ClearOptions();
        _implDropdown.AddOptions(names);
    }
}
