/*
 * Keeps a list of items with an optional size limit and raises added and changed events. The
 * player's inventory adds money and a stash, which it finds on the same object through
 * GetComponent.
 */
using System.Collections.Generic;
using Onyx;

namespace Game
{
    public class BaseInventory : OnyxBehavior
    {
        /// <summary>
        /// int.MaxValue leaves the count effectively unlimited until SetMaxItems lowers it.
        /// </summary>
        private int m_maxItems = int.MaxValue;

        public readonly List<Item> ItemList = new List<Item>();
        public readonly OnyxEvent<BaseInventory, Item> OnAdded = new OnyxEvent<BaseInventory, Item>();
        public readonly OnyxEvent<BaseInventory> OnChanged = new OnyxEvent<BaseInventory>();

        public void SetMaxItems(int maxItems)
        {
            // A limit below the current count removes nothing; it only makes later AddItem calls
            // hand the item back.
            m_maxItems = maxItems;
        }

        public bool IsEmpty()
        {
            return ItemList.Count == 0;
        }

        /// <summary>
        /// Returns the item when it does not fit, else null.
        /// </summary>
        public Item AddItem(Item item)
        {
            if (ItemList.Count >= m_maxItems)
            {
                return item;
            }
            ItemList.Add(item);
            // OnAdded always runs before OnChanged for the same add.
            OnAdded.Trigger(this, item);
            OnChanged.Trigger(this);
            return null;
        }

        public Item RemoveItem(Item item)
        {
            // Raises OnChanged and returns the item even when the item was not in the list.
            ItemList.Remove(item);
            OnChanged.Trigger(this);
            return item;
        }
    }

    /// <summary>
    /// The player's inventory, with the money and the stash beside it.
    /// </summary>
    public class PlayerInventory : BaseInventory
    {
        public int Money;

        public StashInventory StashInventory
        {
            get { return GetComponent<StashInventory>(); }
        }
    }

    public class StashInventory : BaseInventory
    {
    }
}
