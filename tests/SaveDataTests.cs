using System.IO;
using UnityEngine;
using Xunit;

public class SaveDataTests
{
    [Fact]
    public void EmptyFolderGetsDefaultSaveAndChangesReadBack()
    {
        EngineHost.Reset();
        EngineHost.DataPath = Directory.CreateTempSubdirectory().FullName;
        PlayerInforConfig config = SaveDataManager.Instance.Get<PlayerInforConfig>();
        Assert.True(File.Exists(Path.Combine(EngineHost.DataPath, "PlayerInforConfig.txt")));
        config.playerPrefsKeyCoins = 123;
        SaveDataManager.Instance.Save(config);
        Assert.Equal(123, SaveDataManager.Instance.Get<PlayerInforConfig>().playerPrefsKeyCoins);
    }
}
