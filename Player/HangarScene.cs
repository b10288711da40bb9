/*
 * Creates the hangar scene and fills HangarManager's fields with the objects, materials and
 * colours it uses. The 3D planes come from Planes under ArtRoot3D, with rigidbodies. The 2D
 * interface hangs under Scaler: five part-category buttons, the parts tray with its icon prefab,
 * two stat graphs, the paint options, tutorial pop-ups, navigation and a settings dialog with an
 * about page. Each button names the HangarManager method it calls.
 */
using UnityEngine;
using static Build;

/// <summary>
/// The hangar scene: what HangarManager looks up, with every button wired to its handler.
/// </summary>
public static class HangarScene
{
    public static void Build()
    {
        Add<Animator>(N(null, "Animator"));
        Add<UIManager>(N(null, "UIManager"));
        // The UI camera carries the shared sound sources, and the manager keeps only its Camera.
        Transform cam = MenuScenes.UICamera("UICamera");
        Transform scaler = N(null, "Scaler");
        N(null, "2DArtRoot/BackGround/NavTop");
        HangarManager h = Add<HangarManager>(N(null, "HangarManager"));
        h.UICam = cam.camera;
        h.GameDataPrefab = MenuScenes.GameDataPrefab();
        h.MenuScene = MenuScenes.Menu;
        // The results scene is the flight scene.
        h.ResultsScene = MenuScenes.Flight;
        h.PlaneMaterial = new Material("PlaneMaterial");
        h.PlaneMaterialCamo = new Material("PlaneMaterialCamo");
        h.FuselageFill = new Material("FuselageFill");
        h.WingsFill = new Material("WingsFill");
        h.TailsFill = new Material("TailsFill");
        h.MissileFill = new Material("MissileFill");
        h.EngineMaterial = new Material("EngineMaterial");
        h.WireFrameColorNormal = new Color(0.4f, 0.8f, 1f);
        h.WireFrameColorEditing = new Color(1f, 0.8f, 0.2f);
        h.AlternateWireColor = new Color(0.6f, 0.6f, 1f);
        h.MissileWireColor = new Color(1f, 0.4f, 0.4f);

        Transform art = h.ArtRoot3D = N(null, "ArtRoot3D");
        h.MainCam = Add<Camera>(N(art, "3DCam", 0, 5, -60));
        // The planes are built with rigidbodies and filled with FuselageFill, not PlaneMaterial.
        Planes.Add(art, h.FuselageFill, true);

        // Each category gives a button named after it that calls the matching handler, so "Wings"
        // wires WingsButton to WingsPushed.
        string[] categories = { "Fuselage", "Wings", "Weapons", "Tail", "Engine" };
        Transform[] buttons = new Transform[5];
        for (int i = 0; i < 5; i++)
        {
            buttons[i] = Button(scaler, "PartButtons/" + categories[i] + "Button", h, categories[i] + "Pushed").transform;
            // The buttons are 200 apart starting at x -400, so the five sit at -400, -200, 0, 200
            // and 400, all at y -250.
            buttons[i].localPosition = new Vector3(-400 + 200 * i, -250, 0);
            buttons[i].tag = "Buttons";
            Sprite(scaler, "PartButtons/" + categories[i] + "Fuzzball");
        }
        // The array order decides which field gets which button, and it follows the categories
        // order.
        h.FuselageButton = buttons[0]; h.WingsButton = buttons[1]; h.WeaponsButton = buttons[2];
        h.TailButton = buttons[3]; h.EngineButton = buttons[4];

        Transform tray = h.UITray = N(scaler, "UITray");
        h.PartsTray = Add<UIPanel>(tray);
        h.PartsHolder = N(tray, "PartsHolder", 0, -32.77163f);
        h.TrayBacking = Sprite(tray, "TrayBacking");
        h.TrayClose = Sprite(tray, "TrayClose");
        // The tray icon prefab is built at the root, not under the tray.
        h.DroidPlanePart = TrayIcon();

        h.PartsGraph = Add<UIPanel>(N(scaler, "PartsGraph"));
        // Four rows of five bar sprites, 20 in all, are built under PartsGraph.
        foreach (string row in new[] { "Drag", "Lift", "Thrust", "Weight" })
            foreach (string bar in new[] { "Fill", "FillLeft", "PosFill", "PosFillLeft", "NegFill" })
                Sprite(h.PartsGraph.transform, row + "/" + bar);
        h.ExtraGraph = Add<UIPanel>(N(scaler, "ExtraGraph"));
        // Each extra-stat row gets an empty text and a fill sprite.
        foreach (string row in new[] { "CARRYING CAPACITY", "FUEL CONSUMPTION", "HANDLING", "STABILITY", "PAYLOAD" })
        {
            Text(h.ExtraGraph.transform, row + "/Text", string.Empty);
            Sprite(h.ExtraGraph.transform, row + "/Fill");
        }
        // Paint names and handler names pair by index: GREY PAINT goes with ColorPlaneA and LIGHT
        // CAMO PAINT with ColorPlaneE, and ExtraIcons has one empty slot for each.
        h.ExtraNames = new[] { "GREY PAINT", "WHITE PAINT", "SILVER PAINT", "DARK CAMO PAINT", "LIGHT CAMO PAINT" };
        h.MethodNames = new[] { "ColorPlaneA", "ColorPlaneB", "ColorPlaneC", "ColorPlaneD", "ColorPlaneE" };
        h.ExtraIcons = new Texture[5];

        h.FlyButton = Button(scaler, "FlyButton", h, "FlyButtonPushed").transform;
        h.MissionGoal = Text(scaler, "MissionGoal", string.Empty).transform;
        h.InstructionsPopUp = Add<UIPanel>(N(scaler, "Tutorial1"));
        Text(h.InstructionsPopUp.transform, "Text", "TAP FUSELAGE TO START BUILDING");
        h.InstructionsPopUp2 = Add<UIPanel>(N(scaler, "Tutorial2"));
        Text(h.InstructionsPopUp2.transform, "Text", "NOW ADD WINGS, A TAIL AND AN ENGINE");
        h.LoadingPanel = N(scaler, "LoadingPanel");
        // SceneLoadingPanel is the Text's parent, the panel node.
        h.SceneLoadingPanel = Text(scaler, "SceneLoadingPanel/Text", "LOADING").transform.parent;

        Transform nav = h.NavPanel = N(scaler, "NavPanel");
        Button(nav, "Settings", h, "OptionsPushed");
        Button(nav, "Back", h, "BackButtonPushed");
        Button(nav, "ToMissions", h, "ToMissions");
        Button(nav, "ToMainMenu", h, "ToMainMenu");

        // With about true, the About button and page are added. The four toggle icons are then
        // found again by path for the manager.
        Transform settings = h.SettingsPanel = Settings(scaler, h, true);
        Transform options = N(settings, "MainPanel/OptionsPanel");
        h.FxOn = N(options, "FxOn"); h.FxOff = N(options, "FxOff");
        h.MusicOn = N(options, "MusicOn"); h.MusicOff = N(options, "MusicOff");
        // The back button is kept on the manager as well as wired to OptionsBackPushed.
        h.BackButton = Button(settings, "TopPanel/BackButton", h, "OptionsBackPushed");
    }

    /// <summary>The tray icon prefab: a button pointing back at its part.</summary>
    static Transform TrayIcon()
    {
        // Built at the root and made a prefab: a button with a TrayIcon, an empty text and four
        // sprites.
        Transform icon = N(null, "DroidPlanePart");
        Add<UIButton>(icon);
        Add<TrayIcon>(icon);
        Text(icon, "Text", string.Empty);
        foreach (string s in new[] { "Icon", "Header", "PlanePart", "PlanePartActive" }) Sprite(icon, s);
        return Prefab(icon);
    }
}
