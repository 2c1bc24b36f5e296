// The engine's part of the game, done by a console program: the scenes' objects wired as the game's
// scenes are, the player's progress loaded as at the game's start, and the clicks typed as commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Menu
{
    /// <summary>
    /// Kept for BuildMenu, which runs again on any later load of the Menu scene, long after Start
    /// returns.
    /// </summary>
    static float s_aspect;
    /// <summary>
    /// Execute searches these by exact class name when no scene object matches, so SceneManager's
    /// static methods can be typed as commands too.
    /// </summary>
    static readonly Type[] s_gameTypes = typeof(SaveManager).Assembly.GetTypes().Append(typeof(SceneManager)).ToArray();

    /// <summary>Registers the scenes, loads the player's progress as the game does, then the menu.</summary>
    public static void Start(float aspect)
    {
        s_aspect = aspect;
        // Keys must equal the names passed to SceneManager.LoadScene, spelling included; a name
        // with no entry throws KeyNotFoundException there.
        EngineHost.Scenes["Menu"] = BuildMenu;
        EngineHost.Scenes["Purchassing"] = BuildPurchasePopup;
        EngineHost.Scenes["RateUs"] = BuildRateUsPopup;
        // Progress is read before the Menu scene is built, so the Awake, OnEnable and Start calls
        // in that scene already see it.
        SaveManager.Load();
        SaveManager.CurrentScoreCount();
        SaveManager.LoadAudioPreferences();
        SceneManager.LoadScene("Menu");
        // Time.deltaTime seconds round to exactly one frame, giving each active script its Start
        // and one Update before the first command.
        EngineHost.Run(Time.deltaTime);
    }

    /// <summary>"NAME METHOD [ARGS…]" clicks a scene object's script or calls a game class's static
    /// method; "wait SECONDS" runs frames. The last argument takes the rest of the line.</summary>
    public static void Execute(string line)
    {
        Console.WriteLine("> " + line);
        // At most three pieces: name, method and the untouched rest; a bare "wait" has no second
        // piece and throws, which the catch prints.
        var words = line.TrimStart().Split(' ', 3);
        try
        {
            if (words[0] == "wait")
            {
                // Invariant culture, so "0.5" means half a second under any locale.
                EngineHost.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return;
            }
            // The first scene object of that name is tried, and on it the first script whose type
            // has a public method of that name; owner stays null if either is missing.
            var owner = EngineHost.Find(words[0])?.GetComponents<MonoBehaviour>().FirstOrDefault(c => Method(c.GetType(), words) != null);
            // Otherwise a game class of that exact name is used with a null owner, which Invoke
            // accepts only for a static method.
            var type = owner?.GetType() ?? s_gameTypes.FirstOrDefault(t => t.Name == words[0] && Method(t, words) != null);
            var method = type == null ? null : Method(type, words);
            // Also reached by a one-word line, since Method needs a second word.
            if (method == null)
            {
                Console.WriteLine("nothing named " + words[0] + " has that method");
                return;
            }
            var parameters = method.GetParameters();
            // No more pieces than parameters, so the last takes the remainder: with two parameters
            // "a b c" gives "a" and "b c". Math.Max keeps the count at least 1, as a count of 0
            // would give no pieces.
            var args = words.Length > 2 ? words[2].Split(' ', Math.Max(1, parameters.Length)) : new string[0];
            // Missing trailing arguments take the parameter's default, e.g. "SceneManager
            // LoadScene Menu" loads with LoadSceneMode.Single; a parameter without a default gets
            // DBNull, which Invoke rejects.
            var result = method.Invoke(owner, parameters.Select((p, i) => i < args.Length ? Parse(args[i], p.ParameterType) : p.DefaultValue).ToArray());
            // A returned dictionary prints as its keys joined by spaces, anything else through
            // ToString, and null as an empty line.
            if (method.ReturnType != typeof(void))
                Console.WriteLine(result is IDictionary found ? string.Join(" ", found.Keys.Cast<object>()) : result);
        }
        catch (Exception e)
        {
            // Invoke wraps a method's exception in TargetInvocationException; the inner one
            // carries the script's own message.
            Console.WriteLine("error: " + (e.InnerException ?? e).Message);
        }
    }

    /// <summary>
    /// Case-sensitive and public only, static or instance, inherited included; among overloads the
    /// first GetMethods returns is taken.
    /// </summary>
    static MethodInfo Method(Type type, string[] words) => words.Length > 1 ? type.GetMethods().FirstOrDefault(m => m.Name == words[1]) : null;

    /// <summary>
    /// Enums parse by member name, e.g. "Additive"; other types go through Convert.ChangeType, so
    /// "3" becomes an int and a string keeps its text.
    /// </summary>
    static object Parse(string text, Type type) => type.IsEnum ? Enum.Parse(type, text) : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);

    /// <summary>
    /// Called inside scene builders, where the engine neither prints nor wakes scripts, so
    /// SetActive(false) only marks the object; its scripts wake when it is first shown.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var made = new GameObject(name);
        made.transform.parent = parent?.transform;
        made.SetActive(active);
        return made;
    }

    /// <summary>
    /// Returns the new component, not its object; reach the object through gameObject.
    /// </summary>
    static T Make<T>(string name, GameObject parent = null, bool active = true) where T : Component, new() => Make(name, parent, active).AddComponent<T>();

    /// <summary>
    /// Runs inside SceneManager.LoadScene, so no script wakes until every field is wired; LoadScene
    /// then wakes the active objects in creation order.
    /// </summary>
    static void BuildMenu()
    {
        Make<Camera>("MainCamera").aspect = s_aspect;
        // Tagged so the purchaser can be found with GameObject.FindWithTag("Store").
        Make<Purchaser>("Store").gameObject.tag = "Store";

        var collection = Make<CollectionRoot>("Collection");
        collection.gameObject.AddComponent<Animator>().Events["Open"] = (0.5f, collection.OnOpenFinished);
        // Root starts hidden, so nothing under it, the info panels included, gets Awake until Root
        // is first shown.
        collection.Root = Make("Root", collection.gameObject, false);
        collection.SoulCanvas = Make("SoulCanvas", collection.gameObject);
        collection.Group = Make<CanvasGroup>("Center", collection.Root);
        collection.Center = collection.Group.gameObject;
        collection.SkinPanel = Make<CanvasGroup>("SkinPanel", collection.Center);
        collection.NinjaPanel = collection.SkinPanel.gameObject.AddComponent<CollectionNinjaPanel>();
        // Hidden at first, so the skin panel is the one shown; Tab copies each panel's activeSelf,
        // so SkinTab starts marked selected and EnemyTab does not.
        var enemies = Make<CollectionEnemyPanel>("EnemyPanel", collection.Center, false);
        collection.EnemyPanel = enemies.gameObject;
        collection.InfoPanel = InfoPanel("SkinInfo", collection.Root);
        collection.EnemyInfoPanel = InfoPanel("EnemyInfo", collection.Root);
        collection.CompletionImage = Make<Image>("Completion", collection.Center);
        collection.CompletionText = Make<Text>("CompletionText", collection.Center);

        var skins = collection.NinjaPanel;
        skins.NinjaScrollRoot = Make("SkinScroll", skins.gameObject);
        // The skin panel's own info panel is the skin one and its other the enemy one; the enemy
        // panel below gets the same pair reversed.
        skins.CollectionInformationRoot = collection.InfoPanel.gameObject;
        skins.OtherInformationRoot = collection.EnemyInfoPanel.gameObject;
        skins.InfoPanel = collection.InfoPanel;
        // A threshold of 0 never locks by level (IsSkinLocked); Skin104 stays locked while the
        // last unlocked level is 3 or lower, unless owned. Only Skin002 carries a real-currency
        // product.
        skins.Visuals = new List<NinjaVisualUI>
        {
            Skin(skins, "Skin000", 0, 0),
            Skin(skins, "Skin002", 0, 0, Purchaser.s_ninjaman),
            Skin(skins, "Skin005", 100, 0),
            Skin(skins, "Skin007", 5000, 0),
            Skin(skins, "Skin104", 300, 3),
        };

        enemies.EnemiesScrollRoot = Make("EnemyScroll", enemies.gameObject);
        enemies.CollectionInformationRoot = collection.EnemyInfoPanel.gameObject;
        enemies.OtherInfo = collection.InfoPanel.gameObject;
        enemies.InfoPanel = collection.EnemyInfoPanel;
        Enemy(enemies, "01", 0);
        Enemy(enemies, "02", 3);

        // Built after both panels so each Tab reads their starting activeSelf.
        var tabs = Make<CollectionTabParent>("Tabs", collection.Center);
        Tab(tabs, "SkinTab", collection.SkinPanel.gameObject, collection);
        Tab(tabs, "EnemyTab", collection.EnemyPanel, collection);

        var button = Make<CollectionScrollButton>("CollectionButton");
        button.Collection = collection;

        var starterPack = Make<StarterPackPopup>("StarterPack");
        starterPack.ButtonInvoke = Make("StarterPackInvoke", starterPack.gameObject);
        starterPack.Root = Make("StarterPackRoot", starterPack.gameObject, false);
        starterPack.Fader = Make<Image>("StarterPackFader", starterPack.gameObject);
        starterPack.CollectionButton = button;

        // Only the starter pack's button gets a listener; the other two keep an empty UnityEvent.
        IAP("StarterPackButton", Purchaser.s_starterPack).PurchaseCallback.AddListener(starterPack.OnPackBought);
        IAP("NinroidButton", Purchaser.s_ninroid);
        IAP("EmojiButton", Purchaser.s_emoji);

        Make<Button>("RestorePurchases").gameObject.AddComponent<RestorePurchase>();
        Make<ShowLeaderboardButton>("LeaderboardButton");

        // Story starts opaque and clickable, endless transparent and not clickable; both arrows
        // hold the same two buttons and differ only in IsLeftButton.
        var story = ModeButton("StoryButton", true);
        var endless = ModeButton("EndlessButton", false);
        foreach (var left in new[] { true, false })
        {
            var arrow = Make<SelectModeSwapBtn>(left ? "ModeLeft" : "ModeRight");
            arrow.StoryButton = story;
            arrow.EndlessButton = endless;
            arrow.IsLeftButton = left;
        }

        var pawn = Make<PawnSkinSwitcher>("Pawn");
        pawn.NinjaVisual = Make("NinjaModel", pawn.gameObject);
        pawn.NinjetteVisual = Make("NinjetteModel", pawn.gameObject);

        var illustration = Make<IlluResizer>("Illustration");
        illustration.Illu = Make<Image>("IllustrationImage", illustration.gameObject);
        // Sizes for 16:9 and 4:3 screens; the image starts at the 16:9 one.
        illustration.Size169 = new Vector2(640, 1000);
        illustration.Size43 = new Vector2(640, 760);
        ((RectTransform)illustration.Illu.transform).sizeDelta = illustration.Size169;
    }

    /// <summary>
    /// A product id both sets RealCurencyPrice and becomes RealCurencyId; Status keeps its default,
    /// LOCKED.
    /// </summary>
    static NinjaVisualUI Skin(CollectionNinjaPanel panel, string name, int price, int level, string productId = null)
    {
        var skin = Make<NinjaVisualUI>(name, panel.NinjaScrollRoot);
        skin.Visual = skin.gameObject.AddComponent<Image>();
        skin.EquippedMark = Make(name + "Equipped", skin.gameObject, false);
        skin.SkinName = name;
        skin.NinjaSprite = new Sprite { name = name };
        skin.Price = price;
        skin.LevelUnlockTreshold = level;
        skin.RealCurencyPrice = productId != null;
        skin.RealCurencyId = productId;
        return skin;
    }

    static void Enemy(CollectionEnemyPanel panel, string id, int level)
    {
        var enemy = Make<CollectionEnemyButton>("Enemy" + id, panel.EnemiesScrollRoot);
        enemy.Visual = enemy.gameObject.AddComponent<Image>();
        enemy.ID = id;
        enemy.LevelUnlockTreshold = level;
    }

    static CollectionInfoPanel InfoPanel(string name, GameObject parent)
    {
        // The Canvas's object carries the info panel and its CanvasGroup; children take names
        // built from the panel's, e.g. "SkinInfoTitle".
        var panel = Make<Canvas>(name, parent).gameObject.AddComponent<CollectionInfoPanel>();
        panel.Group = panel.gameObject.AddComponent<CanvasGroup>();
        panel.BgRoot = Make(name + "Bg", panel.gameObject);
        panel.Visual = Make<Image>(name + "Visual", panel.BgRoot);
        panel.Title = Make<Text>(name + "Title", panel.BgRoot);
        panel.Description = Make<Text>(name + "Description", panel.BgRoot);
        panel.EquipButton = Make<Button>(name + "Button", panel.BgRoot);
        panel.ButtonText = Make<Text>(name + "ButtonText", panel.EquipButton.gameObject);
        panel.SoulSymbol = Make(name + "Soul", panel.EquipButton.gameObject);
        panel.ScoreToSouls = Make<ParticleSystem>(name + "SoulsFx", panel.BgRoot);
        // These names must match CollectionInfoPanel's private fields; each gets a one-element
        // array, and Substring(2) drops "m_", so under "SkinInfo" "m_NinjaPuff" names
        // "SkinInfoNinjaPuff".
        foreach (var field in new[] { "m_NinjaPuff", "m_ButtonUnlockFX", "m_ButtonEquipFX" })
        {
            var effect = new[] { Make<ParticleSystem>(name + field.Substring(2), panel.BgRoot) };
            typeof(CollectionInfoPanel).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(panel, effect);
        }
        return panel;
    }

    static void Tab(CollectionTabParent parent, string name, GameObject panel, CollectionRoot collection)
    {
        var tab = Make<CollectionTab>(name, parent.gameObject);
        // The selected mark starts visible only for the tab whose panel starts active.
        tab.SelectedSprite = Make(name + "Selected", tab.gameObject, panel.activeSelf);
        tab.PanelToActivate = panel;
        tab.CollectionInfo = collection.InfoPanel.gameObject;
        tab.CollectionInfoEnemy = collection.EnemyInfoPanel.gameObject;
    }

    static IAPButton IAP(string name, string productId)
    {
        var button = Make<IAPButton>(name);
        button.Root = button.gameObject;
        button.ProductID = productId;
        button.PriceLabel = Make<Text>(name + "Price", button.gameObject);
        // A fresh UnityEvent per button, so a listener added after IAP returns has an event to
        // join.
        button.PurchaseCallback = new UnityEvent();
        return button;
    }

    static Button ModeButton(string name, bool shown)
    {
        var button = Make<Button>(name);
        button.interactable = shown;
        button.gameObject.AddComponent<Image>().color = new Color(1, 1, 1, shown ? 1 : 0);
        ((RectTransform)button.transform).sizeDelta = new Vector2(400, 120);
        return button;
    }

    static void BuildPurchasePopup()
    {
        var popup = Make<ShopPurchasePopup>("PurchasePopup");
        popup.PointText = Make<Text>("PurchasePoints", popup.gameObject);
        popup.BuyText = Make<Text>("PurchaseText", popup.gameObject);
    }

    static void BuildRateUsPopup()
    {
        var popup = Make<NindashRateUsPopup>("RateUsPopup");
        popup.controler = popup.gameObject.AddComponent<Animator>();
        popup.Button = Make("RateUsButton", popup.gameObject, false);
        popup.Shurikens = Enumerable.Range(1, 3).Select(i => Make("Shuriken" + i, popup.gameObject)).ToList();
    }
}
