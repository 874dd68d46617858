// The start: a console host that plays the engine's part. It builds the scenes Title, Ready, Enchant and
// Battle as their scene files would hold them, loads Title, then runs one typed command a line, each
// followed by one frame, until the input ends.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds every scene's objects in code and turns one text command into engine input followed by
/// frames; the tests call RegisterScenes and Command directly instead of Main.
/// </summary>
public static class Program
{
    public static void Main()
    {
        // Scenes must be registered before the first LoadScene, which looks up each builder by its
        // name.
        RegisterScenes();
        SceneManager.LoadScene("Title");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // An exception from one command is logged and the loop reads the next line, so one bad
            // command does not end the session; only a null line (end of input) ends it.
            try { Command(line); }
            catch (Exception e) { Debug.LogError(e); }
        }
    }

    public static void RegisterScenes()
    {
        // Title holds a single object carrying TitleStart, whose Start loads the tables and moves
        // on to Ready; Ready builds nothing.
        Engine.RegisterScene("Title", () => Make("Title").AddComponent<TitleStart>());
        Engine.RegisterScene("Ready", () => { });
        Engine.RegisterScene("Enchant", BuildEnchant);
        Engine.RegisterScene("Battle", BuildBattle);
    }

    /// <summary>scene, key, down, drag, up, click, send, wait, screen.</summary>
    public static void Command(string line)
    {
        // Empty entries are dropped, so repeated spaces parse like one; a blank line returns
        // before any frame runs.
        string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return;
        // Each command is followed by one frame unless wait sets another count, so its effects are
        // processed before the next command is read.
        int frames = 1;
        switch (w[0])
        {
            case "scene": SceneManager.LoadScene(w[1]); break;
            // Enum.Parse is case-sensitive and throws on a name that is not a KeyCode member;
            // Main's catch logs that.
            case "key": Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
            case "down":
            case "drag":
                // The position is stored first because the ray is built from Input.mousePosition;
                // drag only moves it, so the object pressed at down keeps getting the messages.
                Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0);
                if (w[0] == "down")
                {
                    RaycastHit hit;
                    // The target is chosen once, at down, as the first collider the camera ray
                    // hits within 100 units; drag and up go to it even after the pointer leaves
                    // it, and a miss leaves s_pressed null so they go nowhere.
                    s_pressed = Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 100f) ? hit.collider.gameObject : null;
                    Mouse("OnMouseDown");
                }
                else Mouse("OnMouseDrag");
                break;
            // s_pressed is cleared after OnMouseUp is sent, so a drag without a new down sends
            // nothing.
            case "up": Mouse("OnMouseUp"); s_pressed = null; break;
            case "click": Click(w[1]); break;
            case "send":
                int i; float f;
                // The optional fourth word becomes an int if it parses as one, otherwise a float,
                // otherwise the string: "3" gives int 3, "0.5" gives float 0.5 under the current
                // culture, "abc" stays text; three words send a null argument. A path that finds
                // nothing throws here.
                object arg = w.Length < 4 ? null : int.TryParse(w[3], out i) ? i : float.TryParse(w[3], out f) ? (object)f : w[3];
                Find(w[1]).SendMessage(w[2], arg);
                break;
            // Seconds become frames by dividing by Engine.FrameTime and rounding (Math.Round
            // rounds halves to even), so a wait of half a frame or less runs no frame at all;
            // float.Parse follows the current culture.
            case "wait": frames = (int)Math.Round(float.Parse(w[1]) / Engine.FrameTime); break;
            case "screen":
                // Only root objects start a walk; Print recurses into children, so each active
                // object prints once, indented by depth.
                foreach (GameObject g in Engine.Objects.Where(g => g.transform.parent == null)) Print(g.transform, "");
                break;
            default: Debug.LogError("unknown command: " + w[0]); break;
        }
        for (int n = 0; n < frames; n++) Engine.Frame();
    }

    /// <summary>
    /// The object hit by the last down; it receives the drag and up messages until up clears it.
    /// </summary>
    static GameObject s_pressed;

    static void Mouse(string message)
    {
        // DontRequireReceiver lets an object without the handler take the message without an
        // error.
        if (s_pressed) s_pressed.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>The active object of that name; "a/b" names b under a.</summary>
    public static GameObject Find(string path)
    {
        string[] names = path.Split('/');
        // Names are matched from the last one upwards through the parents, so "atk/Slider" finds a
        // Slider whose parent is atk wherever atk sits; the first active match in Engine.Objects
        // order wins, and null means none.
        return Engine.Objects.FirstOrDefault(g => g.activeInHierarchy && Matches(g.transform, names, names.Length - 1));
    }

    static bool Matches(Transform t, string[] names, int i)
    {
        // A missing parent before all names are used fails the match; once index 0 matches, the
        // ancestors above it are not checked.
        return t != null && t.name == names[i] && (i == 0 || Matches(t.parent, names, i - 1));
    }

    static void Click(string path)
    {
        GameObject g = Find(path);
        Button button = g.GetComponent<Button>();
        // A Button that is not interactable is not pressed, but a Toggle on the same object is
        // still flipped, which raises its change through the isOn setter. A path that finds
        // nothing throws at GetComponent.
        if (button != null && button.interactable) button.onClick.Invoke();
        Toggle toggle = g.GetComponent<Toggle>();
        if (toggle != null) toggle.isOn = !toggle.isOn;
    }

    static void Print(Transform t, string indent)
    {
        // An inactive object is skipped together with all its children; activeSelf is enough
        // because the parent was already checked.
        if (!t.gameObject.activeSelf) return;
        string line = indent + t.name + " " + t.position;
        // Rotation is printed only when it is not zero, and a Text's line breaks become " | " so
        // each object stays on one line.
        if (t.eulerAngles != Vector3.zero) line += " rot " + t.eulerAngles;
        Text text = t.GetComponent<Text>();
        if (text != null) line += " text=\"" + text.text.Replace("\n", " | ") + "\"";
        Slider slider = t.GetComponent<Slider>();
        if (slider != null) line += " slider=" + slider.value;
        Toggle toggle = t.GetComponent<Toggle>();
        if (toggle != null) line += " on=" + toggle.isOn;
        Image image = t.GetComponent<Image>();
        if (image != null) line += " image=" + image.enabled;
        Console.WriteLine(line);
        for (int i = 0; i < t.childCount; i++) Print(t.GetChild(i), indent + "  ");
    }

    /// <summary>
    /// The position is local to the parent and y is always 0, so x and z are ground-plane
    /// coordinates; a null parent makes a root object.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, float x = 0, float z = 0)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent == null ? null : parent.transform);
        g.transform.localPosition = new Vector3(x, 0, z);
        return g;
    }

    static void BuildEnchant()
    {
        // Ground, Sword and every position carry colliders so the down command's raycast has
        // something to hit.
        Make("Ground").AddComponent<Collider>().radius = 10;
        Make("Sword", null, 0, 2.5f).AddComponent<Collider>().radius = 0.5f;
        GameObject highlighter = Make("Highlighter");
        // The highlighter starts inactive; the manager and every position share this one
        // transform.
        highlighter.SetActive(false);

        GameObject positions = Make("Positions");
        csEnchant_PosManager posManager = positions.AddComponent<csEnchant_PosManager>();
        posManager.m_posHighlighter = highlighter.transform;
        // Six positions are built but only the first four start active, the default sidekick
        // capacity in CurrentData.
        for (int i = 0; i < 6; i++)
        {
            GameObject pos = Make("Position" + (i + 1), positions);
            pos.AddComponent<csEnchant_PosSelf>().m_highlighter = highlighter.transform;
            pos.AddComponent<Collider>().radius = 0.5f;
            pos.SetActive(i < 4);
        }

        GameObject formations = Make("Formations");
        csEnchant_FormationGroup group = formations.AddComponent<csEnchant_FormationGroup>();
        group.m_posManager = posManager;
        // The manager and the group point at each other; these links are set while the builder
        // runs, before LoadScene wakes and starts the objects.
        posManager.m_groupBtnManager = group;
        ToggleGroup toggleGroup = formations.AddComponent<ToggleGroup>();
        for (int i = 0; i < 4; i++)
        {
            GameObject formation = Make("Formation" + (i + 1), formations);
            Toggle toggle = formation.AddComponent<Toggle>();
            toggle.group = toggleGroup;
            // The group is set before isOn so the toggles exclude each other, and isOn is set
            // before the listener is added, so this first value calls no OnToggleChanged.
            toggle.isOn = i == 0;
            // Every change, on or off, calls OnToggleChanged; turning one toggle on first turns
            // the other off, so one switch gives two calls.
            toggle.onValueChanged.AddListener(on => group.OnToggleChanged());
            csEnchant_PosButton button = formation.AddComponent<csEnchant_PosButton>();
            button.m_index = i;
            button.m_label = Make("Label", formation).AddComponent<Text>();
            button.m_label.text = (i + 1).ToString();
            Make("no", formation);
        }

        GameObject stats = Make("Stats");
        posManager.m_statUIManager = stats.AddComponent<csEnchant_Parent_StatModifier>();
        // One modifier per stat, named by the stat, so paths such as "atk/Slider" reach it.
        foreach (string stat in new[] { "hp", "atk", "spd", "angle", "atkSpd" })
        {
            GameObject modifierObject = Make(stat, stats);
            csEnchant_StatModifier modifier = modifierObject.AddComponent<csEnchant_StatModifier>();
            modifier.담당스탯 = stat;
            GameObject sliderObject = Make("Slider", modifierObject);
            Slider slider = sliderObject.AddComponent<Slider>();
            // The range is -15 to 15 in whole numbers; the Slider setter clamps and rounds values
            // set from code.
            slider.minValue = -15;
            slider.maxValue = 15;
            slider.wholeNumbers = true;
            Make("Text", sliderObject).AddComponent<Text>();
            Make("Up", modifierObject).AddComponent<Button>();
            Make("Down", modifierObject).AddComponent<Button>().onClick.AddListener(modifier.OnBtnClick_Down);
            modifier.m_priceText = Make("Price", modifierObject).AddComponent<Text>();
            modifier.m_maxButton = Make("Max", modifierObject);
            modifier.m_maxButton.SetActive(false);
        }

        GameObject noUse = Make("NoUse");
        noUse.AddComponent<Toggle>();
        posManager.m_toggleManager = noUse.AddComponent<csEnchant_ToggleUse>();
        posManager.m_toggleManager.m_posManager = posManager;
        GameObject noUseWindow = Make("NoUseWindow");
        // The window is found by its Enchant_NoUse tag rather than by a field; its Image starts
        // disabled, which the screen command prints as image=False.
        noUseWindow.tag = "Enchant_NoUse";
        noUseWindow.AddComponent<Image>().enabled = false;

        GameObject back = Make("Back");
        back.AddComponent<Button>();
        back.AddComponent<csEnchant_BackBtn>().m_mgr = posManager;
        Make("Question").AddComponent<Button>().onClick.AddListener(posManager.OnQuestionButton);
        Make("AddSlot").AddComponent<Button>().onClick.AddListener(posManager.OnIncreaseSidekickSlot);
        GameObject points = Make("Points");
        points.AddComponent<csEnchant_Points>().m_text = points.AddComponent<Text>();

        GameObject shop = Make("Shop");
        csEnchantSceneManager sceneManager = shop.AddComponent<csEnchantSceneManager>();
        // Both bought markers start inactive, so Find cannot reach them until they are shown.
        sceneManager.m_5thBought = Make("5thBought", shop);
        sceneManager.m_5thBought.SetActive(false);
        sceneManager.m_6thBought = Make("6thBought", shop);
        sceneManager.m_6thBought.SetActive(false);
        Make("Buy5th", shop).AddComponent<Button>().onClick.AddListener(sceneManager.On5thAdd);
        Make("Buy6th", shop).AddComponent<Button>().onClick.AddListener(sceneManager.On6thAdd);
    }

    static void BuildBattle()
    {
        GameObject dummy = Make("Dummy_Helper");
        // Three spawn points at x = 3*i - 3, that is -3, 0 and 3 for i = 0..2, all at z = 4.
        for (int i = 0; i < 3; i++) Make("SpawnPoint" + (i + 1), dummy, 3 * i - 3, 4);
        Make("WorldSpaceUICamera").tag = "WorldSpaceUICamera";
        GameObject debugPanel = Make("DebugPanel");
        debugPanel.AddComponent<csDebugDataParent>().m_text = debugPanel.AddComponent<Text>();
        Make("Battle").AddComponent<BattleStart>();
    }
}

