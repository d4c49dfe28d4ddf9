/*
 * Tooltip panel that fills its two texts and appears or disappears at once, skipping the base
 * fade. While active, it follows the pointer each frame.
 */
using TMPro;
using UnityEngine;

public class TooltipUI : UIPanel
{
    [SerializeField] private TMP_Text _titleText;
    [SerializeField] private TMP_Text _descText;
    [SerializeField] private Vector2 _offset = new(15f, -15f);

    private RectTransform _rect;

    protected override void Awake()
    {
        base.Awake();
        _rect = GetComponent<RectTransform>();
    }

    public void Show(string title, string description)
    {
        _titleText.text = title;
        _descText.text = description;
        ShowInstant();
    }

    public override void Hide() => HideInstant();

    private void LateUpdate()
    {
        if (!IsActive) return;

        var mouse = UnityEngine.InputSystem.Mouse.current;
        if (mouse == null) return;

        // Pointer screen position plus the offset. With the default offset the tooltip sits 15
        // pixels right of the cursor and 15 below it.
        _rect.position = mouse.position.ReadValue() + _offset;
    }
}
