/*
 * Checks the gameplay HUD and its popups in a built scene: the start message, the pause menu with
 * its ads and scene loads, sound and sensitivity, small and full-screen dialogs, control buttons
 * that write player input, the generic button, bomb defusing, the countdown timer, progress and
 * alerts, end screens and music. Tests advance time with EngineLoop.Run and read UI text, object
 * activity, positions, log lines and Time.timeScale. Static events are subscribed and unsubscribed
 * within the same test, so no handler outlives it.
 */
using Belderix;
using Belderix.Controller;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HudTests : SceneTest
{
    /// <summary>
    /// First Text under a component, the label whose text the tests compare.
    /// </summary>
    Text Label(Component c) => c.GetComponentInChildren<Text>();

    [Fact]
    public void StartPopupSetsTargetAndKillCountThenSlidesOut()
    {
        // The target must be 2 to 4 and shows up as "Kill :N" in the start message and "0/N" in
        // the kill count.
        EngineLoop.Run(0.5f);
        int target = GameController.Instance.maxLevelEnemies;
        Assert.InRange(target, 2, 4);
        Assert.Contains("Kill :" + target, Label(scene.startMessage).text);
        Assert.Equal("0/" + target, Label(scene.killCount).text);
        Assert.Equal(Vector3.zero, scene.startMessage.transform.localPosition);
        // StartMission moves the message from the centre to y = 800 within 0.3 s, and it is
        // deactivated by 0.6 s.
        scene.startMessage.StartMission();
        EngineLoop.Run(0.3f);
        Assert.Equal(new Vector3(0, 800, 0), scene.startMessage.transform.localPosition);
        EngineLoop.Run(0.3f);
        Assert.False(scene.startMessage.gameObject.activeSelf);
    }

    [Fact]
    public void PauseSlidesInAsksForAnAdThenFreezesAndResumeUnfreezes()
    {
        EngineLoop.Run(0.5f);
        scene.hud.OnPauseButtonClick();
        // The ad is requested at once; at 0.2 s the menu has not frozen the game yet, and at 0.4 s
        // timeScale is 0 with the panel at (640, 360).
        Assert.True(Logged("Unity Ads shown"));
        EngineLoop.Run(0.2f);
        Assert.Equal(1, Time.timeScale);
        EngineLoop.Run(0.2f);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(new Vector3(640, 360, 0), scene.pause.transform.GetChild(0).position);
        // Resume restores timeScale 1 and hides the menu at once, with no Run in between.
        scene.pause.OnResumeButtonClick();
        Assert.Equal(1, Time.timeScale);
        Assert.False(scene.pause.gameObject.activeSelf);
    }

    [Theory]
    [InlineData("Home", 1)]
    [InlineData("Replay", 2)]
    public void PauseHomeAndReplayLoadTheirSceneThroughTheLoadingScreen(string button, int sceneIndex)
    {
        EngineLoop.Run(0.5f);
        scene.hud.OnPauseButtonClick();
        EngineLoop.Run(0.5f);
        // Clearing the log first means exactly two "shown" lines come from this click.
        EngineLoop.Log.Clear();
        // Pause buttons are taken in child order, index 1 for Home and 2 for Replay.
        scene.pause.GetComponentsInChildren<Button>()[button == "Home" ? 1 : 2].onClick.Invoke();
        // timeScale is back to 1 before the load, and 0.1 s later the active scene has the
        // expected build index, the HUD is destroyed and the ads object still exists.
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(2, EngineLoop.Log.FindAll(l => l.Contains("shown")).Count);
        EngineLoop.Run(0.1f);
        Assert.Equal(sceneIndex, SceneManager.GetActiveScene().buildIndex);
        Assert.False(scene.hud);
        Assert.True(scene.ads);
    }

    [Fact]
    public void SoundButtonFlipsSettingIconAndAudioAndSliderStoresSensitivity()
    {
        EngineLoop.Run(0.5f);
        // The icon is fetched including inactive objects, since the pause menu is not open yet.
        Image icon = GameScene_Image(scene.pause, "Sound");
        scene.hud.OnPauseButtonClick();
        EngineLoop.Run(0.5f);
        Assert.False(AudioListener.pause);
        Assert.Equal("SoundOn", icon.sprite.name);
        // One click pauses AudioListener, stores sound as off and swaps the sprite from SoundOn to
        // SoundOff.
        scene.pause.OnSoundButtonClick();
        Assert.True(AudioListener.pause);
        Assert.False(scene.menu.IsSoundOn);
        Assert.Equal("SoundOff", icon.sprite.name);
        // Setting the slider value must write 0.3 into the menu's SensitivityValue through its
        // change handler.
        scene.pause.GetComponentInChildren<Slider>().value = 0.3f;
        Assert.Equal(0.3f, scene.menu.SensitivityValue);
    }

    /// <summary>
    /// Finds a child Image by name, inactive ones included; Array.Find returns null when no name
    /// matches.
    /// </summary>
    static Image GameScene_Image(Component root, string name) =>
        System.Array.Find(root.GetComponentsInChildren<Image>(true), i => i.name == name);

    [Fact]
    public void SmallDialogWithoutButtonsClosesAfterThreeSeconds()
    {
        EngineLoop.Run(0.5f);
        // A title plus instruction with no buttons: the positive button stays hidden, analytics
        // logs the title, and the popup closes between 2.9 and 3.1 s.
        scene.dialog.Show("Hello", instruction: "Note");
        Assert.True(scene.smallPopUp.gameObject.activeSelf);
        Assert.False(scene.smallPopUp.positiveButton.gameObject.activeSelf);
        Assert.Equal("Note", scene.smallPopUp.instructionText.text);
        Assert.True(Logged("Analytics event Title :Hello / PopUp"));
        EngineLoop.Run(2.9f);
        Assert.True(scene.smallPopUp.gameObject.activeSelf);
        EngineLoop.Run(0.2f);
        Assert.False(scene.smallPopUp.gameObject.activeSelf);
        // A plain show followed one second later by a dialog with a Yes button must still be open
        // at 2.5 s, past when the first one would have closed.
        scene.dialog.Show("Hello");
        EngineLoop.Run(1);
        scene.dialog.Show("Sure?", "Yes");
        EngineLoop.Run(2.5f);
        Assert.True(scene.smallPopUp.gameObject.activeSelf);
    }

    [Fact]
    public void FullScreenDialogWithButtonsStaysEndsSprintAndReachesSubscribers()
    {
        EngineLoop.Run(0.5f);
        scene.hud.OnSprintButtonClick();
        Assert.True(scene.input.sprintHold);
        int yes = 0, no = 0;
        Dialog.ButtonClick onYes = () => yes++, onNo = () => no++;
        Dialog.YesButton += onYes;
        Dialog.NoButton += onNo;
        // Opening the full-screen dialog releases sprintHold, hides the instruction text and
        // labels the negative button "No"; unlike the small popup it is still up after four
        // seconds.
        scene.dialog.Show("Sure?", "Yes", "No", fullScreen: true);
        Assert.False(scene.input.sprintHold);
        Assert.False(scene.largePopUp.instructionText.gameObject.activeSelf);
        Assert.Equal("No", Label(scene.largePopUp.negativeButton).text);
        EngineLoop.Run(4);
        Assert.True(scene.largePopUp.gameObject.activeSelf);
        // One tap on No and one YesEventFire call must each reach their subscriber once, and the
        // dialog is closed afterwards.
        scene.largePopUp.negativeButton.onClick.Invoke();
        scene.dialog.YesEventFire();
        Dialog.YesButton -= onYes;
        Dialog.NoButton -= onNo;
        Assert.Equal((1, 1), (yes, no));
        Assert.False(scene.largePopUp.gameObject.activeSelf);
    }

    [Fact]
    public void ControlButtonsReachThePlayersInput()
    {
        EngineLoop.Run(0.5f);
        // Each name gets the suffix "Button" and is looked up among the HUD's active buttons; a
        // missing one gives null and throws on onClick.
        foreach (string b in new[] { "Fire", "Reload", "Zoom", "NextWeapon", "PrevWeapon", "Grenade", "Prone", "Jump", "Cover", "NextCover", "GameType", "Sprint", "View" })
            System.Array.Find(scene.hud.GetComponentsInChildren<Button>(), x => x.name == b + "Button").onClick.Invoke();
        InputControl i = scene.input;
        // After all thirteen clicks every listed input flag is set, coverDestination is 1, the
        // player is in third person and the sprint icon is shown.
        Assert.True(i.fireHold && i.reloadPress && i.zoomPress && i.selectNextPress && i.selectPrevPress && i.grenadeHold && i.proneHold && i.jumpHold && i.crouchHold && i.gameTypeToggle && i.sprintHold);
        Assert.Equal(1, i.coverDestination);
        Assert.True(scene.player.thirdPerson);
        Assert.True(GameScene_Image(scene.hud, "SprintIcon").gameObject.activeSelf);
        // Enabling the cover button shows both side buttons; the left one sets coverDestination to
        // 0.
        scene.hud.SetCoverButton(true);
        scene.hud.OnLeftCoverButtonClick();
        Assert.True(scene.hud.leftCoverButton.activeSelf && scene.hud.rightCoverButton.activeSelf);
        Assert.Equal(0, i.coverDestination);
        Sprite pistol = new Sprite("Pistol");
        scene.hud.ChangeWeaponIcon(pistol);
        Assert.Equal(pistol, GameScene_Image(scene.hud, "WeaponIcon").sprite);
        scene.hud.OnInventoryButtonClick();
        Assert.True(scene.inventoryPanel.activeSelf);
        scene.hud.ShowInAppStore();
        Assert.True(scene.store.gameObject.activeSelf);
    }

    [Fact]
    public void GenericButtonShowsItsSpriteAndTapReachesSubscribers()
    {
        EngineLoop.Run(0.5f);
        int taps = 0;
        RFPSUIController.ButtonClick onTap = () => taps++;
        RFPSUIController.onClick += onTap;
        Sprite s = new Sprite("Open");
        // The sprite passed to ShowButton must appear on the generic button, and one tap reaches
        // the onClick subscriber once.
        scene.hud.ShowButton(s, true);
        Assert.Equal(s, scene.genericButton.image.sprite);
        scene.genericButton.onClick.Invoke();
        RFPSUIController.onClick -= onTap;
        Assert.Equal(1, taps);
    }

    [Fact]
    public void HoldingDefuseForTheFullTimeDefusesTheBomb()
    {
        EngineLoop.Run(0.5f);
        int defused = 0;
        RFPSUIController.ButtonClick onDefused = () => defused++;
        RFPSUIController.OnBombDefused += onDefused;
        // Defuse time 2: after one second the text starts "Defusing Bomb 5", i.e. 1 of 2 s as 50
        // %.
        scene.hud.ShowDefuseBombButton(true, 2);
        scene.hud.OnDefuseButtonClick(true);
        EngineLoop.Run(1);
        Assert.StartsWith("Defusing Bomb 5", scene.progressMsg.text);
        // At 2.1 s OnBombDefused has fired once, the message reads defused and the button is
        // hidden; a further second hides the message.
        EngineLoop.Run(1.1f);
        RFPSUIController.OnBombDefused -= onDefused;
        Assert.Equal(1, defused);
        Assert.Equal("Bomb Has Been Defused..", scene.progressMsg.text);
        Assert.False(scene.defuseButton.activeSelf);
        EngineLoop.Run(1);
        Assert.False(scene.progressMsg.gameObject.activeInHierarchy);
    }

    [Fact]
    public void DefusingBesideARunningCountdownKeepsItsOwnTimeAndLettingGoLeavesTheCountdownRunning()
    {
        EngineLoop.Run(0.5f);
        // A 30 s timer and a 5 s defuse run together; one second of defusing reads 1/5 = 20 %.
        scene.hud.StartTimer(30);
        scene.hud.ShowDefuseBombButton(true, 5);
        scene.hud.OnDefuseButtonClick(true);
        EngineLoop.Run(1);
        Assert.Equal("Defusing Bomb 20 %", scene.progressMsg.text);
        // Letting go hides the progress within 0.1 s but keeps the button; the timer keeps
        // running, and 3.1 s after the start it shows 00 : 26, since 26.9 s left is cut to whole
        // seconds.
        scene.hud.OnDefuseButtonClick(false);
        EngineLoop.Run(0.1f);
        Assert.False(scene.progressMsg.gameObject.activeInHierarchy);
        Assert.True(scene.defuseButton.activeSelf);
        EngineLoop.Run(2);
        Assert.Equal("00 : 26", scene.timerText.text);
    }

    [Fact]
    public void TimerCountsDownAndRaisesEndOrStopsWithout()
    {
        EngineLoop.Run(0.5f);
        int ends = 0;
        scene.hud.End += () => ends++;
        // After 1.5 s of a 65 s timer, 63.5 s remain and read "01 : 03" as minutes and whole
        // seconds; 64 s later End has fired once and the text is hidden.
        scene.hud.StartTimer(65);
        EngineLoop.Run(1.5f);
        Assert.Equal("01 : 03", scene.timerText.text);
        EngineLoop.Run(64);
        Assert.Equal(1, ends);
        Assert.False(scene.timerText.gameObject.activeInHierarchy);
        // Starting twice in a row raises End only once, so a restart replaces the running
        // countdown.
        scene.hud.StartTimer(2);
        scene.hud.StartTimer(2);
        EngineLoop.Run(3);
        Assert.Equal(2, ends);
        scene.hud.StartTimer(10);
        EngineLoop.Run(1);
        // StopTimer ends the countdown without raising End and leaves "00 : 00".
        scene.hud.StopTimer();
        EngineLoop.Run(1);
        Assert.Equal(2, ends);
        Assert.Equal("00 : 00", scene.timerText.text);
        // 125 s formats as "02 : 05" with the suffix appended; passing false hides the text.
        scene.hud.ShowTimerText(125, "left");
        Assert.Equal("02 : 05 left", scene.timerText.text);
        scene.hud.ShowTimerText(5, false);
        Assert.False(scene.timerText.gameObject.activeInHierarchy);
    }

    [Fact]
    public void ProgressAndAlerts()
    {
        EngineLoop.Run(0.5f);
        Sprite icon = new Sprite("Icon");
        scene.hud.ShowProgress(true, 0.5f, "Loading", icon);
        Assert.Equal("Loading", scene.progressMsg.text);
        scene.hud.ShowProgressBar(0.7f, "More");
        Assert.Equal("More", scene.progressMsg.text);
        // The alert object is taken by child position 7, so reordering the HUD's children changes
        // what this reads.
        GameObject fire = scene.hud.transform.GetChild(7).gameObject;
        scene.hud.ThirstAlert(true);
        Assert.False(fire.activeSelf);
        scene.hud.HungerAlert(false);
        Assert.True(fire.activeSelf);
    }

    [Fact]
    public void EndScreensAskTheirAdAndSlideInWithWorkingButtons()
    {
        EngineLoop.Run(0.5f);
        // Failing logs a Chartboost interstitial and freezes the game within 0.5 s; its resume
        // button restores timeScale 1.
        scene.hud.OnGameFailed();
        Assert.True(Logged("Chartboost interstitial shown"));
        EngineLoop.Run(0.5f);
        Assert.Equal(0, Time.timeScale);
        scene.gameFailed.OnResumeButtonClick();
        Assert.Equal(1, Time.timeScale);
        // The completed panel reaches (640, 360) in 0.5 s, and its Home button loads build index
        // 1.
        scene.hud.OnGameCompleted();
        EngineLoop.Run(0.5f);
        Assert.Equal(new Vector3(640, 360, 0), scene.gameCompleted.transform.GetChild(0).position);
        scene.gameCompleted.OnHomeButtonClick();
        EngineLoop.Run(0.1f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void HudStartPlaysGameplayMusicLooped()
    {
        // A tenth of a second after start the sound object's AudioSource must be playing
        // GamePlayMusic with looping on.
        EngineLoop.Run(0.1f);
        AudioSource music = scene.sound.GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.loop);
        Assert.Equal("GamePlayMusic", music.clip.name);
    }
}
