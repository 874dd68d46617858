/*
 * xUnit tests that drive the example host. Each test's constructor points PlayerPrefs at a temp
 * file, captures console output, registers the scenes, starts from Title and then clears the saved
 * prefs. Each test body feeds typed commands or calls managers through their singletons, then
 * checks objects found by path, PlayerPrefs entries and printed lines. Parallel runs are turned
 * off because the engine, the singletons, the console and the purchasing flags are all static and
 * shared.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts a new player from the Title scene and drives the example's scenes with its typed commands.</summary>
public abstract class GameTest
{
    /// <summary>
    /// Everything written to Console during this test, read back by the Contains checks.
    /// </summary>
    protected StringWriter m_out = new StringWriter();

    protected GameTest()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), "srpg-test-playerprefs.txt"));
        Console.SetOut(m_out);
        Program.RegisterScenes();
        Restart();
        // Prefs are cleared after the Title start, so each test body begins with no saved values
        // from earlier tests.
        PlayerPrefs.DeleteAll();
    }

    /// <summary>A new run of the program: nothing kept but what PlayerPrefs saved to its file.</summary>
    protected static void Restart()
    {
        Engine.Reset();
        // The store controller sits in a static field of IAPMgr_Title; nulling it makes the store
        // count as not initialised, as in a fresh run.
        ForgetStore();
        Run("scene Title");
    }

    protected static void ForgetStore()
    {
        typeof(IAPMgr_Title).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    protected static void Run(params string[] commands)
    {
        foreach (string c in commands) Program.Command(c);
    }

    /// <summary>
    /// Text, Position and Sidekicks look objects up as the host does: by active path, or for
    /// Sidekicks by exact name among all objects.
    /// </summary>
    protected static string Text(string path) { return Program.Find(path).GetComponent<Text>().text; }
    protected static Transform Position(int i) { return Program.Find("Positions/" + i).transform; }
    protected static GameObject[] Sidekicks() { return Engine.Objects.Where(g => g.name == "Sidekick").ToArray(); }
    protected static IAPMgr_Title Store { get { return csSingleton<IAPMgr_Title>.instance; } }
    protected static CurrentData Data { get { return csSingleton<CurrentData>.instance; } }
}

public class JobTests : GameTest
{
    [Fact]
    public void StoreStartUpRegistersTwelveProductsAndTellsTheTitle()
    {
        // The constructor's Title start already set up the store; with twelve products, receipt 12
        // is the last index and 13 answers "over".
        Assert.Contains("IAP_Result : ok", m_out.ToString());
        Assert.Equal("영수증12 has receipt:False", Store.PrintReceipt(12));

        Engine.Reset();
        ForgetStore();
        // With failInitialize set, the stub calls OnInitializeFailed and the title prints "fail".
        UnityPurchasing.failInitialize = true;
        Run("scene Title");
        Assert.Contains("IAP_Result : fail", m_out.ToString());
    }

    [Fact]
    public void ReceiptsShowWhatWasPaid()
    {
        Assert.False(Store.CheckReceipt("no_such_product"));
        Assert.Equal("over", Store.PrintReceipt(13));
        Assert.False(Store.Check_old_Receipt(13));
        Assert.False(Store.Check_old_Receipt(3));

        // Approved, the stub gives the product a receipt and calls ProcessPurchase; the 5th-slot
        // product is receipt index 3, so the check by index turns true as well.
        UnityPurchasing.approvePurchases = true;
        Store.OnTry_BuyNonConsumable(IAPMgr_Title.productId_5th_sidekick, null);
        Assert.True(Store.CheckReceipt(IAPMgr_Title.productId_5th_sidekick));
        Assert.True(Store.Check_old_Receipt(3));
        Assert.Equal("영수증3 has receipt:True", Store.PrintReceipt(3));
    }

    [Fact]
    public void BuyingCallsBackOnlyWhenPaid()
    {
        string bought = null;
        // Unapproved, the stub declines: the callback is not called and the reason reaches the
        // console.
        Store.OnTry_BuyNonConsumable(IAPMgr_Title.productId_test, id => bought = id);
        Assert.Null(bought);
        Assert.Contains("PaymentDeclined", m_out.ToString());

        UnityPurchasing.approvePurchases = true;
        Store.OnTry_BuyNonConsumable("no_such_product", id => bought = id);
        Assert.Null(bought);
        Store.OnTry_BuyNonConsumable(IAPMgr_Title.productId_add_slot_2, id => bought = id);
        Assert.Equal(IAPMgr_Title.productId_add_slot_2, bought);

        bought = null;
        // With the controller forgotten, no purchase can start, so nothing is called back even
        // while approved.
        ForgetStore();
        Store.OnTry_BuyNonConsumable(IAPMgr_Title.productId_test2, id => bought = id);
        Assert.Null(bought);
    }

    [Fact]
    public void AdsShowOnceInitialized()
    {
        // After a reset with no Title start the ad manager is not initialised, so ShowJustAd
        // answers false without calling back; after Initialize the stub reports Finished before
        // Show returns.
        Engine.Reset();
        ShowResult? result = null;
        Assert.False(csSingleton<UnityAdMgr>.instance.ShowJustAd(r => result = r));
        Assert.Null(result);

        csSingleton<UnityAdMgr>.instance.Initialize();
        Assert.True(csSingleton<UnityAdMgr>.instance.ShowJustAd(r => result = r));
        Assert.Equal(ShowResult.Finished, result);
        result = null;
        csSingleton<UnityAdMgr>.instance.ShowRewardedAd(r => result = r);
        Assert.Equal(ShowResult.Finished, result);
    }

    [Fact]
    public void StaticClassAnswersByPurchaseCode()
    {
        // The test flags are static; finally clears them so later tests see nothing bought.
        try
        {
            Assert.False(SRPG_StaticClass.IsBuyThisProduct(IAPMgr_Title.productId_6th_sidekick));
            SRPG_StaticClass.m_buyTest_6th = true;
            SRPG_StaticClass.m_buyTest_NoAD = true;
            Assert.True(SRPG_StaticClass.IsBuyThisProduct(IAPMgr_Title.productId_6th_sidekick));
            Assert.False(SRPG_StaticClass.IsBuyThisProduct(IAPMgr_Title.productId_5th_sidekick));
            Assert.True(SRPG_StaticClass.IsBuyThisProduct("sr_NOAD"));
            Assert.False(SRPG_StaticClass.IsBuyThisProduct(IAPMgr_Title.productId_test));
            Assert.True(SRPG_StaticClass.ConnectionIsAlive());
        }
        finally
        {
            SRPG_StaticClass.m_buyTest_6th = false;
            SRPG_StaticClass.m_buyTest_NoAD = false;
        }
    }

    [Fact]
    public void TablesLoadOnceFromTheirFiles()
    {
        TableManager tables = csSingleton<TableManager>.instance;
        Assert.Equal(22, tables.m_playerStat.m_rows.Count);
        // Index [1] is the class's second row in file order, since FindAll keeps the order of the
        // rows.
        Assert.Equal("pf_archer_02", tables.m_playerStat.FindAll_클래스("archer_02")[1].겉모습프리팹);
        Assert.Equal(2, tables.m_enemyStat.m_rows.Count);
        Assert.Equal("goblin", tables.m_operation.m_rows[1].m_cols["몬스터"]);
        foreach (trTable<_tableRow> t in new trTable<_tableRow>[] { tables.m_stageInfo, tables.m_productData, tables.m_dropItems,
            tables.m_dropItemTable, tables.m_missionObjectTable, tables.m_charBuyTable, tables.m_bossRuler })
            Assert.Equal(2, t.m_rows.Count);

        // Loading again keeps the same stage table object and adds no player rows, even when given
        // another file.
        trStageInfo stages = tables.m_stageInfo;
        tables.LoadTable_StageInfo();
        tables.LoadTable_Players((TextAsset)Resources.Load("Tables/몬스터능력치"));
        Assert.Same(stages, tables.m_stageInfo);
        Assert.Equal(22, tables.m_playerStat.m_rows.Count);
    }

    [Fact]
    public void BattleReportCountsDealsAndKillsByClass()
    {
        ReportData report = csSingleton<ReportData>.instance;
        Run("wait 0.1");
        report.InitAndSetLeader("warrior_01");
        report.AddDeal("archer_02", 30);
        report.AddDeal("archer_02", 12);
        report.AddKill("archer_02");
        // Every class gets a line, with zeros for classes that did nothing; 30 + 12 gives deal:42.
        report.Report();
        string output = m_out.ToString();
        Assert.Contains("warrior_01 - deal:0 - kill:0", output);
        Assert.Contains("archer_02 - deal:42 - kill:1", output);
        Assert.Contains("wizard_03 - deal:0 - kill:0", output);
    }

    [Fact]
    public void CompanionListKeepsAndHealsTheLiving()
    {
        Run("scene Battle", "wait 1");
        SidekickManager manager = csSingleton<SidekickManager>.instance;
        // No sidekick is listed yet, so there is nobody to heal.
        Assert.False(manager.Heal_Full_OnlyOne());

        GameObject[] spawned = Sidekicks();
        csCharStats first = spawned[0].GetComponent<csCharStats>();
        manager.AddListSidekick(spawned[0]);
        manager.AddListSidekick(spawned[1]);
        Assert.Equal(2, manager.GetSurvivedSidekickCount());
        manager.RemoveListSidekick(spawned[1]);
        Assert.Equal(1, manager.GetSurvivedSidekickCount());

        // GetDamage is private and is reached by message; damage equal to max HP takes HP to 0,
        // and HealAll(-5) then leaves 5.
        spawned[0].SendMessage("GetDamage", first.m_maxHp);
        manager.HealAll(-5);
        Assert.Equal(5, first.m_hp);
        Assert.True(manager.Heal_Full_OnlyOne());
        // From 5, the full heal of the one listed sidekick gives 105, capped at its max HP.
        Assert.Equal(Math.Min(105, first.m_maxHp), first.m_hp);

        Run("scene Ready");
        // Loading another scene empties the list.
        Assert.Equal(0, manager.GetSurvivedSidekickCount());
    }

    [Fact]
    public void SpawnerMakesCompanionsEveryTermUntilStopped()
    {
        // At 0.8 s nothing has spawned and by 1.0 s two have; the index list holds ten entries and
        // never 0.
        Run("scene Battle", "wait 0.8");
        SidekickManager manager = csSingleton<SidekickManager>.instance;
        Assert.Equal(10, manager.m_sidekickIndexes.Length);
        Assert.DoesNotContain(0, manager.m_sidekickIndexes);
        Assert.Empty(Sidekicks());
        Run("wait 0.2");
        GameObject[] spawned = Sidekicks();
        Assert.Equal(2, spawned.Length);

        csCharStats stats = spawned[0].GetComponent<csCharStats>();
        // The stats equal some level-1 row other than warrior_01, unchanged because the global
        // percents are 1.
        Assert.Contains(csSingleton<TableManager>.instance.m_playerStat.FindAll_레벨("1"),
            row => row.클래스 != "warrior_01" && row.공격력 == stats.m_ori_dmg.ToString() && row.체력 == stats.m_maxHp.ToString());
        Assert.Equal(stats.m_maxHp, stats.m_hp);
        Assert.Equal("stun", spawned[0].GetComponent<Animator>().state);
        Assert.Equal(2, spawned[0].GetComponentInChildren<cakeslice.Outline>().color);

        // Thirty more seconds give four; DiscountHelp lowers m_curCount to 3, and 150 more seconds
        // stop the count at 10 with 11 objects named Sidekick.
        Run("wait 30");
        Assert.Equal(4, Sidekicks().Length);
        manager.DiscountHelp();
        Assert.Equal(3, manager.m_curCount);
        Run("wait 150");
        Assert.Equal(10, manager.m_curCount);
        Assert.Equal(11, Sidekicks().Length);

        // Once stopped, no new sidekick appears even after DiscountHelp lowers the count.
        manager.OnStopMakeSidekick();
        manager.DiscountHelp();
        Run("wait 30");
        Assert.Equal(11, Sidekicks().Length);
    }

    [Fact]
    public void DebugPanelShowsThePlayersStats()
    {
        Run("scene Battle");
        GameObject panel = Engine.Objects.Single(g => g.name == "DebugPanel");
        Assert.False(panel.activeSelf);
        // The panel starts hidden; it is turned on first because Find, and so SendMessage through
        // the host, reaches only active objects.
        panel.SetActive(true);
        Run("send DebugPanel UpdateData");
        string text = Text("DebugPanel");
        Assert.Contains("주인공의 현재 레벨 : 1", text);
        Assert.Contains("기본공격력 : 12\n장비공격력 : 0", text);
        // The main at level 1 has attack 12 with no item and max HP 150, the global percents being
        // 1.
        Assert.EndsWith("최종 공격력 : 12\n최종 max체력 : 150\n", text);

        UnityEngine.Object.Destroy(GameObject.FindGameObjectWithTag("Player"));
        Run("send DebugPanel UpdateData");
        // With the player gone, UpdateData leaves the text as it was.
        Assert.Equal(text, Text("DebugPanel"));
    }

    [Fact]
    public void DeathEffectReturnsToThePoolAfterItsTime()
    {
        GameObject soul = new GameObject("Soul");
        soul.AddComponent<csDieSoul>().deadTime = 0.5f;
        // OnSpawned starts the timer: at 0.4 s of 0.5 the soul is still active, at 0.5 s the pool
        // has deactivated it.
        soul.SendMessage("OnSpawned");
        Run("wait 0.4");
        Assert.True(soul.activeSelf);
        Run("wait 0.1");
        Assert.False(soul.activeSelf);
    }

    [Fact]
    public void FormationScreenOpensWithSavedPlacesUpToCapacity()
    {
        // A comma decimal separator checks that saved vectors are read and written independent of
        // culture: "0.5,0,-1" must still mean (0.5, 0, -1).
        CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        CultureInfo.CurrentCulture = comma;
        // Key numbers are one more than the Position index, so Sidekick_Pos_1_2 belongs to
        // Position(1); ATK step 3 shows as +6 at 2 per step.
        PlayerPrefs.SetString("Sidekick_Pos_1_2_position", "0.5,0,-1");
        PlayerPrefs.SetString("Sidekick_Pos_1_2_rotation", "0,90,0");
        PlayerPrefs.SetInt("Sidekick_Pos_1_2_ATK", 3);
        Run("scene Enchant");
        // Places without saved values keep defaults such as (-1.5, 0, -1.5); Position(4) stays
        // hidden at capacity 4.
        Assert.Equal(new Vector3(-1.5f, 0, -1.5f), Position(0).position);
        Assert.Equal(new Vector3(0.5f, 0, -1), Position(1).position);
        Assert.Equal(new Vector3(0, 90, 0), Position(1).eulerAngles);
        Assert.Equal(new Vector3(0, 0, 1.5f), Position(3).position);
        Assert.Null(Program.Find("Positions/4"));
        Assert.True(Program.Find("Formation1").GetComponent<Toggle>().isOn);

        // A press and release without a drag saves the place again, unchanged.
        Run("down 0 -1", "up");
        Assert.Equal("0.5,0,-1", PlayerPrefs.GetString("Sidekick_Pos_1_2_position"));
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.Equal(3, Program.Find("atk/Slider").GetComponent<Slider>().value);
        Assert.Equal("+6", Text("atk/Slider/Text"));
    }

    [Fact]
    public void ChoosingAFormationMovesTheCompanions()
    {
        // A move made in formation 2 is kept when switching to formation 1 and back, formation 1's
        // place stays at its default, and switching hides the highlighter.
        Run("scene Enchant", "click Formation2", "down -1.5 -1.5", "drag -1.5 -1.5", "drag -1 -1.5", "up");
        Assert.Equal(new Vector3(-1, 0, -1.5f), Position(0).position);

        Run("click Formation1");
        Assert.False(Program.Find("Formation2").GetComponent<Toggle>().isOn);
        Assert.Equal(new Vector3(-1.5f, 0, -1.5f), Position(0).position);
        Assert.Null(Program.Find("Highlighter"));
        Run("click Formation2");
        Assert.Equal(new Vector3(-1, 0, -1.5f), Position(0).position);
    }

    [Fact]
    public void DraggingOrTurningACompanionIsSavedOnRelease()
    {
        Run("scene Enchant", "down 0 1.5");
        Assert.Equal("3", Program.Find("Highlighter").transform.parent.name);

        // The drag moves place 3 to (0, 0, 1), and it stays there after the drag to (1.9, 1); up
        // then saves it.
        Run("drag 0 1.5", "drag 0 1", "drag 1.9 1");
        Assert.Equal(new Vector3(0, 0, 1), Position(3).position);
        Run("up");
        Assert.Equal("0,0,1", PlayerPrefs.GetString("Sidekick_Pos_1_4_position"));

        // Pressing place 2 and dragging turns it: from (1.5, -1.5) to (0, 2.5) is dx -1.5, dz 4,
        // and atan2(-1.5, 4) is about -20.56°, that is 339.44°.
        Run("down 1.5 -1.5", "drag 0 2.5", "up");
        Assert.Equal("0,339.44397,0", PlayerPrefs.GetString("Sidekick_Pos_1_3_rotation"));
    }

    [Fact]
    public void SwitchingAFormationOffShowsItsOverlayAndBlocksDrags()
    {
        // NoUse shows formation 1's "no" mark and the window and saves Use as "True"; presses then
        // move nothing, and key Z turns it all back.
        Run("scene Enchant", "click NoUse");
        Assert.NotNull(Program.Find("Formation1/no"));
        Assert.True(Program.Find("NoUseWindow").GetComponent<Image>().enabled);
        Assert.Equal("True", PlayerPrefs.GetString("Sidekick_Pos_1_Use"));

        Run("down -1.5 -1.5", "drag -1.5 -1.5", "drag -1 -1", "up");
        Assert.Equal(new Vector3(-1.5f, 0, -1.5f), Position(0).position);
        Assert.Null(Program.Find("Highlighter"));

        Run("key Z");
        Assert.Null(Program.Find("Formation1/no"));
        Assert.False(Program.Find("NoUse").GetComponent<Toggle>().isOn);
        Assert.Equal("False", PlayerPrefs.GetString("Sidekick_Pos_1_Use"));
    }

    [Fact]
    public void StatUpgradeSpendsGoldAndRaisesTheStep()
    {
        Data.OnGoldChange(1000, 0);
        // The first step costs 500 and declining keeps 1000; after yes the HP step is 1 (+10) and
        // the next price of 1000 exceeds the 500 left, so the shortage message appears. Two Downs
        // go from 1 to -1, and after Restart the saved 500 is read back.
        Run("scene Enchant", "down 1.5 -1.5", "up", "click hp/Up");
        Assert.Equal("500 골드를 써서 강화할까요?", Text("pfPopup/Message"));
        Run("click No");
        Assert.Equal(1000, Data.GetGold());

        Run("click hp/Up", "click Yes");
        Assert.Null(Program.Find("pfPopup"));
        Assert.Equal(1, PlayerPrefs.GetInt("Sidekick_Pos_1_3_HP"));
        Assert.Equal("+10", Text("hp/Slider/Text"));
        Assert.Equal("1000", Text("hp/Price"));

        Run("click hp/Up");
        Assert.Equal("골드가 부족합니다. 필요한 골드: 1000", Text("pfPopup/Message"));
        Run("click Yes", "click hp/Down", "click hp/Down");
        Assert.Equal(-1, PlayerPrefs.GetInt("Sidekick_Pos_1_3_HP"));
        Assert.Equal("-10", Text("hp/Slider/Text"));

        Restart();
        Assert.Equal(500, Data.GetGold());
    }

    [Fact]
    public void FifteenthStepShowsMax()
    {
        // Step 14 to 15 costs 500000, leaving 100000 of 600000; at 15 Max replaces Up, and
        // choosing another place brings Up back.
        Data.OnGoldChange(600000, 0);
        PlayerPrefs.SetString("Sidekick_Pos_1_1_position", "-1.5,0,-1.5");
        PlayerPrefs.SetString("Sidekick_Pos_1_1_rotation", "0,0,0");
        PlayerPrefs.SetInt("Sidekick_Pos_1_1_SPD", 14);
        Run("scene Enchant", "down -1.5 -1.5", "up", "click spd/Up");
        Assert.Equal("500000 골드를 써서 강화할까요?", Text("pfPopup/Message"));
        Run("click Yes");
        Assert.NotNull(Program.Find("spd/Max"));
        Assert.Null(Program.Find("spd/Up"));
        Assert.Equal(100000, Data.GetGold());

        Run("down 0 -1.5", "up");
        Assert.NotNull(Program.Find("spd/Up"));
        Assert.Null(Program.Find("spd/Max"));
    }

    [Fact]
    public void BuyingTheFifthAndSixthSlots()
    {
        // The 6th cannot be bought before the 5th, and a declined purchase keeps capacity 4;
        // approved, each slot raises the capacity and shows its marker and position, a second buy
        // gives the already-bought message, and reloading Enchant keeps the 6th.
        Run("scene Enchant", "click Buy6th");
        Assert.Equal("5번째 동료 슬롯을 먼저 사세요.", Text("pfPopup/Message"));
        Run("click Yes", "click Buy5th");
        Assert.Equal(4, Data.GetCurrentSidekickCapacity());
        Assert.Null(Program.Find("5thBought"));

        UnityPurchasing.approvePurchases = true;
        Run("click Buy5th");
        Assert.Equal(5, Data.GetCurrentSidekickCapacity());
        Assert.NotNull(Program.Find("5thBought"));
        Assert.Equal(new Vector3(1.5f, 0, 1.5f), Position(4).position);
        Run("click Buy5th");
        Assert.Equal("5번째 동료 슬롯은 이미 구매했습니다.", Text("pfPopup/Message"));
        Run("click Yes", "click Buy6th");
        Assert.Equal(6, Data.GetCurrentSidekickCapacity());
        Run("click Buy6th");
        Assert.Equal("6번째 동료 슬롯은 이미 구매했습니다.", Text("pfPopup/Message"));

        Run("scene Ready", "scene Enchant");
        Assert.NotNull(Program.Find("6thBought"));
        Assert.Equal(new Vector3(-1.5f, 0, 1.5f), Position(5).position);
    }

    [Fact]
    public void AddSlotShowsOneMoreCompanionUpToSix()
    {
        // One click shows Position(4); three clicks from 4 end at 6, the upper bound.
        Run("scene Enchant", "click AddSlot");
        Assert.Equal(new Vector3(1.5f, 0, 1.5f), Position(4).position);
        Run("click AddSlot", "click AddSlot");
        Assert.Equal(6, Data.GetCurrentSidekickCapacity());
        Assert.NotNull(Position(5));
    }

    [Fact]
    public void BackButtonAndEscapeLeaveForReady()
    {
        // Both the Back button and Escape leave Enchant, so Positions is gone.
        Run("scene Enchant", "click Back");
        Assert.Null(Program.Find("Positions"));
        Run("scene Enchant", "key Escape");
        Assert.Null(Program.Find("Positions"));
    }

    [Fact]
    public void QuestionOpensTheHelpPopup()
    {
        // The help popup's No closes it.
        Run("scene Enchant", "click Question");
        Assert.Equal("포인트안내", Text("pfPopup/Title"));
        Run("click No");
        Assert.Null(Program.Find("pfPopup"));
    }
}
