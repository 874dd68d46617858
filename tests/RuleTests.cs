/*
 * Tests drive scenes through scripted commands and preset PlayerPrefs, then check the saved
 * formation, upgrade pricing and the companion spawner's stop paths. Each test seeds stored values
 * before the first scene runs, so its assertions show how those values are read back.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void FormationLoadReadsUseFlagsAndNeedsBothPlaceKeys()
    {
        PlayerPrefs.SetString("Sidekick_Pos_2_Use", "True");
        PlayerPrefs.SetString("Sidekick_Pos_3_Use", "False");
        PlayerPrefs.SetString("Sidekick_Pos_1_1_position", "1,0,1");
        PlayerPrefs.SetInt("Sidekick_Pos_1_1_HP", 5);
        Run("scene Enchant");
        Assert.NotNull(Program.Find("Formation2/no"));
        Assert.Null(Program.Find("Formation3/no"));
        // Slot one stores a position but no rotation, so the asserted spot is (-1.5, 0, -1.5)
        // rather than the stored 1,0,1.
        Assert.Equal(new Vector3(-1.5f, 0, -1.5f), Position(0).position);

        Run("down -1.5 -1.5", "up");
        // The stored HP of 5 belongs to that incomplete entry and is not applied, so the slider
        // reads 0.
        Assert.Equal(0, Program.Find("hp/Slider").GetComponent<Slider>().value);
        Run("click Formation2");
        Assert.True(Program.Find("NoUse").GetComponent<Toggle>().isOn);
        Assert.True(Program.Find("NoUseWindow").GetComponent<Image>().enabled);

        // After a restart, the formation keys are checked as saved, including flags and positions
        // the test never set.
        Restart();
        Run("scene Enchant");
        Assert.NotNull(Program.Find("Formation2/no"));
        Assert.Equal("False", PlayerPrefs.GetString("Sidekick_Pos_1_Use"));
        Assert.Equal("-1.5,0,1.5", PlayerPrefs.GetString("Sidekick_Pos_4_6_position"));
    }

    [Fact]
    public void UpgradePriceFollowsTheStepAndNeedsMoreGoldThanIt()
    {
        PlayerPrefs.SetString("Sidekick_Pos_1_1_position", "-1.5,0,-1.5");
        PlayerPrefs.SetString("Sidekick_Pos_1_1_rotation", "0,0,0");
        PlayerPrefs.SetInt("Sidekick_Pos_1_1_HP", -3);
        PlayerPrefs.SetInt("Sidekick_Pos_1_1_ATK", 5);
        Data.OnGoldChange(500, 0);
        Run("scene Enchant", "down -1.5 -1.5", "up");
        Assert.Equal("500", Text("hp/Price"));
        // A stored HP of -3 is displayed as -30, and its price is 500.
        Assert.Equal("-30", Text("hp/Slider/Text"));
        Assert.Equal("10000", Text("atk/Price"));

        Run("click hp/Up");
        // Gold of exactly 500 is refused, so the upgrade needs strictly more gold than the price.
        Assert.Equal("골드가 부족합니다. 필요한 골드: 500", Text("pfPopup/Message"));
        Run("click Yes");
        Assert.Equal(500, Data.GetGold());
        Assert.Equal(-3, PlayerPrefs.GetInt("Sidekick_Pos_1_1_HP"));
    }

    [Fact]
    public void UpgradeNeedsASelectedCompanion()
    {
        Data.OnGoldChange(1000, 0);
        Run("scene Enchant", "click hp/Up");
        // With nothing selected, pressing Up shows no popup at all.
        Assert.Null(Program.Find("pfPopup"));
    }

    [Fact]
    public void SpawnerStopsOutsideBattleAndWithoutSpawnPoints()
    {
        Run("scene Battle", "scene Ready", "wait 2");
        Assert.Empty(Sidekicks());
        Assert.Contains("꼬붕매니저 : 작동중지", m_out.ToString());

        csSingleton<SidekickManager>.instance.SidekickStart();
        Assert.Contains("ERROR: there's no Dummy_Helper. cannot gen helper.", m_out.ToString());
        // With no spawn point, the manager logs the error and removes itself.
        Assert.Null(Object.FindObjectOfType<SidekickManager>());
    }
}
