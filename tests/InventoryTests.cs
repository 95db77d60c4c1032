/*
 * Covers picking items from a pickup box into the inventory and using them on the player:
 * inventory contents, weapon pickups, weapons, grenades, shield, health, thirst, hunger, clothing
 * models, and doors with or without a key. Tap clicks the first active button under an object of
 * the given name, and Child finds a descendant by name even when inactive. Use runs the whole path
 * for one item: fill the box, pick, close, wait, open the player inventory, tap the item and close
 * the panel again. Flags set on the scene before the first Run, such as door options, apply from
 * the start.
 */
using System.Collections.Generic;
using System.Linq;
using Belderix;
using Belderix.Controller;
using Belderix.Generic;
using Belderix.Inventory;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class InventoryTests : SceneTest
{
    Button Tap(string name)
    {
        // Searches every engine object that is active in the hierarchy with that name and a
        // Button; First throws when none matches, so tapping a hidden button fails the test.
        Button b = EngineLoop.Objects.Where(g => g.activeInHierarchy && g.name == name).Select(g => g.GetComponent<Button>()).First(x => x);
        b.onClick.Invoke();
        return b;
    }

    /// <summary>
    /// Includes inactive transforms; First throws when no descendant has the name.
    /// </summary>
    GameObject Child(Component root, string name) => root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;

    void Use(InventoryType type)
    {
        scene.pickUpBox.SetPickUpItem(new List<InventoryType> { type });
        scene.pickUpBox.PickUpItemUI(true);
        Tap(type.ToString());
        scene.pickUpBox.PickUpItemUI(false);
        // Waits 1.1 s after closing, the same wait after which the first test expects the emptied
        // box to be gone.
        EngineLoop.Run(1.1f);
        // The calls around the tap open and then close the player inventory, as the tests treat
        // ShowPlayerInventory as a toggle.
        scene.inventory.ShowPlayerInventory();
        Tap(type.ToString());
        scene.inventory.ShowPlayerInventory();
    }

    [Fact]
    public void PickingFromTheBoxFillsTheInventoryAndEmptiesTheBox()
    {
        EngineLoop.Run(0.5f);
        Assert.True(Child(scene.pickUpBox, "Box").activeSelf);
        scene.pickUpBox.PickUpItemUI(true);
        // A picked button hides itself and shows PickEffect, and LockKey sets HasKey straight
        // away.
        Button drinks = Tap("Drinks");
        Assert.False(drinks.gameObject.activeSelf);
        Assert.True(Child(scene.pickUpBox, "PickEffect").activeSelf);
        Tap("LockKey");
        Assert.True(GameController.Instance.gameData.HasKey);
        Tap("M4");
        Tap("Cap");
        // After four picks and 1.1 s the empty box is deactivated and the inventory lists four
        // buttons.
        EngineLoop.Run(1.1f);
        Assert.False(scene.pickUpBox.gameObject.activeSelf);
        scene.inventory.ShowPlayerInventory();
        Assert.Equal(4, scene.inventoryPanel.GetComponentsInChildren<Button>().Length);

        // Refilling with ModelType.Bag swaps Box for Bag; opening and closing without a tap leaves
        // Health out of the inventory.
        scene.pickUpBox.SetPickUpItem(new List<InventoryType> { InventoryType.Health }, Belderix.Inventory.PickUpItem.ModelType.Bag);
        Assert.True(Child(scene.pickUpBox, "Bag").activeSelf && !Child(scene.pickUpBox, "Box").activeSelf);
        scene.pickUpBox.PickUpItemUI(true);
        scene.pickUpBox.PickUpItemUI(false);
        Assert.False(Child(scene.inventory, "Health").activeSelf);
    }

    [Fact]
    public void WeaponPickupShowsEachWeaponAndHidesThePickedOne()
    {
        GameObject knife = new GameObject("KnifeModel");
        knife.SetActive(false);
        // Item is a non-public nested type, so a Knife entry with an inactive KnifeModel is built
        // and added to totalItems through reflection.
        var item = System.Activator.CreateInstance(typeof(PickUpItem).GetNestedType("Item", System.Reflection.BindingFlags.NonPublic));
        GameScene.Set(item, "type", InventoryType.Knife);
        GameScene.Set(item, "itemObject", knife);
        var items = (System.Collections.IList)Field<object>(scene.pickUpBox, "totalItems");
        items.Add(item);
        EngineLoop.Run(0.5f);
        scene.pickUpBox.gameObject.SetActive(false);
        // With ModelType.Weapon the knife model is shown; picking it hides the model within 0.6 s,
        // and the box is active at the end.
        scene.pickUpBox.SetPickUpItem(new List<InventoryType> { InventoryType.Knife, InventoryType.Health }, PickUpItem.ModelType.Weapon);
        Assert.True(knife.activeSelf);
        scene.pickUpBox.PickUpItemUI(true);
        Tap("Knife");
        EngineLoop.Run(0.6f);
        Assert.False(knife.activeSelf);
        Assert.True(scene.pickUpBox.gameObject.activeSelf);
    }

    [Fact]
    public void UsingItemsReachesThePlayerAndLeavesTheInventory()
    {
        EngineLoop.Run(0.5f);
        var used = new List<InventoryType>();
        InventorySystem.ItemEvent onUse = (t, a) => used.Add(t);
        InventorySystem.ItemUse += onUse;
        // ItemUse reports the M4 once and the inventory is left empty; the player then holds
        // weapon 6 with 30 ammo.
        Use(InventoryType.M4);
        InventorySystem.ItemUse -= onUse;
        Assert.Equal(new[] { InventoryType.M4 }, used);
        EngineLoop.Run(0.1f);
        scene.inventory.ShowPlayerInventory();
        Assert.Empty(scene.inventoryPanel.GetComponentsInChildren<Button>());
        scene.inventory.ShowPlayerInventory();
        Assert.Equal((6, 30), (scene.player.PlayerWeaponsComponent.currentWeapon, scene.player.PlayerWeaponsComponent.ammo));
        // Grenade use leaves 3 grenades, Shield plus Health leave shield 25 and hit points 125,
        // and Bomb plus DefuseKit leave 25 of each in game data.
        Use(InventoryType.HE_Grenade);
        Assert.Equal(3, scene.player.PlayerWeaponsComponent.grenades);
        Use(InventoryType.Shield);
        Use(InventoryType.Health);
        Assert.Equal((25f, 125f), (scene.player.shield, scene.player.hitPoints));
        Use(InventoryType.Bomb);
        Use(InventoryType.DefuseKit);
        Assert.Equal((25, 25), (Field<int>(scene.controller.gameData, "bombs"), Field<int>(scene.controller.gameData, "defuseKits")));
    }

    [Fact]
    public void ClothingShowsItsModelHidesItsSlotAndPicksTheLegModel()
    {
        EngineLoop.Run(0.5f);
        // Cap after Helmet shows CapModel and hides HelmetModel, with hit points at 150
        // afterwards.
        Use(InventoryType.Helmet);
        Use(InventoryType.Cap);
        Assert.True(Child(scene.player, "CapModel").activeSelf);
        Assert.False(Child(scene.player, "HelmetModel").activeSelf);
        Assert.Equal(150f, scene.player.hitPoints);
        // Boots show onlyLegs, Trouser hides all three leg models, Sandals show onlyFoot and
        // BoxerPant shows legsFoot.
        Use(InventoryType.Boots);
        Assert.True(Child(scene.player, "onlyLegs").activeSelf);
        Use(InventoryType.Trouser);
        Assert.False(Child(scene.player, "onlyLegs").activeSelf || Child(scene.player, "legsFoot").activeSelf || Child(scene.player, "onlyFoot").activeSelf);
        Use(InventoryType.Sandals);
        Assert.True(Child(scene.player, "onlyFoot").activeSelf);
        Use(InventoryType.BoxerPant);
        Assert.True(Child(scene.player, "legsFoot").activeSelf);
    }

    [Fact]
    public void DrinksAndFoodLowerThirstAndHungerWithTheDrinkModel()
    {
        EngineLoop.Run(0.5f);
        // Both start at 60; the drink model is shown after drinking and hidden 1.1 s later, and
        // drink plus food leave both at 35.
        scene.player.thirstPoints = scene.player.hungerPoints = 60;
        Use(InventoryType.Drinks);
        Assert.True(Child(scene.player, "drinkModel").activeSelf);
        EngineLoop.Run(1.1f);
        Assert.False(Child(scene.player, "drinkModel").activeSelf);
        Use(InventoryType.Foods);
        Assert.Equal((35f, 35f), (scene.player.thirstPoints, scene.player.hungerPoints));
    }

    [Fact]
    public void DoorWithKeyOpensAndClosesFromThePrompt()
    {
        EngineLoop.Run(0.5f);
        scene.controller.gameData.HasKey = true;
        scene.door.ShowButton(true);
        // The generic button shows the open icon and hides once tapped; after a second the hinge
        // is at 90 degrees.
        Assert.Equal("DoorOpenIcon", scene.genericButton.image.sprite.name);
        scene.genericButton.onClick.Invoke();
        Assert.False(scene.genericButton.gameObject.activeSelf);
        Transform hinge = Child(scene.door, "Hinge").transform;
        EngineLoop.Run(1);
        // Vector3 == compares approximately, unlike Assert.Equal, so small float error in the
        // angles does not fail it.
        Assert.True(new Vector3(0, 90, 0) == hinge.localEulerAngles);
        scene.door.ShowButton(true);
        Assert.Equal("DoorCloseIcon", scene.genericButton.image.sprite.name);
        scene.genericButton.onClick.Invoke();
        EngineLoop.Run(1);
        Assert.True(Vector3.zero == hinge.localEulerAngles);
    }

    [Fact]
    public void KickDoorOnlyOpensAndTurningDoorTurnsThePlayerFirst()
    {
        // openThroughKick is set before start: the tap sets kickPress, the door opens, and
        // afterwards ShowButton shows no button.
        GameScene.Set(scene.door, "openThroughKick", true);
        scene.controller.gameData.HasKey = true;
        EngineLoop.Run(0.5f);
        scene.door.ShowButton(true);
        scene.genericButton.onClick.Invoke();
        Assert.True(scene.input.kickPress);
        EngineLoop.Run(1);
        Assert.True(new Vector3(0, 90, 0) == Child(scene.door, "Hinge").transform.localEulerAngles);
        scene.door.ShowButton(true);
        Assert.False(scene.genericButton.gameObject.activeSelf);

        EngineLoop.Reset();
        GameScene s = GameScene.Build();
        // In a fresh scene, isRotatePlayer holds back openPress until the look transform has
        // turned to 45 degrees, after which the door opens.
        GameScene.Set(s.door, "isRotatePlayer", true);
        s.controller.gameData.HasKey = true;
        EngineLoop.Run(0.5f);
        s.door.ShowButton(true);
        s.genericButton.onClick.Invoke();
        Assert.False(s.input.openPress);
        EngineLoop.Run(2);
        Assert.True(new Vector3(0, 45, 0) == s.player.MouseLookComponent.transform.localEulerAngles);
        Assert.True(s.input.openPress);
        Assert.True(new Vector3(0, 90, 0) == Child(s.door, "Hinge").transform.localEulerAngles);
    }

    [Fact]
    public void WithoutKeyWatchingTheVideoGivesTheKeyOncePerPress()
    {
        EngineLoop.Run(0.5f);
        // Without the key, showing twice opens the "Don't have Key" popup; its negative button
        // must log one "Watch video", grant the key, and let the next ShowButton show the generic
        // button.
        scene.door.ShowButton(true);
        scene.door.ShowButton(true);
        Assert.True(scene.largePopUp.gameObject.activeSelf);
        Assert.Equal("Don't have Key", scene.largePopUp.headingText.text);
        scene.largePopUp.negativeButton.onClick.Invoke();
        Assert.Single(EngineLoop.Log.FindAll(l => l == "Watch video"));
        Assert.True(scene.controller.gameData.HasKey);
        scene.door.ShowButton(true);
        Assert.True(scene.genericButton.gameObject.activeSelf);
    }
}
