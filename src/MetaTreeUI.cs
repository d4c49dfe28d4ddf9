/*
 * Shows the selected node of the meta tree and relays purchase clicks. Outside code calls
 * SelectNode to fill the detail panel and remember the index, DeselectNode to clear it, and
 * SetCommitCount for the balance. The purchase button reports the remembered index through
 * PurchaseClicked, and Back pops the navigation stack.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MetaTreeUI : UIPanel
{
    [Header("Tree")]
    [SerializeField] private Transform _nodesContainer;

    [Header("Selected Node")]
    [SerializeField] private GameObject _selectionPanel;
    [SerializeField] private TMP_Text _nodeNameText;
    [SerializeField] private TMP_Text _nodeDescText;
    [SerializeField] private TMP_Text _nodeCostText;
    [SerializeField] private Button _purchaseButton;

    [Header("Info")]
    [SerializeField] private TMP_Text _commitCountText;

    [Header("Navigation")]
    [SerializeField] private Button _backButton;

    public event Action<int> PurchaseClicked;

    /// <summary>
    /// Minus one means no node is selected, and the purchase listener checks for it, so a click
    /// with nothing selected raises no event.
    /// </summary>
    private int _selectedNodeIndex = -1;

    protected override void Awake()
    {
        base.Awake();

        _purchaseButton.onClick.AddListener(() =>
        {
            if (_selectedNodeIndex >= 0)
                PurchaseClicked?.Invoke(_selectedNodeIndex);
        });

        _backButton.onClick.AddListener(() => UIManager.Instance.Pop());

        _selectionPanel.SetActive(false);
    }

    public void SelectNode(int index, string nodeName, string desc, int cost, bool canAfford)
    {
        _selectedNodeIndex = index;
        _selectionPanel.SetActive(true);
        _nodeNameText.text = nodeName;
        _nodeDescText.text = desc;
        _nodeCostText.text = cost.ToString();
        // An unaffordable node stays shown with its purchase button disabled. Nothing here
        // deselects or refreshes the panel after a purchase.
        _purchaseButton.interactable = canAfford;
    }

    public void DeselectNode()
    {
        _selectedNodeIndex = -1;
        _selectionPanel.SetActive(false);
    }

    public void SetCommitCount(int count) => _commitCountText.text = count.ToString();
}
