/*
 * Names every message type in one static method by calling MessageManager.CreateDelegate,
 * Subscribe and Unsubscribe once each per type. All the arguments are throwaway: the lambdas do
 * nothing, the sample values only supply an instance of the type, and the return values are
 * discarded. What matters is that each generic form, with its concrete type argument, appears in
 * compiled code.
 */
using MessageSystem;
using UnityEngine;
using Model;
using View;
using Assets.Scripts;
using UI;
using static UI.Battle;
using static Controller.Game;
using static Controller.Player;
using LocationLink = View.LocationLink;
using InventoryItem = UI.InventoryItem;

public static class MessageMenagerUsages
{
    /// <summary>
    /// Every type gets the same triple in the same order (CreateDelegate, Subscribe, Unsubscribe),
    /// so a new message type should be added as another such triple.
    /// </summary>
    public static void PretendUsage()
    {
        // default(Shooting) supplies the sample value without running a constructor, so for a
        // class it is null. CreateDelegate receives that value together with whatever
        // SubscribeMethod returns.
        MessageManager.CreateDelegate<Shooting>(default(Shooting), MessageManager.SubscribeMethod());
        MessageManager.Subscribe<Shooting>(c => { });
        MessageManager.Unsubscribe<Shooting>(c => { });
        MessageManager.CreateDelegate<CharacterActionButton>(new CharacterActionButton(), MessageManager.SubscribeMethod());
        MessageManager.Subscribe<CharacterActionButton>(c => { });
        MessageManager.Unsubscribe<CharacterActionButton>(c => { });
        MessageManager.CreateDelegate<LocationLink>(new LocationLink(), MessageManager.SubscribeMethod());
        MessageManager.Subscribe<LocationLink>(c => { });
        MessageManager.Unsubscribe<LocationLink>(c => { });
        MessageManager.CreateDelegate<FireField>(new FireField(), MessageManager.SubscribeMethod());
        MessageManager.Subscribe<FireField>(c => { });
        MessageManager.Unsubscribe<FireField>(c => { });
        MessageManager.CreateDelegate<Pad>(new Pad(), MessageManager.SubscribeMethod());
        MessageManager.Subscribe<Pad>(c => { });
        MessageManager.Unsubscribe<Pad>(c => { });
        MessageManager.CreateDelegate<InventoryItem>(new InventoryItem(), MessageManager.SubscribeMethod());
        MessageManager.Subscribe<InventoryItem>(c => { });
        MessageManager.Unsubscribe<InventoryItem>(c => { });
        MessageManager.CreateDelegate<Inventory>(new Model.Inventory(), MessageManager.SubscribeMethod());
        MessageManager.Subscribe<Inventory>(c => { });
        MessageManager.Unsubscribe<Inventory>(c => { });
        MessageManager.CreateDelegate<Test>(new Test(), MessageManager.SubscribeMethod());
        MessageManager.Subscribe<Test>(c => { });
        MessageManager.Unsubscribe<Test>(c => { });
        MessageManager.CreateDelegate<Model.Character>(new Model.Character(), MessageManager.SubscribeMethod());
        MessageManager.Subscribe<Model.Character>(c => { });
        MessageManager.Unsubscribe<Model.Character>(c => { });
        // UI.Battle.Event, Controller.Game.Event and Controller.Player.Event are distinct types,
        // so each needs its own triple. A named member of each, such as ToggleMap, stands in as
        // the sample value because these are not built with new.
        MessageManager.CreateDelegate<UI.Battle.Event>(UI.Battle.Event.ToggleMap, MessageManager.SubscribeMethod());
        MessageManager.Subscribe<UI.Battle.Event>(c => { });
        MessageManager.Unsubscribe<UI.Battle.Event>(c => { });
        MessageManager.CreateDelegate<Game>(new Game(), MessageManager.SubscribeMethod());
        MessageManager.Subscribe<Game>(c => { });
        MessageManager.Unsubscribe<Game>(c => { });
        MessageManager.CreateDelegate<Controller.Game.Event>(Controller.Game.Event.LocationChanged, MessageManager.SubscribeMethod());
        MessageManager.Subscribe<Controller.Game.Event>(c => { });
        MessageManager.Unsubscribe<Controller.Game.Event>(c => { });
        MessageManager.CreateDelegate<Controller.Player.Event>(Controller.Player.Event.SectorDamageReceived, MessageManager.SubscribeMethod());
        MessageManager.Subscribe<Controller.Player.Event>(c => { });
        MessageManager.Unsubscribe<Controller.Player.Event>(c => { });
        MessageManager.CreateDelegate<SyncShooterWeaponOrigin>(new SyncShooterWeaponOrigin(), MessageManager.SubscribeMethod());
        MessageManager.Subscribe<SyncShooterWeaponOrigin>(c => { });
        MessageManager.Unsubscribe<SyncShooterWeaponOrigin>(c => { });
        // LootBox's constructor takes one argument; null is passed only to obtain an instance of
        // the type.
        MessageManager.CreateDelegate<LootBox>(new LootBox(null), MessageManager.SubscribeMethod());
        MessageManager.Subscribe<LootBox>(c => { });
        MessageManager.Unsubscribe<LootBox>(c => { });
    }
}
