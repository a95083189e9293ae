/*
 * Runs the pet sacrifice screen. The player places one pet into a one-slot grid, sees its name and
 * effects, and presses the button to hand it to the sacrificer vendor's inventory. Set must supply
 * the vendor first, since Sacrifice and CancelSacrifice return early without one. Enabling or
 * disabling the page sends any pet left in the slot back to the player's stash.
 */
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	public class UIStorePetSacrificePage : OnyxBehavior
	{
		[Tooltip("Pet that would be sacrificed")]
		public UIInventoryItemGrid SacrificePet;
		public UIMultiSpriteImageButton SacrificeButton;
		public TextMeshPro EffectsLabel;
		public TextMeshPro NameLabel;

		/// <summary>
		/// Points at the player's stash rather than the carried inventory, so cancelled pets return
		/// there.
		/// </summary>
		private StashInventory m_playerInventory;
		private BaseInventory toSacItems;
		private BaseInventory sacrificerInventory;
		private PetSacrificer sacrificer;

		protected override void OnyxAwake()
		{
			Init();
			SacrificePet.LoadInventory(toSacItems);
			SacrificeButton.onClick += OnSacrificeButton;
			// Adding a pet fills the labels, and any change runs Refresh, which clears them and
			// disables the button once the slot is empty.
			SacrificePet.Inventory.OnAdded.Subscribe(OnSacrifice);
			SacrificePet.Inventory.OnChanged.Subscribe(Refresh);
			base.OnyxAwake();
		}

		protected override void OnyxDestroy()
		{
			base.OnyxDestroy();
			SacrificeButton.onClick -= OnSacrificeButton;
			SacrificePet.Inventory.OnAdded.Unsubscribe(OnSacrifice);
			SacrificePet.Inventory.OnChanged.Unsubscribe(Refresh);
		}

		private void OnSacrifice(BaseInventory inventory, Item item)
		{
			NameLabel.text = item.GetName();

			//get item mod text
			var equippable = item as Equippable;
			var mods = string.Empty;
			if (equippable != null)
			{
				mods = equippable.GetItemModEffects("\n");
			}

			//then add flavor text
			EffectsLabel.text = mods + "\n" + item.ItemData.GetFlavorText();

		}

		private void Refresh(BaseInventory inventory)
		{
			Refresh();
		}

		private void OnSacrificeButton(GameObject go)
		{
			Sacrifice();
			// Refresh after the transfer clears the labels and disables the button once the slot
			// has emptied.
			Refresh();
		}

		private void Refresh()
		{
			if (toSacItems.IsEmpty())
			{
				EffectsLabel.text = string.Empty;
				NameLabel.text = string.Empty;
			}

			SacrificeButton.SetEnabled(!toSacItems.IsEmpty());
		}

		private void Init()
		{
			if (GameState.PlayerCharacter)
			{
				m_playerInventory = GameState.PlayerCharacter.Inventory.StashInventory;
			}

			// The slot is created only once; later calls only update the stash reference.
			if (toSacItems != null)
			{
				return;
			}

			toSacItems = ResourceManager.AddComponent<BaseInventory>(gameObject);
			toSacItems.SetMaxItems(1);
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			Refresh();
			CancelSacrifice();
		}

		protected override void OnyxDisable()
		{
			base.OnyxDisable();
			// Closing the page returns any pending pet, so nothing is left in the page's own slot.
			CancelSacrifice();
		}

		public void Sacrifice()
		{
			if (!sacrificer)
			{
				return;
			}

			//in reverse in case we end up using a container here
			for (var i = toSacItems.ItemList.Count - 1; i >= 0; i--)
			{
				var item = toSacItems.ItemList[i];
				// AddItem returns whatever it could not place; the pet is removed from the slot
				// only when nothing comes back.
				var failed = sacrificerInventory.AddItem(item);
				if (failed == null)
				{
					toSacItems.RemoveItem(item);
					continue;
				}

				// A returned leftover is logged and destroyed.
				Debug.LogError("Store failed to transfer some items.");
				failed.Destroy();
				failed = null;
			}
		}

		public void CancelSacrifice()
		{
			if (!sacrificer)
			{
				return;
			}

			//send the player's item(s) back to their inventory - in reverse in case we end up using a container here
			for (var i = toSacItems.ItemList.Count - 1; i >= 0; i--)
			{
				var item = toSacItems.RemoveItem(toSacItems.ItemList[i]);
				// Same return pattern as the melder page: anything the stash rejects is logged and
				// destroyed.
				var leftover = m_playerInventory.AddItem(item);
				if (leftover != null)
				{
					Debug.LogError("Failed to Put item " + item.ItemData.DebugName + " back into player inventory. The item was lost!");
					leftover.Destroy();
					leftover = null;
				}
			}
		}

		public void Set(PetSacrificer vendor)
		{
			sacrificer = vendor;
			// Only the vendor's inventory is kept here; Sacrifice adds pets to it.
			sacrificerInventory = ComponentUtils.GetComponent<BaseInventory>(vendor);
			if (sacrificerInventory != null)
			{
				//the sacrificer has a store inventory
			}
		}
	}
}
