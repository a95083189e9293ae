/*
 * Runs the pet melding screen. The player drops a pet into a one-slot sleeve grid, can add an item
 * to a one-slot bonus grid, names the result and pays to create a new pet. Set must supply the
 * vendor first, because Meld and CancelMeld return early while melder is unset. Grid change events
 * drive Refresh, which keeps the cost label and the meld button in step with what the slots hold.
 */
using Game.GameData;
using Onyx;
using TMPro;
using UnityEngine;

namespace Game.UI
{
	public class UIStorePetMelderPage : OnyxBehavior
	{
		/// <summary>
		/// Item data the new pet is allocated from; Meld does nothing while this reference is
		/// empty.
		/// </summary>
		public ItemGameDataReference EmptySleeve;
		public UIInventoryItemGrid MelderGrid;
		public UIInventoryItemGrid SleeveGrid;
		public UIInventoryItemGrid BonusGrid;

		public UIMultiSpriteImageButton MeldButton;
		public TextMeshPro CostLabel;
		public TextMeshPro EffectsLabel;
		public TMP_InputField InputField;
		public UIMultiSpriteImageButton ClearButton;

		private PlayerInventory playerInventory;
		/// <summary>
		/// One-slot inventories that Init adds to this page's object. Their contents stay the
		/// player's until Meld hands them to the vendor or CancelMeld returns them.
		/// </summary>
		private BaseInventory sleeveItem;
		private BaseInventory bonusItem;

		private BaseInventory melderInventory;
		private PetMelder melder;

		protected override void OnyxAwake()
		{
			// Init must run before the grids load, because the slot inventories do not exist until
			// it has run.
			Init();
			SleeveGrid.LoadInventory(sleeveItem);
			BonusGrid.LoadInventory(bonusItem);
			MeldButton.onClick += OnMeldButton;
			SleeveGrid.Inventory.OnAdded.Subscribe(OnSleeveAdded);
			SleeveGrid.Inventory.OnChanged.Subscribe(Refresh);
			BonusGrid.Inventory.OnAdded.Subscribe(OnBonusAdded);
			BonusGrid.Inventory.OnChanged.Subscribe(Refresh);
			ClearButton.onClick += OnClearButton;
			base.OnyxAwake();
		}

		protected override void OnyxDestroy()
		{
			base.OnyxDestroy();
			MeldButton.onClick -= OnMeldButton;
			SleeveGrid.Inventory.OnAdded.Unsubscribe(OnSleeveAdded);
			SleeveGrid.Inventory.OnChanged.Unsubscribe(Refresh);
			BonusGrid.Inventory.OnAdded.Unsubscribe(OnBonusAdded);
			BonusGrid.Inventory.OnChanged.Unsubscribe(Refresh);
			ClearButton.onClick -= OnClearButton;
		}

		protected override void OnyxEnable()
		{
			base.OnyxEnable();
			Refresh();
			// Items left in the slots from an earlier visit go back to the player; this is skipped
			// until Set has supplied a melder.
			CancelMeld();
		}

		private void Refresh(BaseInventory inventory)
		{
			Refresh();
		}

		private void OnClearButton(GameObject go)
		{
			InputField.text = string.Empty;
		}

		private void Refresh()
		{
			// The price follows the bonus slot, so adding or removing a bonus item updates it
			// through the OnChanged subscription.
			CostLabel.text = GuiStringTable.Format(2586, GuiStringTable.GetText(3056), GuiStringTable.FormatMoneyColored(Cost()));
			if (sleeveItem.IsEmpty())
			{
				InputField.text = string.Empty;
			}

			if (bonusItem.IsEmpty())
			{
				EffectsLabel.text = string.Empty;
			}

			// Melding needs a pet in the sleeve slot and enough money; the bonus slot is optional.
			MeldButton.SetEnabled(!sleeveItem.IsEmpty() && CanAfford());
		}

		private void OnSleeveAdded(BaseInventory inventory, Item item)
		{
			// Prefills the name box with the pet's own name. The player may overwrite it, and Meld
			// uses the box text whenever it is not empty.
			InputField.text = item.GetName();
		}

		private void OnBonusAdded(BaseInventory inventory, Item item)
		{
			//get item mod text
			var equippable = item as Equippable;
			var mods = string.Empty;
			if (equippable != null)
			{
				// Mod effects are joined one per line; an item that is not equippable shows only
				// its flavor text.
				mods = equippable.GetItemModEffects("\n");
			}

			//then add flavor text
			EffectsLabel.text = mods + "\n" + item.ItemData.GetFlavorText();
		}

		private void OnMeldButton(GameObject go)
		{
			Meld();
		}

