/*
 * Exercises three store UI parts for a player who starts with 2000 money and a stash: the page tab
 * buttons, the pet melder page and the pet sacrifice page. Child adds a component on a named child
 * object, Allocate makes an item from its data by DebugName, and Names lists an inventory's item
 * names. Each page is built inactive, has its fields wired, and is only then activated, so its
 * components wake with their references already set. Each step sends OnClick messages or calls
 * page methods, then prints labels, button state, inventories and money.
 */
using System;
using System.Linq;
using Game;
using Game.GameData;
using Game.UI;
using TMPro;
using UnityEngine;

namespace Example
{
    public static class StoreExample
    {
        private static T Child<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child.AddComponent<T>();
        }

        private static Item Allocate(string debugName)
        {
            // First throws if no item data has that DebugName.
            return ItemManager.Allocate(GameDataManager.GetGameDataObjects<ItemGameData>().First(d => d.DebugName == debugName));
        }

        private static string Names(BaseInventory inventory)
        {
            // Items are listed in ItemList order inside brackets, so an empty inventory prints as
            // [].
            return "[" + string.Join(", ", inventory.ItemList.Select(i => i.GetName())) + "]";
        }

        public static void Run()
        {
            var playerObject = new GameObject("Player");
            var player = playerObject.AddComponent<Player>();
            playerObject.AddComponent<PlayerInventory>().Money = 2000;
            var stash = playerObject.AddComponent<StashInventory>();

            Program.Title("Store tabs (UIStorePageButton)");
            var store = new GameObject("Store").AddComponent<UIStoreManager>();
            // Each tab is a multi-sprite button on its own child of the store, with a
            // UIStorePageButton beside it naming the page it opens.
            var tabs = new[] { UIStorePageType.Buy, UIStorePageType.PetMelder, UIStorePageType.PetSacrifice }.Select(type =>
            {
                var button = Child<UIMultiSpriteImageButton>(store.gameObject, type + " Tab");
                button.gameObject.AddComponent<UIStorePageButton>().TabType = type;
                return button;
            }).ToArray();
            Action printTabs = () => Console.WriteLine("page " + store.Page + ", toggles: " + string.Join(", ", tabs.Select(t => t.name + " " + t.ToggleState)));
            // A frame runs before the first printout. Each later click is a SendMessage of OnClick
            // to the tab's object, which reaches every component on it that has that method.
            Time.Frame(0.1f);
            printTabs();
            tabs[1].gameObject.SendMessage("OnClick");
            printTabs();
            tabs[2].gameObject.SendMessage("OnClick");
            printTabs();

            Program.Title("Pet melder (UIStorePetMelderPage)");
            var melderPage = new GameObject("Pet Melder Page");
            melderPage.SetActive(false);
            var melder = melderPage.AddComponent<UIStorePetMelderPage>();
            melder.EmptySleeve = new ItemGameDataReference { ID = new Guid("9e2b4c10-0001-4000-8000-000000000003") };
            melder.MelderGrid = Child<UIInventoryItemGrid>(melderPage, "Melder Grid");
            melder.SleeveGrid = Child<UIInventoryItemGrid>(melderPage, "Sleeve Grid");
            melder.BonusGrid = Child<UIInventoryItemGrid>(melderPage, "Bonus Grid");
            melder.MeldButton = Child<UIMultiSpriteImageButton>(melderPage, "Meld Button");
            melder.ClearButton = Child<UIMultiSpriteImageButton>(melderPage, "Clear Button");
            melder.CostLabel = Child<TextMeshPro>(melderPage, "Cost");
            melder.EffectsLabel = Child<TextMeshPro>(melderPage, "Effects");
            melder.InputField = Child<TMP_InputField>(melderPage, "Name");
            melderPage.SetActive(true);
            var melderVendor = new GameObject("Melder Vendor");
            var vendorInventory = melderVendor.AddComponent<BaseInventory>();
            // Set hands the page its PetMelder. The vendor inventory printed later sits on the
            // same object.
            melder.Set(melderVendor.AddComponent<PetMelder>());

            Action<string> printMelder = step => Console.WriteLine(step + ": name '" + melder.InputField.text + "', " + melder.CostLabel.text
                + ", meld button " + (melder.MeldButton.IsEnabled ? "on" : "off") + ", money " + player.Inventory.Money);
            var fox = Allocate("Pet_Fox");
            melder.SleeveGrid.Inventory.AddItem(fox);
            printMelder("Fox in the sleeve");
            var amber = (Equippable)Allocate("Bonus_Amber");
            // The amber charm gets the first item mod in the data, so the melded item has mod
            // effects to print.
            amber.AttachItemMod(GameDataManager.GetGameDataObjects<ItemModGameData>()[0]);
            melder.BonusGrid.Inventory.AddItem(amber);
            printMelder("Amber Charm as bonus, effects '" + melder.EffectsLabel.text.Replace("\n", " / ") + "'");
            melder.InputField.text = "Ember";
            melder.MeldButton.gameObject.SendMessage("OnClick");
            // The melded result is taken as the last item in the stash, which relies on the meld
            // appending its product there.
            var melded = (Equippable)stash.ItemList.Last();
            Console.WriteLine("meld clicked: stash " + Names(stash) + " (mods '" + melded.GetItemModEffects(", ") + "', icons of " + melded.OverrideIconsItem.DisplayName
                + ", summons " + melded.OverrideAttackSummonItem.DisplayName + "), vendor " + Names(vendorInventory) + ", money " + player.Inventory.Money);
            // Money drops to 100 before the second meld, which is tried both by a click and by a
            // direct Meld call. The printout compares stash and money with the first meld.
            player.Inventory.Money = 100;
            melder.SleeveGrid.Inventory.AddItem(Allocate("Pet_Owl"));
            printMelder("wrong input, Owl in the sleeve with 100 cp");
            melder.MeldButton.gameObject.SendMessage("OnClick");
            melder.Meld();
            Console.WriteLine("meld clicked and called: stash " + Names(stash) + ", money " + player.Inventory.Money);
            melder.ClearButton.gameObject.SendMessage("OnClick");
            printMelder("clear clicked");
            // CancelMeld after Clear shows where any items left on the page end up: sleeve, player
            // inventory or vendor.
            melder.CancelMeld();
            Console.WriteLine("cancelled: sleeve " + Names(melder.SleeveGrid.Inventory) + ", inventory " + Names(player.Inventory) + ", vendor " + Names(vendorInventory));

            Program.Title("Pet sacrifice (UIStorePetSacrificePage)");
            var sacrificePage = new GameObject("Pet Sacrifice Page");
            sacrificePage.SetActive(false);
            var sacrifice = sacrificePage.AddComponent<UIStorePetSacrificePage>();
            sacrifice.SacrificePet = Child<UIInventoryItemGrid>(sacrificePage, "Sacrifice Grid");
            sacrifice.SacrificeButton = Child<UIMultiSpriteImageButton>(sacrificePage, "Sacrifice Button");
            sacrifice.EffectsLabel = Child<TextMeshPro>(sacrificePage, "Effects");
            sacrifice.NameLabel = Child<TextMeshPro>(sacrificePage, "Name");
            sacrificePage.SetActive(true);
            var sacrificer = new GameObject("Sacrificer");
            var altar = sacrificer.AddComponent<BaseInventory>();
            // The altar inventory shares the PetSacrificer's object and is printed to show whether
            // a sacrificed pet moves there.
            sacrifice.Set(sacrificer.AddComponent<PetSacrificer>());

            Action<string> printSacrifice = step => Console.WriteLine(step + ": name '" + sacrifice.NameLabel.text + "', effects '" + sacrifice.EffectsLabel.text.Replace("\n", " / ")
                + "', button " + (sacrifice.SacrificeButton.IsEnabled ? "on" : "off") + ", slot " + Names(sacrifice.SacrificePet.Inventory) + ", stash " + Names(stash) + ", altar " + Names(altar));
            // The melded pet leaves the stash before it goes into the slot, so only one inventory
            // holds it at a time.
            stash.RemoveItem(melded);
            sacrifice.SacrificePet.Inventory.AddItem(melded);
            printSacrifice("Ember in the slot");
            sacrifice.SacrificeButton.gameObject.SendMessage("OnClick");
            printSacrifice("sacrifice clicked");
            // A second click and a direct Sacrifice call follow the first sacrifice, testing the
            // page on whatever the slot holds afterwards.
            sacrifice.SacrificeButton.gameObject.SendMessage("OnClick");
            sacrifice.Sacrifice();
            printSacrifice("wrong input, sacrifice of the empty slot");
            sacrifice.SacrificePet.Inventory.AddItem(Allocate("Pet_Fox"));
            // Hiding the page after a pet is added shows whether the labels still update while the
            // page is inactive.
            sacrificePage.SetActive(false);
            printSacrifice("Fox in the slot, page hidden");
        }
    }
}
