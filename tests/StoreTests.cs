/*
 * Tests store UI: page tabs that set UIStoreManager.Page and keep every tab toggle in step, the
 * pet melder page that charges a cost and stashes a new pet carrying the bonus item's mods, and
 * the pet sacrifice page that gives a pet to the vendor. Pages are built on inactive objects whose
 * fields are filled before activation, and buttons are pressed by sending OnClick to their
 * objects.
 */
using System;
using System.Linq;
using Game.GameData;
using Game.UI;
using TMPro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StoreTests
    {
        /// <summary>
        /// Puts the component on a new child object named after the type, so each page field points
        /// at a separate object.
        /// </summary>
        private static T Child<T>(GameObject parent) where T : Component
        {
            var child = new GameObject(typeof(T).Name);
            child.transform.parent = parent.transform;
            return child.AddComponent<T>();
        }

        /// <summary>
        /// Finds item data by DebugName and allocates an item from it; First throws when no data
        /// matches.
        /// </summary>
        private static Item Allocate(string debugName)
        {
            return ItemManager.Allocate(GameDataManager.GetGameDataObjects<ItemGameData>().First(d => d.DebugName == debugName));
        }

        /// <summary>
        /// Sets up the player with a PlayerInventory holding the given money and returns its
        /// StashInventory, where melded pets land.
        /// </summary>
        private static StashInventory AddPlayer(int money)
        {
            var player = new GameObject("Player");
            player.AddComponent<Player>();
            player.AddComponent<PlayerInventory>().Money = money;
            return player.AddComponent<StashInventory>();
        }

        [Fact]
        public void ClickingATabSetsThePageAndEveryToggleFollows()
        {
            var store = new GameObject("Store").AddComponent<UIStoreManager>();
            var melderTab = Child<UIMultiSpriteImageButton>(store.gameObject);
            melderTab.gameObject.AddComponent<UIStorePageButton>().TabType = UIStorePageType.PetMelder;
            var buyTab = Child<UIMultiSpriteImageButton>(store.gameObject);
            buyTab.gameObject.AddComponent<UIStorePageButton>().TabType = UIStorePageType.Buy;
            Time.Frame(0.1f);
            Assert.True(buyTab.ToggleState);

            // SendMessage reaches every component on the tab's object, in the order they were
            // added.
            melderTab.gameObject.SendMessage("OnClick");
            Assert.Equal(UIStorePageType.PetMelder, store.Page);
            Assert.True(melderTab.ToggleState);
            Assert.False(buyTab.ToggleState);
        }

        [Fact]
        public void MeldChargesTheCostAndStashesTheNewPetWithTheBonusMods()
        {
            var stash = AddPlayer(1600);
            var go = new GameObject("Melder Page");
            // Components on an inactive object get no Awake or OnEnable until SetActive(true), so
            // the page has every field filled when they run.
            go.SetActive(false);
            var page = go.AddComponent<UIStorePetMelderPage>();
            page.EmptySleeve = new ItemGameDataReference { ID = new Guid("9e2b4c10-0001-4000-8000-000000000003") };
            page.MelderGrid = Child<UIInventoryItemGrid>(go);
            page.SleeveGrid = Child<UIInventoryItemGrid>(go);
            page.BonusGrid = Child<UIInventoryItemGrid>(go);
            page.MeldButton = Child<UIMultiSpriteImageButton>(go);
            page.ClearButton = Child<UIMultiSpriteImageButton>(go);
            page.CostLabel = Child<TextMeshPro>(go);
            page.EffectsLabel = Child<TextMeshPro>(go);
            page.InputField = Child<TMP_InputField>(go);
            go.SetActive(true);
            var vendor = new GameObject("Vendor");
            var vendorInventory = vendor.AddComponent<BaseInventory>();
            page.Set(vendor.AddComponent<PetMelder>());

            page.SleeveGrid.Inventory.AddItem(Allocate("Pet_Owl"));
            var bonus = (Equippable)Allocate("Bonus_Amber");
            bonus.AttachItemMod(GameDataManager.GetGameDataObjects<ItemModGameData>()[0]);
            page.BonusGrid.Inventory.AddItem(bonus);
            // Sleeving the owl and adding an equippable bonus with one item mod fills the name
            // field, shows a cost of 1500 and enables the button.
            Assert.Equal("Owl", page.InputField.text);
            Assert.Contains("1500", page.CostLabel.text);
            Assert.True(page.MeldButton.IsEnabled);

            page.MeldButton.gameObject.SendMessage("OnClick");
            var pet = (Equippable)stash.ItemList.Single();
            // The meld takes the cost, 1600 - 1500 leaving 100, the vendor inventory gains two
            // items, and the new pet carries the bonus's mod.
            Assert.Equal(100, GameState.PlayerCharacter.Inventory.Money);
            Assert.Equal("Owl", pet.GetName());
            Assert.Equal("+2 Speed", pet.GetItemModEffects(","));
            Assert.Equal(2, vendorInventory.ItemList.Count);

            page.SleeveGrid.Inventory.AddItem(Allocate("Pet_Fox"));
            // With only the fox sleeved the button stays off, and calling Meld directly adds
            // nothing to the stash.
            Assert.False(page.MeldButton.IsEnabled);
            page.Meld();
            Assert.Single(stash.ItemList);

            // Showing the page again gives the sleeved pet back to the player, not the vendor.
            go.SetActive(false);
            go.SetActive(true);
            Assert.Equal("Fox", GameState.PlayerCharacter.Inventory.ItemList.Single().GetName());
            Assert.Equal(2, vendorInventory.ItemList.Count);

            // A bonus item that is not equippable has no mods but is still melded.
            GameState.PlayerCharacter.Inventory.Money = 1500;
            page.SleeveGrid.Inventory.AddItem(Allocate("Pet_Owl"));
            page.BonusGrid.Inventory.AddItem(ItemManager.Allocate(new ItemGameData { DisplayName = "Pebble" }));
            page.Meld();
            Assert.Equal(2, stash.ItemList.Count);
            Assert.Equal(4, vendorInventory.ItemList.Count);
        }

        [Fact]
        public void SacrificeMovesThePetToTheVendorAndHidingReturnsIt()
        {
            var stash = AddPlayer(0);
            var go = new GameObject("Sacrifice Page");
            go.SetActive(false);
            var page = go.AddComponent<UIStorePetSacrificePage>();
            page.SacrificePet = Child<UIInventoryItemGrid>(go);
            page.SacrificeButton = Child<UIMultiSpriteImageButton>(go);
            page.EffectsLabel = Child<TextMeshPro>(go);
            page.NameLabel = Child<TextMeshPro>(go);
            go.SetActive(true);
            var vendor = new GameObject("Vendor");
            var altar = vendor.AddComponent<BaseInventory>();
            page.Set(vendor.AddComponent<PetSacrificer>());

            var fox = Allocate("Pet_Fox");
            page.SacrificePet.Inventory.AddItem(fox);
            Assert.Equal("Fox", page.NameLabel.text);
            // Sacrificing moves the same fox object to the altar inventory, clears the name label
            // and turns the button off.
            page.SacrificeButton.gameObject.SendMessage("OnClick");
            Assert.Same(fox, altar.ItemList.Single());
            Assert.Equal(string.Empty, page.NameLabel.text);
            Assert.False(page.SacrificeButton.IsEnabled);

            var owl = Allocate("Pet_Owl");
            page.SacrificePet.Inventory.AddItem(owl);
            // Hiding the page with a pet still in its grid returns that pet to the player's stash.
            go.SetActive(false);
            Assert.Same(owl, stash.ItemList.Single());
        }
    }
}