/// <summary>What the title scene does at its start.</summary>
public class TitleStart : MonoBehaviour
{
    void Start()
    {
        // The tables load before anything reads them; CurrentData's Awake reads the level-1 player
        // rows, so it needs LoadTable_Players to have run first.
        TableManager tables = csSingleton<TableManager>.instance;
        tables.LoadTable_Players((TextAsset)Resources.Load("Tables/캐릭터능력치"));
        tables.LoadTable_Enemies((TextAsset)Resources.Load("Tables/몬스터능력치"));
        tables.LoadTable_OperationWave((TextAsset)Resources.Load("Tables/운영웨이브"));
        tables.LoadTable_StageInfo();
        tables.LoadTable_ProductList();
        tables.LoadTable_DropItems();
        tables.LoadTable_DropItemTable();
        tables.LoadTable_MissionObject();
        tables.LoadTable_CharacterBuy();
        tables.LoadTable_BossRuler();

        // The store is given this object; IAP_Result below prints its answer, and the tests look
        // for "IAP_Result : ok" and "IAP_Result : fail".
        csSingleton<UnityAdMgr>.instance.Initialize();
        csSingleton<IAPMgr_Title>.instance.InitIAP(gameObject);
        // Title goes straight on to Ready from its Start, so loading Title leaves Ready as the
        // active scene.
        SceneManager.LoadScene("Ready");
    }