		private void Init()
		{
			// The player inventory is refreshed on every call, but the slots are built only once;
			// a repeat call returns at the first check.
			if (GameState.PlayerCharacter)
			{
				playerInventory = GameState.PlayerCharacter.Inventory;
			}

			if (sleeveItem != null)
			{
				return;
			}

			if (bonusItem != null)
			{
				return;
			}

			sleeveItem = ResourceManager.AddComponent<BaseInventory>(this.gameObject);
			sleeveItem.SetMaxItems(1);
			bonusItem = ResourceManager.AddComponent<BaseInventory>(gameObject);
			bonusItem.SetMaxItems(1);
		}

		/// <summary>
		/// Given to the melder grid so that items flagged Created, as every pet made by Meld is,
		/// are left out of the vendor's listing.
		/// </summary>
		private bool ItemFilter(Item item)
		{
			//only sell existing i.e. already stashed and  in inventory items
			return !item.Created;
		}

		private int Cost()
		{
			// With only a pet in place the price is PetMeldingNoBonusCost; anything in the bonus
			// slot switches it to PetMeldingWithBonusCost.
			var cost = GlobalGameSettingsGameData.Instance.PetMeldingNoBonusCost;
			if (!bonusItem.IsEmpty())
			{
				cost =  GlobalGameSettingsGameData.Instance.PetMeldingWithBonusCost;
			}
			return cost;
		}

		private bool CanAfford()
		{
			return GameState.PlayerCharacter.CanAfford(Cost());
		}

		public void Meld()
		{
			// All checks run before money is taken.
			if (!melder || sleeveItem.IsEmpty() || EmptySleeve.IsNullOrEmpty() || !CanAfford())
			{
				return;
			}

			// The charge uses the cost for the bonus slot's current state, the same value the
			// label and CanAfford used.
			playerInventory.Money = playerInventory.Money - Cost();

			//create meld template
			var meldedPet = ItemManager.Allocate(EmptySleeve.Data);
			// Marking the new pet Created keeps it out of the melder grid through ItemFilter.
			meldedPet.Created = true;
			var meldedEquip = meldedPet as Equippable;

			//attach mods and transfer to melder
			if (meldedEquip != null)
			{
				//in reverse in case we end up using a container here
				for (var i = bonusItem.ItemList.Count - 1; i >= 0; i--)
				{
					// Each bonus item's mods are copied onto the new pet, then the bonus item goes
					// to the vendor's inventory. Walking the list backwards keeps the remaining
					// indices valid as items are removed.
					var item = bonusItem.RemoveItem(bonusItem.ItemList[i]);
					var equip = item as Equippable;
					// Only an equippable bonus item has mods to copy.
					for (var j = 0; equip != null && j < equip.AttachedItemMods.Count; j++)
					{
						meldedEquip.AttachItemMod(equip.AttachedItemMods[j].ItemModData);
					}

					melderInventory.AddItem(item);
				}

				//in reverse in case we end up using a container here
				for (var i = sleeveItem.ItemList.Count - 1; i >= 0; i--)
				{
					// A non-empty name box wins over the sleeve pet's own name.
					meldedPet.OverrideDisplayName = !string.IsNullOrEmpty(InputField.text) ? InputField.text :  sleeveItem.ItemList[i].GetName();
					var item = sleeveItem.RemoveItem(sleeveItem.ItemList[i]);
					var equip = item as Equippable;
					// The new pet takes the sleeve pet's icons and summon data, then the sleeve
					// pet is handed to the vendor.
					meldedPet.OverrideIconsItem = item.ItemData;
					meldedEquip.OverrideAttackSummonItem = equip.EquippableGameData;
					melderInventory.AddItem(item);
				}
			}

			//Stash the new pet to the players stash like the a vendor would give it to him
			playerInventory.StashInventory.AddItem(meldedPet);
		}

		public void CancelMeld()
		{
			if (!melder)
			{
				return;
			}

			// Empties both slots back into the player's inventory.
			ReturnItemsFromInventory(sleeveItem);
			ReturnItemsFromInventory(bonusItem);
		}

		private void ReturnItemsFromInventory(BaseInventory inventory)
		{
			//send the player's item(s) back to their inventory - in reverse in case we end up using a container here
			for (var i = inventory.ItemList.Count - 1; i >= 0; i--)
			{
				var item = inventory.RemoveItem(inventory.ItemList[i]);
				// AddItem returns whatever did not fit; such an item is logged and destroyed
				// rather than left in the slot.
				var leftovers = playerInventory.AddItem(item);
				if (leftovers != null)
				{
					Debug.LogError("Failed to Put item " + item.ItemData.DebugName + " back into player inventory. The item was lost!");
					leftovers.Destroy();
					leftovers = null;
				}
			}
		}

		public void Set(PetMelder vendor)
		{
			melder = vendor;
			melderInventory = ComponentUtils.GetComponent<BaseInventory>(vendor);
			if (melderInventory != null)
			{
				// The filter is set before loading so the first fill of the grid already hides
				// created items.
				MelderGrid.InclusionFilter = ItemFilter;
				//the melder has a store inventory
				MelderGrid.LoadInventory(melderInventory);
			}
		}
	}
}
