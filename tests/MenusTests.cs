/*
 * Drives the menu, story, store, save, pause, fade and music scripts through the SceneTest base
 * class. Each test makes a component with Make, advances simulated time with Run or Engine.Step,
 * and feeds keys through Input. It then checks the scene name in Engine.ActiveScene, which panels
 * are shown, and the static values on GameStatusScript, PlayerScript and the other scripts. Those
 * statics carry over between tests, so each test sets the ones it reads before it makes its
 * objects. Tests that build a second scene call Engine.Reset first.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenusTests : SceneTest
{
    /// <summary>
    /// Only the save-panel test uses this, to check that the file exists after a save.
    /// </summary>
    string SavePath { get { return Path.Combine(saveFolder, "BranolixDungeon3.sav"); } }

    /// <summary>Holds the key for this long, then lets it up.</summary>
    static void Hold(string key, float seconds)
    {
        // Press, run and release are separate steps so the key is seen as held for the whole run,
        // and the closing Engine.Step lets scripts see the frame after the release.
        Input.Press(key);
        Run(seconds);
        Input.Release(key);
        Engine.Step();
    }

    // M2 Story intro

    const string LineA = "Forty characters long: the first line...";
    const string LineB = "Forty characters long: the second line..";

    [Fact]
    public void IntroTypesItsLinesSwapsPortraitsAndEndsInStage0()
    {
        // Both lines are forty characters long. After 5 s the first line is fully typed and only
        // character A's portrait is up. One second later the text has moved on to the second line
        // and portrait B has replaced A. Forty seconds on, the intro has changed to Stage0 and set
        // MoveStages to 1.
        GameStatusScript.canLoad = 0;
        GameStatusScript.MoveStages = 0;
        var intro = Make<IntroSceneScript>("IntroScene");
        intro.lines = new[] { LineA, LineB };

        Run(5f);
        Assert.Equal(LineA, intro.zoneText.text);
        Assert.True(intro.PanelCharacterA.activeSelf);
        Assert.False(intro.PanelCharacterB.activeSelf);

        Run(1f);
        Assert.StartsWith("Forty", intro.zoneText.text);
        Assert.NotEqual(LineA, intro.zoneText.text);
        Assert.True(intro.PanelCharacterB.activeSelf);
        Assert.False(intro.PanelCharacterA.activeSelf);

        Run(40f);
        Assert.Equal("Stage0", Engine.ActiveScene);
        Assert.Equal(1, GameStatusScript.MoveStages);

        // The second run puts a two-character line between the long ones, and by 7 s that short
        // line is the text shown.
        Engine.Reset();
        intro = Make<IntroSceneScript>("IntroScene");
        intro.lines = new[] { LineA, "Hi", LineB };
        Run(7f);
        Assert.Equal("Hi", intro.zoneText.text);
    }

    /// <summary>
    /// Builds a fresh one-line intro with the given canLoad, holds X for 0.1 s after 3 s of typing,
    /// waits 0.3 s more and returns the active scene. An empty name means no scene has been loaded
    /// yet.
    /// </summary>
    string SceneAfterSkip(float canLoad)
    {
        Engine.Reset();
        GameStatusScript.canLoad = canLoad;
        var intro = Make<IntroSceneScript>("IntroScene");
        intro.lines = new[] { LineA };
        Run(3f);
        Hold("x", 0.1f);
        Run(0.3f);
        return Engine.ActiveScene;
    }

    /// <summary>
    /// With canLoad 0 the intro stays in place after X; with canLoad 1 it jumps to Stage0.
    /// </summary>
    [Fact]
    public void IntroSkipsOnXOnlyWhenASaveExists()
    {
        Assert.Equal("", SceneAfterSkip(0));
        Assert.Equal("Stage0", SceneAfterSkip(1));
    }

    // M3 Main menu

    [Fact]
    public void MainMenuShowsItsInterfaceAndForwardsToStageA3()
    {
        // The interface is switched off first so the test can see MainMenuScript turn it back on
        // within 0.08 s. The change to StageA3 falls between 0.08 and 0.1 s of run time.
        var menu = Make<MainMenuScript>("MainMenu");
        menu.MenuInterfaz.SetActive(false);

        Run(0.08f);
        Assert.True(menu.MenuInterfaz.activeSelf);
        Assert.Equal("", Engine.ActiveScene);
        Run(0.02f);
        Assert.Equal("StageA3", Engine.ActiveScene);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void MainMenuButtonsPlayTheirClipsHideTheMenuAndLoadStartGameScene()
    {
        var menu = Make<MainMenuScript>("MainMenu");

        // Each sound method swaps the source's clip and plays it. After one select call and one
        // can't-select call, the clip is the last one set and playCount is 2.
        menu.Selected();
        Assert.Same(menu.soundSelect, menu.audioSource.clip);
        menu.CantSelect();
        Assert.Same(menu.soundCannotSelect, menu.audioSource.clip);
        Assert.Equal(2, menu.audioSource.playCount);
        menu.Transition();
        Assert.False(menu.MenuInterfaz.activeSelf);
        // The load that LoadingScene starts only shows in ActiveScene after one more Engine.Step.
        menu.LoadingScene();
        Engine.Step();
        Assert.Equal("StartGameScene", Engine.ActiveScene);
    }

    [Fact]
    public void OldMenuStartsStageAAndLoadsTheSavedStage()
    {
        // Loaded is set to 1 so the test can check that StartGame clears it. The StageA load
        // arrives between 0.48 and 0.52 s after the call.
        GameStatusScript.Loaded = 1;
        var menu = Make<DungeonMainMenuScript>("DungeonMainMenu");
        menu.StartGame();
        Assert.Equal(0, GameStatusScript.Loaded);
        Run(0.48f);
        Assert.Equal("", Engine.ActiveScene);
        Run(0.04f);
        Assert.Equal("StageA", Engine.ActiveScene);

        // LoadGame picks the scene from OnStage: 2 gives StageB and 3 gives StageC, each after a
        // single step on a freshly reset engine.
        foreach (var (stage, scene) in new[] { (2f, "StageB"), (3f, "StageC") })
        {
            Engine.Reset();
            GameStatusScript.OnStage = stage;
            Make<DungeonMainMenuScript>("DungeonMainMenu").LoadGame();
            Engine.Step();
            Assert.Equal(scene, Engine.ActiveScene);
        }
    }

    // M4 Advisor and credits

    [Fact]
    public void AdvisorGoesToCreditsAfterThreeSecondsOrHalfASecondAfterX()
    {
        // Without input, the advisor changes to CreditsScene between 2.98 and 3 s. With X held at
        // 1 s, the change is in place by about 1.52 s, well before the 3 s mark.
        Make<AdvisorScript>("Advisor");
        Run(2.98f);
        Assert.Equal("", Engine.ActiveScene);
        Run(0.02f);
        Assert.Equal("CreditsScene", Engine.ActiveScene);

        Engine.Reset();
        Make<AdvisorScript>("Advisor");
        Run(1f);
        Hold("x", 0.02f);
        Run(0.5f);
        Assert.Equal("CreditsScene", Engine.ActiveScene);
    }

    [Fact]
    public void CreditsPulseTheFadesAndReturnToMainMenu()
    {
        // Both fade flags are zeroed first so the test sees CreditsSceneScript raise each one and
        // lower it again. StartStages goes up on the first step and drops within 0.2 s. ExitPanel
        // is up at about 3.6 s, and the MainMenu load follows within 0.2 s as ExitPanel drops.
        TransitionScript.StartStages = 0;
        TransitionScript.ExitPanel = 0;
        Make<CreditsSceneScript>("CreditsScene");

        Engine.Step();
        Assert.Equal(1, TransitionScript.StartStages);
        Run(0.2f);
        Assert.Equal(0, TransitionScript.StartStages);
        Run(3.4f);
        Assert.Equal(1, TransitionScript.ExitPanel);
        Assert.Equal("", Engine.ActiveScene);
        Run(0.2f);
        Assert.Equal(0, TransitionScript.ExitPanel);
        Assert.Equal("MainMenu", Engine.ActiveScene);
    }

    [Fact]
    public void PlayerEnteringTheCreditsTriggerLoadsCreditsScene()
    {
        // ClearLevel starts at 1 to show that the trigger puts it back to 0 while the player stays
        // away. Moving the player onto the trigger at the origin sets ToEvent and ClearLevel to 1.
        // CreditsScene then loads between 0.46 and 0.5 s later.
        ChangeSceneCreditsScript.ClearLevel = 1;
        PlayerScript.ToEvent = 0;
        var trigger = Make<ChangeSceneCreditsScript>("ToCredits");
        trigger.gameObject.AddComponent<BoxCollider2D>();
        GameObject player = Player(5f);
        Run(0.1f);
        Assert.Equal(0, ChangeSceneCreditsScript.ClearLevel);

        player.transform.position = Vector3.zero;
        Engine.Step();
        Assert.Equal(1, PlayerScript.ToEvent);
        Assert.Equal(1, ChangeSceneCreditsScript.ClearLevel);
        Run(0.46f);
        Assert.Equal("", Engine.ActiveScene);
        Run(0.04f);
        Assert.Equal("CreditsScene", Engine.ActiveScene);
    }

    // M5 Save and load: the rule SaveLoadTests does not cover

    [Fact]
    public void WithoutASaveFileTheStaticsKeepTheirValues()
    {
        // With no save file to read, making GameStatusScript records exactly one
        // NullReferenceException. canLoad and GalleryCPurchased keep the values set here, and
        // Loaded reads 1 afterwards.
        GameStatusScript.canLoad = 1;
        GameStatusScript.GalleryCPurchased = 1;
        GameStatusScript.Loaded = 0;

        Make<GameStatusScript>("GameStatus");

        Assert.IsType<System.NullReferenceException>(Assert.Single(Engine.Errors));
        Assert.Equal(1, GameStatusScript.canLoad);
        Assert.Equal(1, GameStatusScript.GalleryCPurchased);
        Assert.Equal(1, GameStatusScript.Loaded);
    }

    // M6 Store

    [Fact]
    public void StoreBuysEachItemOnceAndOnlyWithEnoughScore()
    {
        // Worked from a score of 1000. The first BuyRecovery takes 400 (leaving 600), and the
        // second is refused even with enough score because the recovery is already owned.
        // BuyShield then takes 500 (leaving 100), and BuyGalleryA at 100 is refused with
        // GalleryAPurchased still 0.
        GameStatusScript.playerScore = 1000;
        GameStatusScript.OrbeRecoveryPurchased = 0;
        GameStatusScript.ShieldPurchased = 0;
        GameStatusScript.GalleryAPurchased = 0;
        var store = Make<StoreScript>("Store");

        store.BuyRecovery();
        store.BuyRecovery();
        Assert.Equal(600, GameStatusScript.playerScore);
        Assert.Equal(1, GameStatusScript.OrbeRecoveryPurchased);
        store.BuyShield();
        store.BuyGalleryA();
        Assert.Equal(100, GameStatusScript.playerScore);
        Assert.Equal(1, GameStatusScript.ShieldPurchased);
        Assert.Equal(0, GameStatusScript.GalleryAPurchased);

        // The CifraScore label only shows the new score after the next step.
        Engine.Step();
        Assert.Equal("100", store.CifraScore.text);
    }

    [Fact]
    public void StoreLevelUpgradeSpendsScoreAndExperienceOneLevelPerCooldown()
    {
        // Score 1400 and experience 1069 pay for exactly two levels. The first costs 700 score and
        // 325 experience (leaving 700 and 744); the second costs 700 and 744 (leaving 0 and 0). A
        // call 0.2 s after a buy is refused by ButtonCooldown and a call 0.6 s after goes through,
        // so the cooldown ends somewhere in between.
        GameStatusScript.playerScore = 1400;
        GameStatusScript.playerExperience = 1069;
        GameStatusScript.PlayerBLevelPurchased = 0;
        StoreScript.ButtonCooldown = 0;
        var store = Make<StoreScript>("Store");
        Engine.Step();

        store.BuyPlayerBLevel();
        Assert.Equal(1, GameStatusScript.PlayerBLevelPurchased);
        Assert.Equal(700, GameStatusScript.playerScore);
        Assert.Equal(744, GameStatusScript.playerExperience);
        Run(0.2f);
        store.BuyPlayerBLevel();
        Assert.Equal(1, GameStatusScript.PlayerBLevelPurchased);

        Run(0.4f);
        store.BuyPlayerBLevel();
        Assert.Equal(2, GameStatusScript.PlayerBLevelPurchased);
        Assert.Equal(0, GameStatusScript.playerScore);
        Assert.Equal(0, GameStatusScript.playerExperience);
    }

    [Fact]
    public void StoreContinueSavesThePurchasesAndLoadsStartGameScene()
    {
        GameStatusScript.playerScore = 1500;
        GameStatusScript.Player3Purchased = 0;
        GameStatusScript.canLoad = 0;
        GameStatusScript.SaveGame = 0;
        Make<GameStatusScript>("GameStatus");
        // The errors logged while GameStatusScript starts without a save file are cleared here, so
        // the final Assert.Empty covers only the store flow.
        Engine.Errors.Clear();
        var store = Make<StoreScript>("Store");
        Engine.Step();

        store.BuyPlayer3();
        Engine.Step();
        store.ContinueButton();
        Run(0.1f);

        // 0.1 s after ContinueButton, the scene is StartGameScene, SaveGame is back at 0, and the
        // save file read back holds Player3Purchased 1 and CanLoad 1.
        Assert.Equal("StartGameScene", Engine.ActiveScene);
        Assert.Equal(0, GameStatusScript.SaveGame);
        Assert.Equal(1, DungeonSaveLoadData.LoadGameData().Player3Purchased);
        Assert.Equal(1, DungeonSaveLoadData.LoadGameData().CanLoad);
        Assert.Empty(Engine.Errors);
    }

    // M7 Game setup

    [Fact]
    public void GameSetupPicksPlayerStageAndPanelThenLoadsItemSelect()
    {
        // PlayerSelected starts at 2 so the test can see the scene's start reset it to 0 and show
        // only the player panel. Each choice then opens the next panel. PlayerA sets 1 and shows
        // the stages; StageC sets 3 and shows the enemies; Panel1 sets 1 and shows the start
        // button with the select clip.
        GameStatusScript.PlayerSelected = 2;
        GameStatusScript.StageSelected = 2;
        var setup = Make<StartGameSceneScript>("StartGameScene");
        Engine.Step();
        Assert.Equal(0, GameStatusScript.PlayerSelected);
        Assert.True(setup.PanelPlayerSelect.activeSelf);
        Assert.False(setup.PanelStagesSelect.activeSelf);

        setup.PlayerA();
        Assert.Equal(1, GameStatusScript.PlayerSelected);
        Assert.True(setup.PanelStagesSelect.activeSelf);
        Assert.False(setup.PanelPlayerSelect.activeSelf);
        setup.StageC();
        Assert.Equal(3, GameStatusScript.StageSelected);
        Assert.True(setup.PanelEnemiesSelect.activeSelf);
        setup.Panel1();
        Assert.Equal(1, GameStatusScript.PanelSelected);
        Assert.True(setup.StartButtonSelect.activeSelf);
        Assert.Same(setup.soundSelected, setup.audioSource.clip);

        setup.StartGame();
        Engine.Step();
        Assert.Equal("ItemSelectScene", Engine.ActiveScene);
    }

    [Fact]
    public void LockedPlayerStageAndPanelRefuseWithTheirSound()
    {
        // Player3, StageE and Panel3 are unbought. PlayerC, StageE and Panel3 each leave their
        // value as it was and play the can't-select clip, so playCount reaches 3. Once
        // Player3Purchased is 1, PlayerC sets 3 and moves on to the stage panel with the select
        // clip.
        GameStatusScript.Player3Purchased = 0;
        GameStatusScript.StageEPurchased = 0;
        GameStatusScript.Panel3Purchased = 0;
        GameStatusScript.PanelSelected = 1;
        var setup = Make<StartGameSceneScript>("StartGameScene");
        Engine.Step();

        setup.PlayerC();
        Assert.Equal(0, GameStatusScript.PlayerSelected);
        Assert.True(setup.PanelPlayerSelect.activeSelf);
        Assert.Same(setup.soundCannotSelected, setup.audioSource.clip);
        setup.StageE();
        Assert.Equal(0, GameStatusScript.StageSelected);
        setup.Panel3();
        Assert.Equal(1, GameStatusScript.PanelSelected);
        Assert.Equal(3, setup.audioSource.playCount);

        GameStatusScript.Player3Purchased = 1;
        setup.PlayerC();
        Assert.Equal(3, GameStatusScript.PlayerSelected);
        Assert.True(setup.PanelStagesSelect.activeSelf);
        Assert.Same(setup.soundSelected, setup.audioSource.clip);
    }

    // M8 Loadout

    [Fact]
    public void LoadoutShowsPurchasedItemsTakesFivePicksAndLoadsTheStage()
    {
        // Only purchased items are offered: OrbeRecoveryPurchased 1 shows ItemA, ShieldPurchased 0
        // hides ItemI, and the start resets ItemISelected to 0. The six slots sit at x = 0 to 5,
        // so a prefab's x tells which slot it went to.
        GameStatusScript.OrbeRecoveryPurchased = 1;
        GameStatusScript.ShieldPurchased = 0;
        GameStatusScript.ItemISelected = 1;
        GameStatusScript.StageSelected = 2;
        GameStatusScript.PlayerSelected = 1;
        var loadout = Make<ItemSelectScript>("ItemSelect");
        loadout.Object = new Transform[6];
        for (int slot = 0; slot < 6; slot++)
        {
            loadout.Object[slot] = new GameObject("Slot" + slot).transform;
            loadout.Object[slot].position = new Vector3(slot, 0f, 0f);
        }
        Engine.Step();
        Assert.Equal(0, GameStatusScript.ItemISelected);
        Assert.True(loadout.ItemA.activeSelf);
        Assert.False(loadout.ItemI.activeSelf);
        Assert.False(loadout.ItemAPrefab.activeSelf);

        // Six different picks and a repeat. Only the first five are taken, so ItemF stays
        // unselected with its prefab hidden, and the repeated A changes nothing. Pick n lands in
        // slot n, so A (the first pick) sits at x = 1 and E (the fifth) at x = 5.
        loadout.ChooseItemA();
        loadout.ChooseItemB();
        loadout.ChooseItemC();
        loadout.ChooseItemD();
        loadout.ChooseItemE();
        loadout.ChooseItemF();
        loadout.ChooseItemA();
        Assert.Equal(1, GameStatusScript.ItemASelected);
        Assert.Equal(1, GameStatusScript.ItemESelected);
        Assert.Equal(0, GameStatusScript.ItemFSelected);
        Assert.True(loadout.ItemASelected.activeSelf);
        Assert.Equal(1f, loadout.ItemAPrefab.transform.position.x);
        Assert.Equal(5f, loadout.ItemEPrefab.transform.position.x);
        Assert.False(loadout.ItemFPrefab.activeSelf);

        // With StageSelected 2 and PlayerSelected 1, StartGame loads StageBonus1 after one step.
        loadout.StartGame();
        Engine.Step();
        Assert.Equal("StageBonus1", Engine.ActiveScene);
        Assert.Empty(Engine.Errors);
    }

    // M9 Gallery

    [Fact]
    public void GalleryPagesShowsPurchaseChecksAndQuits()
    {
        // The start shows the first background, ticks only the purchased gallery (B here) and
        // plays MelodySoundV2.
        GameStatusScript.GalleryAPurchased = 0;
        GameStatusScript.GalleryBPurchased = 1;
        var gallery = Make<HGalleryScript>("HGallery");
        Engine.Step();
        Assert.True(gallery.BG00.activeSelf);
        Assert.False(gallery.BG01.activeSelf);
        Assert.True(gallery.CheckIconoB.activeSelf);
        Assert.False(gallery.CheckIconoA.activeSelf);
        Assert.Same(gallery.MelodySoundV2, gallery.audioSource.clip);
        Assert.True(gallery.audioSource.isPlaying);

        gallery.NextImage();
        Engine.Step();
        Assert.True(gallery.BG01.activeSelf);
        Assert.False(gallery.BG00.activeSelf);
        // Two NextImage calls with no frame between them leave i at 2 after the run, with BG02
        // shown one past BG01.
        gallery.NextImage();
        gallery.NextImage();
        Run(0.04f);
        Assert.Equal(2, gallery.i);
        Assert.True(gallery.BG02.activeSelf);
        gallery.PrevImage();
        Engine.Step();
        Assert.True(gallery.BG01.activeSelf);

        // ExitGame asks the engine to quit rather than changing scene.
        gallery.ExitGame();
        Assert.True(Engine.QuitRequested);
    }

    // M10 Pause

    static PanelPauseScript Pause()
    {
        // Clears the flags that the tests below show refusing a pause, so each pause test starts
        // where only the start delay matters.
        PanelSaveScript.OnSavePanel = 0;
        PlayerScript.Defeated = false;
        PlayerScript.OnStore = false;
        PlayerScript.ClearedLevel = false;
        PlayerScript.ClearLevel = 0;
        PlayerScript.ToEvent = 0;
        return Make<PanelPauseScript>("PanelPause");
    }

    [Fact]
    public void SpacePausesAndTheButtonsResumeQuitOrLeaveForMainMenu()
    {
        // The 3.1 s run gets past the start delay. Pausing sets timeScale to 0, shows the panel,
        // sets ToEvent to 1 and sets the clip to soundPause; ContinueButton undoes each of these.
        var pause = Pause();
        Run(3.1f);
        Hold("space", 0.02f);
        Assert.True(PanelPauseScript.Paused);
        Assert.Equal(0, Time.timeScale);
        Assert.True(pause.PanelPause.activeSelf);
        Assert.Equal(1, PlayerScript.ToEvent);
        Assert.Same(pause.soundPause, pause.audioSource.clip);

        pause.ContinueButton();
        Assert.Equal(1, Time.timeScale);
        Assert.False(pause.PanelPause.activeSelf);
        Assert.False(PanelPauseScript.Paused);
        Assert.Equal(0, PlayerScript.ToEvent);

        Hold("space", 0.02f);
        Assert.Equal(0, Time.timeScale);
        // ToMainMenu puts timeScale back to 1 before leaving, and the MainMenu load is in place
        // after five steps.
        pause.ToMainMenu();
        Assert.Equal(1, Time.timeScale);
        for (int step = 0; step < 5; step++) Engine.Step();
        Assert.Equal("MainMenu", Engine.ActiveScene);

        pause.ExitGameButton();
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void PauseIsRefusedDuringTheFirstThreeSeconds()
    {
        // Space is pressed and left down. At 2.96 s the pause is still refused, and by 3.06 s the
        // held key has paused the game.
        Pause();
        Input.Press("space");
        Run(2.96f);
        Assert.False(PanelPauseScript.Paused);
        Run(0.1f);
        Assert.True(PanelPauseScript.Paused);
    }

    [Fact]
    public void PlayerADefeatBlocksThePause()
    {
        // A PlayerAScript with its own collider and body is touched by an overlapping Enemy at 1
        // HP, so it sets Defeated itself. A space press after that leaves the game unpaused with
        // timeScale at 1.
        GameStatusScript.NewGame = 1;
        GameStatusScript.ShieldPurchased = 0;
        Pause();
        var playerA = Make<PlayerAScript>("PlayerA", "Player");
        playerA.gameObject.AddComponent<BoxCollider2D>();
        playerA.rb2D = playerA.gameObject.AddComponent<Rigidbody2D>();
        playerA.MaxMunitionActive = 300;
        Run(3.1f);

        playerA.playerHP = 1;
        var enemy = new GameObject("Enemy") { tag = "Enemy" };
        enemy.AddComponent<BoxCollider2D>();
        enemy.transform.position = playerA.transform.position;
        Engine.Step();
        Assert.True(PlayerAScript.Defeated);

        Hold("space", 0.1f);
        Assert.False(PanelPauseScript.Paused);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PauseIsRefusedOnTheSavePanelInTheStoreAndAtLevelClear()
    {
        // Each action sets one blocking flag on a freshly reset engine after the start delay, so
        // each flag is shown to refuse the pause on its own.
        System.Action[] blocks =
        {
            () => PanelSaveScript.OnSavePanel = 1,
            () => PlayerScript.OnStore = true,
            () => PlayerScript.ClearedLevel = true,
            () => PlayerScript.ClearLevel = 1,
        };
        foreach (System.Action block in blocks)
        {
            Engine.Reset();
            Pause();
            Run(3.1f);
            block();
            Hold("space", 0.1f);
            Assert.False(PanelPauseScript.Paused);
        }
    }

    // M11 Save point

    [Fact]
    public void SavePanelOpensInRangeOnXAndSaveButtonAsksForASave()
    {
        // Player(3f) starts the player out of reach, so the first X leaves the panel shut. At x =
        // 1.5 the X opens it and sets OnSavePanel and ToEvent to 1.
        GameStatusScript.SaveGame = 0;
        GameStatusScript.canLoad = 0;
        PlayerScript.ToEvent = 0;
        Make<GameStatusScript>("GameStatus");
        Engine.Errors.Clear();
        GameObject player = Player(3f);
        var save = Make<PanelSaveScript>("PanelSave");
        Engine.Step();

        Hold("x", 0.1f);
        Assert.False(save.PanelSave.activeSelf);
        player.transform.position = new Vector3(1.5f, 0f, 0f);
        Hold("x", 0.1f);
        Assert.True(save.PanelSave.activeSelf);
        Assert.Equal(1, PanelSaveScript.OnSavePanel);
        Assert.Equal(1, PlayerScript.ToEvent);

        // One step after SaveButton, the file at SavePath exists and SaveGame is back at 0. The
        // saved CanLoad is 1, MoveStages is 2 and soundSave is the clip.
        save.SaveButton();
        Engine.Step();
        Assert.True(File.Exists(SavePath));
        Assert.Equal(0, GameStatusScript.SaveGame);
        Assert.Equal(1, DungeonSaveLoadData.LoadGameData().CanLoad);
        Assert.Equal(2, GameStatusScript.MoveStages);
        Assert.Same(save.soundSave, save.audioSource.clip);

        save.ContinueButton();
        Assert.False(save.PanelSave.activeSelf);
        Assert.Equal(0, PanelSaveScript.OnSavePanel);
        Assert.Equal(0, PlayerScript.ToEvent);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SavePointTypesItsLineThenClearsAndOpensAgain()
    {
        // X near the point sets Picked to 2, OnText to 1 and ToEvent to 1. The line is typed
        // within 0.3 s and cleared about 1.6 s later with ToEvent back to 0. A second X types it
        // again.
        SavePointSpriteVersion2Script.Picked = 0;
        PlayerScript.ToEvent = 0;
        Player(1f);
        var point = Make<SavePointSpriteVersion2Script>("SavePoint");
        point.lines = new[] { "Saved." };
        Engine.Step();

        Hold("x", 0.02f);
        Assert.Equal(2, SavePointSpriteVersion2Script.Picked);
        Assert.Equal(1, SavePointSpriteVersion2Script.OnText);
        Assert.Equal(1, PlayerScript.ToEvent);
        Run(0.3f);
        Assert.Equal("Saved.", point.zoneText.text);

        Run(1.6f);
        Assert.Equal("", point.zoneText.text);
        Assert.Equal(0, PlayerScript.ToEvent);
        Hold("x", 0.02f);
        Run(0.3f);
        Assert.Equal("Saved.", point.zoneText.text);
        Assert.Equal(1, PlayerScript.ToEvent);
    }

    // M12 Fades

    static void Pulse(System.Action<float> flag)
    {
        // Raises a static flag for exactly one step and then drops it, so a script that watches
        // the flag sees it for a single frame.
        flag(1);
        Engine.Step();
        flag(0);
    }

    [Fact]
    public void TransitionRunsTheFadeInClearLevelAndExitFadesFromItsFlags()
    {
        // ClearLevel starts at 1 and the image stays hidden for the first 0.5 s. A StartStages
        // pulse shows the image at once and sets ToEvent. By 1.5 s the image is hidden with alpha
        // 0 and ToEvent back to 0.
        TransitionScript.StartStages = 0;
        TransitionScript.ClearLevel = 1;
        PlayerScript.ToEvent = 0;
        var fade = Make<TransitionScript>("Transition");
        Run(0.5f);
        Assert.False(fade.TransitionImage.activeSelf);

        Pulse(v => TransitionScript.StartStages = v);
        Assert.True(fade.TransitionImage.activeSelf);
        Assert.Equal(1, PlayerScript.ToEvent);
        Run(1.5f);
        Assert.False(fade.TransitionImage.activeSelf);
        Assert.Equal(0, fade.TransitionSprite.color.a);
        Assert.Equal(0, PlayerScript.ToEvent);

        // A ClearLevel pulse shows a fully opaque image by 0.7 s, hides it 1.1 s later and leaves
        // ToEvent at 1. An ExitPanel pulse shows the image at once and hides it within 1.3 s.
        Pulse(v => TransitionScript.ClearLevel = v);
        Run(0.7f);
        Assert.True(fade.TransitionImage.activeSelf);
        Assert.Equal(1, fade.TransitionSprite.color.a);
        Run(1.1f);
        Assert.False(fade.TransitionImage.activeSelf);
        Assert.Equal(1, PlayerScript.ToEvent);

        Pulse(v => TransitionScript.ExitPanel = v);
        Assert.True(fade.TransitionImage.activeSelf);
        Run(1.3f);
        Assert.False(fade.TransitionImage.activeSelf);
    }

    // M13 Music

    [Fact]
    public void MusicButtonsToggleMusicOnOutsideTheirCooldown()
    {
        // The music script's start turns MusicOn from 0 to 1 and shows the On label. A StopMusic
        // call right away is ignored; one 0.5 s later works and swaps the labels. PlayMusic 0.5 s
        // after that turns the music back on.
        GameStatusScript.MusicOn = 0;
        var music = Make<MusicScript>("Music");
        Engine.Step();
        Assert.Equal(1, GameStatusScript.MusicOn);
        Assert.True(music.TextButtonOn.activeSelf);

        music.StopMusic();
        Assert.Equal(1, GameStatusScript.MusicOn);
        Run(0.5f);
        music.StopMusic();
        Assert.Equal(0, GameStatusScript.MusicOn);
        Assert.True(music.TextButtonOff.activeSelf);
        Assert.False(music.TextButtonOn.activeSelf);
        Run(0.5f);
        music.PlayMusic();
        Assert.Equal(1, GameStatusScript.MusicOn);
        Assert.True(music.TextButtonOn.activeSelf);
    }

    /// <summary>
    /// Makes all four music scripts on a reset engine with the given MusicOn. It returns whether
    /// each source is playing, in the order stage, start scene, plain, bunny. The plain and bunny
    /// clips are checked whatever MusicOn is; the stage clip is checked only when music is on.
    /// </summary>
    static bool[] StageMusicPlaying(float musicOn)
    {
        Engine.Reset();
        GameStatusScript.MusicOn = musicOn;
        var stage = Make<StageCMusicScript>("StageMusic");
        var startScene = Make<StartGameSceneMusicScript>("StartGameSceneMusic");
        var plain = Make<StageMusicScript>("Music");
        var bunny = Make<StageBunnyCostumeAudioSoundScript>("BunnyAudio");
        Engine.Step();
        Assert.Same(plain.MelodyStartGameScene, plain.audioSource.clip);
        Assert.Same(bunny.StageBCSound, bunny.audioSource.clip);
        if (musicOn == 1) Assert.Same(stage.MelodyStartGameScene, stage.audioSource.clip);
        return new[] { stage.audioSource.isPlaying, startScene.audioSource.isPlaying, plain.audioSource.isPlaying, bunny.audioSource.isPlaying };
    }

    [Fact]
    public void StageMusicPlaysAtStartWhereMusicIsOnOrUnchecked()
    {
        // With MusicOn 0, StageCMusicScript and StartGameSceneMusicScript stay silent, while
        // StageMusicScript and the bunny audio play anyway.
        Assert.Equal(new[] { true, true, true, true }, StageMusicPlaying(1));
        Assert.Equal(new[] { false, false, true, true }, StageMusicPlaying(0));
    }

    [Fact]
    public void MelodyPlaysItsSoundThenItsSongAndStopsWhileMusicIsOff()
    {
        // MelodySound is playing at 1.52 s, and MelodySong has replaced it by about 9 s. Setting
        // MusicOn to 0 stops the source within one step.
        GameStatusScript.MusicOn = 1;
        GameStatusScript.UnlockGalleryV2 = 1;
        var melody = Make<MelodySoundScript>("Melody");
        Run(1.52f);
        Assert.Same(melody.MelodySound, melody.audioSource.clip);
        Assert.True(melody.audioSource.isPlaying);
        Run(7.5f);
        Assert.Same(melody.MelodySong, melody.audioSource.clip);

        GameStatusScript.MusicOn = 0;
        Engine.Step();
        Assert.False(melody.audioSource.isPlaying);
    }

    // M14 Ammo marker

    [Fact]
    public void AmmoMarkerMovesToTheChosenBox()
    {
        // SetMunition 3 moves the marker onto boxD. Setting 7 afterwards leaves the marker where
        // it was.
        PlayerAScript.SetMunition = 3;
        var marker = Make<MunitionSelectScript>("MunitionSelect");
        marker.boxD.position = new Vector3(4f, 2f, 0f);
        Engine.Step();
        Assert.Equal(new Vector3(4f, 2f, 0f), marker.transform.position);

        PlayerAScript.SetMunition = 7;
        Engine.Step();
        Assert.Equal(new Vector3(4f, 2f, 0f), marker.transform.position);
    }
}
