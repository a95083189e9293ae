using System;
using Onyx;
using UnityEngine;

namespace Game.UI
{
    public enum UIStorePageType
    {
        Buy,
        Sell,
        PetMelder,
        PetSacrifice
    }

    /// <summary>
    /// A HUD window of which one exists at a time.
    /// </summary>
    public class UISingletonHudWindow<T> : SingletonBehavior<T> where T : UISingletonHudWindow<T>
    {
    }

    public class UIStoreManager : UISingletonHudWindow<UIStoreManager>
    {
        private UIStorePageType m_page;

        public event Action<UIStorePageType> OnPageChanged;

        public UIStorePageType Page
        {
            get { return m_page; }
            set
            {
                m_page = value;
                if (OnPageChanged != null) OnPageChanged(value);
            }
        }
    }

    /// <summary>
    /// A button that raises onClick for the engine's OnClick message while it is enabled.
    /// </summary>
    public class UIMultiSpriteImageButton : MonoBehaviour
    {
        public event Action<GameObject> onClick;

        public bool IsEnabled { get; private set; } = true;

        public bool ToggleState { get; private set; }

        private void OnClick()
        {
            if (IsEnabled && onClick != null) onClick(gameObject);
        }

        public void SetEnabled(bool isEnabled)
        {
            IsEnabled = isEnabled;
        }

        public void SetToggleStateNoCallback(bool toggleState)
        {
            ToggleState = toggleState;
        }
    }

    /// <summary>
    /// Shows the items of the inventory it is given that pass its filter.
    /// </summary>
    public class UIInventoryItemGrid : MonoBehaviour
    {
        public Func<Item, bool> InclusionFilter;

        public BaseInventory Inventory { get; private set; }

        public void LoadInventory(BaseInventory inventory)
        {
            Inventory = inventory;
        }
    }

    // Store vendors: what they trade is in the BaseInventory beside them.
    public class PetMelder : OnyxBehavior
    {
    }

    public class PetSacrificer : OnyxBehavior
    {
    }
}
