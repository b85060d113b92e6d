/*
 * Builds the game's whole scene in code: one managers object carrying the framework singletons,
 * then the player, the camera and the game manager, a UI canvas with the main menu, its sub-menu,
 * toggles and panels, the ad object with its ad IDs, and a split-test component that shows or
 * hides a badge. Inspector references and button listeners are wired by hand after each object is
 * made. Every object is made through Obj, which records it in a list that Find searches by
 * component type name or by object name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Alrenix.Framework.Currencies;
using Alrenix.Framework.Platform;
using Alrenix.Framework.Stats;
using Alrenix.Module.Character;
using Alrenix.StackJump.Ads;
using Alrenix.StackJump.Analytics;
using Alrenix.StackJump.Gameplay;
using Alrenix.StackJump.Themes;
using Alrenix.StackJump.UI;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

/// <summary>
/// What Unity's scene file would hold: the game's objects, their components and inspector references.
/// Screen coordinates have their origin at the bottom left of a 1080x1920 screen.
/// </summary>
public static class Scene
{
    public const float Width = 1080, Height = 1920;
    /// <summary>
    /// Every object Build makes, in creation order; Find searches only this list.
    /// </summary>
    static readonly List<GameObject> made = new List<GameObject>();

    public static void Build()
    {
        // Emptied first, so a second Build leaves Find searching only the new objects.
        made.Clear();
        // The billing product list is set before any component is created.
        NPSettings.Billing.Products = new[] { new BillingProduct { Name = "RemoveAds", ProductIdentifier = "com.miterix.mfp18.noads", Description = "Remove ads" } };

        // All these components share one object; Singleton<T>.InstanceExists finds them with
        // FindObjectOfType, so their Instance properties return these rather than making new
        // objects.
        GameObject managers = Obj("Managers", null, typeof(CurrencyManager), typeof(StatManager), typeof(AudioController), typeof(SplitTestManager),
            typeof(ThemeManager), typeof(CharacterManager), typeof(TenjinController), typeof(Alrenix.StackJump.LevelManager.LevelManager), typeof(ThemeBuilder),
            typeof(BackButton), typeof(AnalyticsTracker), typeof(ExtraMixpanelEvents), typeof(IAPManager));

        GameObject player = Obj("Player", null, typeof(Player), typeof(Rigidbody));
        // The model's bounds form a unit cube centred half a unit up, spanning y 0 to 1 above the
        // player's origin.
        Obj("Model", player.transform, typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>().bounds = new Bounds(new Vector3(0, 0.5f, 0), new Vector3(1, 1, 1));
        Obj("Main Camera", null, typeof(Camera), typeof(CameraFollow));
        // ChunksManager and GameManager share one object.
        GameManager game = Obj("GameManager", null, typeof(ChunksManager), typeof(GameManager)).GetComponent<GameManager>();
        game.playerGO = player;
        game.stackFallAnimation = new AnimationCurve();
        Obj("EventSystem", null, typeof(EventSystem));

        // Canvas and menu containers have zero size; only their children are sized.
        Transform canvas = Ui("Canvas", null, Width / 2, Height / 2, 0, 0).transform;
        MainMenu menu = Ui("MainMenu", canvas, Width / 2, Height / 2, 0, 0, typeof(CanvasGroup), typeof(MainMenu)).GetComponent<MainMenu>();
        menu.canvasGroup = menu.GetComponent<CanvasGroup>();
        Button title = Ui("Title", menu.transform, 540, 1550, 800, 200, typeof(Text), typeof(Button), typeof(DOTweenAnimation)).GetComponent<Button>();
        title.onClick.AddListener(menu.OnTitlePress);
        title.GetComponent<DOTweenAnimation>().duration = 0.5f;
        menu.HighScore = Ui("HighScore", menu.transform, 540, 1350, 400, 100, typeof(Text)).GetComponent<Text>();
        menu.LastScore = Ui("LastScore", menu.transform, 540, 1250, 400, 100, typeof(Text)).GetComponent<Text>();
        // Two listeners run in the order they were added: the menu closes, then the game starts.
        game.startButton = Ui("buttonPlay", menu.transform, 540, 800, 400, 150, typeof(Text), typeof(Button), typeof(DOTweenAnimation)).GetComponent<Button>();
        game.startButton.onClick.AddListener(menu.Close);
        game.startButton.onClick.AddListener(game.GameStart);
        menu.moveButtonAnimation = game.startButton.GetComponent<DOTweenAnimation>();
        menu.moveButtonAnimation.duration = 0.3f;
        // The remove-ads button sits in the top-right corner, 980 by 1820, and is also handed to
        // the ad object as its adButton below.
        Button noAds = Ui("buttonNoAds", menu.transform, 980, 1820, 120, 120, typeof(Button)).GetComponent<Button>();
        noAds.onClick.AddListener(() => IAPManager.instance.PurchaseRemoveAds());
        GameObject characterButton = Ui("buttonCharacter", menu.transform, 540, 550, 200, 200, typeof(Button), typeof(MainMenuCharacterButton));
        characterButton.GetComponent<Button>().onClick.AddListener(menu.OpenCharacterMenu);
        characterButton.GetComponent<MainMenuCharacterButton>().indicator = Ui("indicator", characterButton.transform, 620, 630, 40, 40, typeof(Text));
        menu.openLargeChallengesButton = Ui("buttonChallengesLarge", menu.transform, 540, 350, 600, 150, typeof(Button)).GetComponent<Button>();
        menu.openSmallChallengesButton = Ui("buttonChallengesSmall", menu.transform, 900, 350, 150, 150, typeof(Button)).GetComponent<Button>();
        menu.openLargeChallengesButton.onClick.AddListener(() => menu.SetChallengesExpanded(true));
        menu.openSmallChallengesButton.onClick.AddListener(() => menu.SetChallengesExpanded(false));
        GameObject subMenu = Tween("SubMenu", menu.transform, 100, 1820).gameObject;
        subMenu.GetComponent<Button>().onClick.AddListener(menu.OpenCloseMainMenu);
        // Index 0 is the sub-menu button itself, 1 settings and 2 delete saves; the next line
        // relies on index 2.
        menu.openMainMenuAnimations = new[] { subMenu.GetComponent<DOTweenAnimation>(), Tween("buttonSettings", subMenu.transform, 100, 1680), Tween("buttonDeleteSaves", subMenu.transform, 100, 1540) };
        menu.openMainMenuAnimations[2].GetComponent<Button>().onClick.AddListener(menu.DeleteSaves);
        menu.audioToggle = Toggle("AudioToggle", subMenu.transform, 100, 1400);
        // The pause button is a child of the canvas, not the menu, so it stays outside the menu
        // object.
        menu.enableOnClose = new[] { Ui("buttonPause", canvas, 100, 1820, 120, 120, typeof(Button)) };
        menu.disableFirstTime = new GameObject[0];

        VibrationManager vibration = Obj("VibrationManager", null, typeof(VibrationManager)).GetComponent<VibrationManager>();
        vibration.vibrationToggle = Toggle("VibrationToggle", subMenu.transform, 100, 1260);
        vibration.vibrationButton = vibration.vibrationToggle.gameObject;

        // A full-width strip 150 high along the bottom edge (centre y 75), inactive until
        // something enables it.
        GameObject adBar = Ui("adBar", canvas, 540, 75, 1080, 150, typeof(Graphic));
        adBar.SetActive(false);
        Ad ad = Obj("Ads", null, typeof(AdEvent), typeof(Ad)).GetComponent<Ad>();
        // The ad object's event manager is the AdEvent on the same object, which is added before
        // Ad.
        ad.eventManager = ad.GetComponent<AdEvent>();
        ad.adBar = adBar.transform;
        ad.adButton = noAds.transform;
        // One banner ID per ad system.
        ad.bannerAdData = new[] { Banner(Ad._AdSystem.Android, "banner-android"), Banner(Ad._AdSystem.iOS, "banner-ios"), Banner(Ad._AdSystem.DebugAndroid, "banner-debug") };
        ad.interstitialAdData = new[]
        {
            new Ad.InterstitialAd { System = Ad._AdSystem.Android, ID = new[] { "interstitial-android" } },
            new Ad.InterstitialAd { System = Ad._AdSystem.iOS, ID = new[] { "interstitial-ios" } },
            new Ad.InterstitialAd { System = Ad._AdSystem.DebugAndroid, ID = new[] { "interstitial-debug" } }
        };
        // Rewarded ads use one entry for all systems plus one debug entry.
        ad.rewardAdData = new[]
        {
            new Ad.RewardAd { System = Ad._AdSystem.All, ID = new[] { "rewarded-all" } },
            new Ad.RewardAd { System = Ad._AdSystem.DebugAndroid, ID = new[] { "rewarded-debug" } }
        };

        CurrencyPanel currency = Ui("CurrencyPanel", canvas, 900, 1700, 200, 80, typeof(CurrencyPanel)).GetComponent<CurrencyPanel>();
        // The balance label sits at the same screen point as its panel, since positions are
        // absolute.
        currency.balanceText = Ui("balance", currency.transform, 900, 1700, 200, 80, typeof(Text)).GetComponent<Text>();
        Ui("PerfectJumpCounter", canvas, 540, 1500, 300, 80, typeof(PerfectJumpCounterUI));
        LoadingIndicatorController loading = Ui("LoadingIndicator", canvas, 540, 960, 0, 0, typeof(LoadingIndicatorController)).GetComponent<LoadingIndicatorController>();
        // A full-screen spinner, started inactive.
        loading.indicator = Ui("spinner", loading.transform, 540, 960, 1080, 1920, typeof(Graphic));
        loading.indicator.SetActive(false);
        Ui("ScoreIndicators", canvas, 540, 960, 0, 0, typeof(ScoreIndicatorManager));
        Ui("CharacterMenu", canvas, 540, 960, 0, 0, typeof(CharacterMenu));
        Ui("CharacterThemeMenu", canvas, 540, 960, 0, 0, typeof(CharacterThemeMenu));
        Ui("CharacterUnlockPopup", canvas, 540, 960, 0, 0, typeof(CharacterUnlockPopup));
        // A second unlock popup of the same type, flagged to serve themes.
        Ui("ThemeUnlockPopup", canvas, 540, 960, 0, 0, typeof(CharacterUnlockPopup)).GetComponent<CharacterUnlockPopup>().isThemePopup = true;
        CharacterSelect select = Ui("CharacterSelect", canvas, 540, 960, 0, 0, typeof(CharacterSelect)).GetComponent<CharacterSelect>();
        select.characterName = Ui("characterName", select.transform, 540, 450, 300, 60, typeof(Text)).GetComponent<Text>();

        CyveBexTester tester = Ui("CyveBexTester", canvas, 540, 960, 0, 0, typeof(CyveBexTester)).GetComponent<CyveBexTester>();
        // The cohort label field is non-public, so it is set by reflection; renaming that field
        // makes GetField return null and Build throw.
        typeof(CyveBexTester).GetField("_cohortText", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(tester, Ui("cohort", tester.transform, 540, 40, 600, 60, typeof(Text)).GetComponent<Text>());

        SplitTestComponent split = Obj("SplitTestThemeSelection", null, typeof(SplitTestComponent)).GetComponent<SplitTestComponent>();
        GameObject themeBadge = Ui("themeBadge", characterButton.transform, 460, 630, 40, 40, typeof(Text));
        // The split test takes the settings held by the managers object's SplitTestManager.
        split.settings = managers.GetComponent<SplitTestManager>().settings;
        split.testName = "ThemeSelection";
        split.invokeOnStart = true;
        split.eventNames = new List<string> { "Control", "ThemeSelectionEnabled" };
        // Names and events pair by position: Control hides the theme badge and
        // ThemeSelectionEnabled shows it, while finalEvent shows it too.
        split.events = new List<UnityEvent> { Event(() => themeBadge.SetActive(false)), Event(() => themeBadge.SetActive(true)) };
        split.finalEvent = Event(() => themeBadge.SetActive(true));
    }

    /// <summary>The first component of that type name in the scene, else the object of that name, inactive ones included.</summary>
    public static UnityEngine.Object Find(string name)
    {
        // Components are searched before object names, across every recorded object, inactive ones
        // included; the g => g test skips objects Unity reports as destroyed. Find("Ad") gives the
        // Ad component, Find("adBar") the object.
        return made.Where(g => g).SelectMany(g => g.GetComponents<Component>()).FirstOrDefault(c => c.GetType().Name == name) ?? (UnityEngine.Object)made.FirstOrDefault(g => g && g.name == name);
    }

    static GameObject Obj(string name, Transform parent, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        // A null parent leaves the object at the root.
        go.transform.SetParent(parent);
        made.Add(go);
        return go;
    }

    static GameObject Ui(string name, Transform parent, float x, float y, float width, float height, params Type[] types)
    {
        // A RectTransform is always added first, then the requested components.
        GameObject go = Obj(name, parent, types.Prepend(typeof(RectTransform)).ToArray());
        // x and y set the world position, not an offset from the parent, which is why children
        // restate screen points.
        go.transform.position = new Vector3(x, y, 0);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    static DOTweenAnimation Tween(string name, Transform parent, float x, float y)
    {
        // Each sub-menu entry is a 120-square button whose animation does not play on its own and
        // runs 0.3 seconds.
        DOTweenAnimation tween = Ui(name, parent, x, y, 120, 120, typeof(Button), typeof(DOTweenAnimation)).GetComponent<DOTweenAnimation>();
        tween.autoPlay = false;
        tween.duration = 0.3f;
        return tween;
    }

    static Toggle Toggle(string name, Transform parent, float x, float y)
    {
        Toggle toggle = Ui(name, parent, x, y, 120, 120, typeof(Toggle)).GetComponent<Toggle>();
        // The checkmark is an 80-square graphic centred on the toggle.
        toggle.graphic = Ui("Checkmark", toggle.transform, x, y, 80, 80, typeof(Graphic)).GetComponent<Graphic>();
        return toggle;
    }

    static Ad.BannerAd Banner(Ad._AdSystem system, string id) => new Ad.BannerAd { System = system, ID = new[] { id } };

    static UnityEvent Event(UnityAction action)
    {
        // A fresh event with one listener, used for the split-test outcomes.
        UnityEvent e = new UnityEvent();
        e.AddListener(action);
        return e;
    }
}