    void IAP_Result(string result)
    {
        print("IAP_Result : " + result);
    }
}

/// <summary>What the battle scene does at its start: the main character, then the companion spawner.</summary>
public class BattleStart : MonoBehaviour
{
    void Start()
    {
        // The entry flagged isMain is the first level-1 row, as CurrentData's Awake sets it;
        // Array.Find on a struct array gives a default entry when none matches.
        _charInfo main = Array.Find(csSingleton<CurrentData>.instance.m_charInfo, x => x.isMain);
        // Levels are compared as text because table cells are strings: level 1 matches the cell
        // "1". That row names the prefab loaded from Prefabs/Characters.
        string prefab = csSingleton<TableManager>.instance.m_playerStat.FindAll_클래스(main.className).Find(x => x.레벨 == main.level.ToString()).겉모습프리팹;
        GameObject player = (GameObject)Instantiate(Resources.Load("Prefabs/Characters/" + prefab));
        // The tag lets GameObject.FindGameObjectWithTag("Player") find the main character.
        player.tag = "Player";
        player.GetComponent<csCharStats>().InitStats_Player(main.className, main.level, string.Empty);

        // The sidekick index list is prepared before SidekickStart begins spawning.
        csSingleton<SidekickManager>.instance.InitSidekickIndex();
        csSingleton<SidekickManager>.instance.SidekickStart();
    }
}
