/*
 * Singleton that finds every UIPanel under the root, indexes each by its concrete type, and drives
 * panels by type. Init must run after Awake has set Instance and before any lookup, or every call
 * finds nothing. Push and Pop keep a navigation stack whose top panel is the one shown. The Show
 * and Hide helpers bypass that stack entirely.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance { get; private set; }

    private readonly Dictionary<System.Type, UIPanel>
        _panels = new();

    private readonly Stack
        <UIPanel> _navigationStack = new();

    private void Awake() => Instance = this;

    public void Init()
    {
        // Inactive objects are searched too. Two panels of the same concrete type share one key,
        // so the last one found replaces the earlier one.
        foreach (var panel in
            transform.root
            .GetComponentsInChildren
            <UIPanel>(true))
            _panels[panel.GetType()] = panel;
    }

    /// <summary>
    /// Returns null when no panel of that type was registered.
    /// </summary>
    public T Get<T>()
        where T : UIPanel
    {
        _panels.TryGetValue(
            typeof(T), out var panel);

        return panel as T;
    }

    public void Show<T>()
        where T : UIPanel
    {
        if (_panels.TryGetValue(
            typeof(T), out var panel))
            panel.Show();
    }

    public void Hide<T>()
        where T : UIPanel
    {
        if (_panels.TryGetValue(
            typeof(T), out var panel))
            panel.Hide();
    }

    public void ShowInstant<T>()
        where T : UIPanel
    {
        if (_panels.TryGetValue(
            typeof(T), out var panel))
            panel.ShowInstant();
    }

    public void HideInstant<T>()
        where T : UIPanel
    {
        if (_panels.TryGetValue(
            typeof(T), out var panel))
            panel.HideInstant();
    }

    public void Push<T>()
        where T : UIPanel
    {
        if (!_panels.TryGetValue(
            typeof(T), out var panel))
            return;

        if (_navigationStack.Count > 0)
        {
            var current =
                _navigationStack.Peek();

            // Pushing the panel already on top skips hiding it but still stacks it a second time,
            // so one Pop hides it and then shows it again from the entry below.
            if (current != panel)
                current.Hide();
        }

        _navigationStack.Push(panel);
        panel.Show();
    }

    public void Pop()
    {
        if (_navigationStack.Count == 0)
            return;

        var top = _navigationStack.Pop();
        top.Hide();

        if (_navigationStack.Count > 0)
            _navigationStack.Peek().Show();
    }

    public void ClearStack()
    {
        while (_navigationStack.Count > 0)
            _navigationStack.Pop()
                .HideInstant();
    }

    public void HideAll()
    {
        foreach (var panel in
            _panels.Values)
            panel.HideInstant();

        _navigationStack.Clear();
    }

    public IEnumerable<UIPanel>
        AllPanels => _panels.Values;
}
