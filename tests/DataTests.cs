// DataCtrl's coins, booster and saved data, on a DataManager made as a scene holds it.
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test gets a fresh DataManager on its own temp prefs file, which Dispose removes afterwards.
/// </summary>
public class DataTests : System.IDisposable
{
    readonly string prefs = Path.GetTempFileName();
    DataCtrl data;

    public DataTests()
    {
        // GetTempFileName creates the file, so deleting it starts each test with no saved prefs.
        File.Delete(prefs);
        data = NewDataManager();
    }

    DataCtrl NewDataManager()
    {
        Host.Reset(prefs);
        GameObject obj = new GameObject("DataManager");
        DataCtrl ctrl = obj.AddComponent<DataCtrl>();
        ctrl.CalmCountLabel = obj.AddComponent<UILabel>();
        ctrl.Over_SilverLabel = new GameObject("Silver").AddComponent<UILabel>();
        ctrl.Over_GoldLabel = new GameObject("Gold").AddComponent<UILabel>();
        Host.Frame();
        return ctrl;
    }

    public void Dispose()
    {
        File.Delete(prefs);
    }

    [Fact]
    public void SilverCoinsAreSpentOnlyWhenThereAreEnough()
    {
        data.GainSilverCoin(2);
        // A failed spend leaves the balance as it was.
        Assert.False(data.UseSilverCoin(3));
        Assert.Equal(2, data.SilverCoin);
        Assert.True(data.UseSilverCoin(2));
        Assert.Equal("0", data.CalmCountLabel.text);
    }

    [Fact]
    public void EachTenSilverCoinsTurnIntoOneGoldCoin()
    {
        data.GoldCoin = 1;
        data.GainSilverCoin(25);
        // Twenty-five silver is expected to yield 25 / 10 = 2 gold by integer division, so the
        // total goes from 1 to 3 while the gold label shows only the 2 gained.
        data.UpdateCoinCount();
        Assert.Equal(3, data.GoldCoin);
        Assert.Equal("25", data.Over_SilverLabel.text);
        Assert.Equal("2", data.Over_GoldLabel.text);
    }

    [Fact]
    public void ABoughtBoosterIsUsedOnceAndTheUseIsSaved()
    {
        Assert.False(data.UseBoostItem());
        data.BoostItemIndex = 1;
        Assert.True(data.UseBoostItem());
        // The default 5 makes sure -1 was really written, not just missing.
        Assert.Equal(-1, PlayerPrefs.GetInt("BoostItemIndex", 5));
    }

    [Fact]
    public void SavedDataIsLoadedAtTheNextLaunch()
    {
        data.GoldCoin = 7;
        data.BestMoveDistance = 1234;
        data.TotalGamesPlayedCount = 3;
        data.FX = false;
        data.PlayerShield = true;
        data.SaveGameData();
        PlayerPrefs.Save();

        // Rebuilt on the same prefs path, the new manager must read back the saved values; BGM was
        // never set and is expected true.
        DataCtrl loaded = NewDataManager();
        Assert.Equal(7, loaded.GoldCoin);
        Assert.Equal(1234, loaded.BestMoveDistance);
        Assert.Equal(3, loaded.TotalGamesPlayedCount);
        Assert.False(loaded.FX);
        Assert.True(loaded.PlayerShield);
        Assert.True(loaded.BGM);
    }
}
