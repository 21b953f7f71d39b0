using System.Collections;
using System.IO;
using simple;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    static object Field(object target, string name) =>
        target.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(target);

    [Fact]
    public void SavedFieldsOfEveryTypeComeBackAfterARestartAndUnmarkedOnesDoNot()
    {
        Program.Boot();
        Assert.Contains("FirstStart()", Log);
        Host.Run(5);
        Save.userPlayTime = 12345678901234L;
        Save.SaveData();

        Restart();

        Assert.Equal(1, Count("FirstStart()"));
        GameData data = Find<GameData>();
        Assert.Equal(2, Field(data, "_level"));
        Assert.Equal(110, Field(data, "_score"));
        Assert.Equal(1, Field(data, "_tempLevel"));
        Assert.Equal("oh my god!", ((Hashtable)Field(data, "_data"))["desc"]);
        Assert.Equal(new ArrayList { 1 }, (ArrayList)Field(data, "_list"));
        Assert.Contains("UserInfo UserName : Steive", Log);
        Assert.Contains("UserInfo Age : 30", Log);
        Assert.Equal(12345678901234L, Save.userPlayTime);
    }

    [Fact]
    public void NamedFileKeepsTypedValuesAndCountsTheLevelUp()
    {
        Program.Boot();
        Host.Run(10);

        Assert.True(Log.IndexOf("John, 4,10") < Log.IndexOf("John, 5,10"));
        IOComponent io = IORoot.findIO("file_01");
        io.read();
        Assert.Equal(6, io.get<int>("level"));
        Assert.Equal("John", io.get<string>("name"));
        Assert.Equal(false, io.get<Hashtable>("optional")["gender"]);
        Assert.Equal(new ArrayList { 5, 10 }, io.get<ArrayList>("step"));
    }

    [Fact]
    public void WithoutTheNamedFileIOSampleDoesNothing()
    {
        Program.Boot();
        Find<IOComponent>().fileName = "file_02";
        Host.Run(5);

        Assert.Null(IORoot.findIO("file_01"));
        Assert.DoesNotContain("John, 4,10", Log);
    }

    [Fact]
    public void AutoSaveWritesTheTableOrTheStringOnItsTimer()
    {
        Program.Boot();
        int raised = 0;
        Find<AutoSaveComponent>().eAutoSave += () => raised++;
        Host.Run(5);
        Assert.Equal(1, raised);
        Assert.Contains("Auto saved : file_01 : {", Log);

        var notes = new GameObject("Notes");
        notes.AddComponent<IOComponent>().fileName = "notes";
        notes.GetComponent<IOComponent>().dataStr = "plain text";
        AutoSaveComponent auto = notes.AddComponent<AutoSaveComponent>();
        (auto._ioType, auto._autoSaveTime) = (AutoSaveComponent.eIOType.StringType, 2);
        var idle = new GameObject("Idle");
        idle.AddComponent<IOComponent>().fileName = "idle";
        idle.AddComponent<AutoSaveComponent>()._autoSaveTime = 0;
        Host.Run(2.1f);
        string notesFile = Path.Combine(Application.persistentDataPath, "notes");
        Assert.Equal("plain text", File.ReadAllText(notesFile));
        Assert.DoesNotContain("Auto saved : idle", Log);

        auto._autoSaveTime = 0;
        Host.Run(2.1f);
        File.Delete(notesFile);
        Host.Run(1);
        Assert.False(File.Exists(notesFile));
    }

    [Fact]
    public void ExportIsEncryptedAndImportRestoresItAndSaves()
    {
        Program.Boot();
        Save.keyCount = 42;
        Save.gameLevel = 7;
        Save.userPlayTime = 9000;
        string export = Save.GetDataJson();
        Assert.DoesNotContain("user_data", System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(export)));

        Save.keyCount = 0;
        Save.gameLevel = 1;
        Assert.True(Save.SetDataJson(export));
        Assert.Equal((42, 7, 9000L), (Save.keyCount, Save.gameLevel, Save.userPlayTime));
        Restart();
        Assert.Equal(42, Save.keyCount);
    }

    [Fact]
    public void ImportNeverLowersShieldOrMoneyAndAnEmptyStringChangesNothing()
    {
        Program.Boot();
        string export = Save.GetDataJson();
        Save.shield = true;
        Save.shieldLevel = 2;
        Save.purchasedMoney = 5000;
        Save.keyCount = 9;

        Assert.False(Save.SetDataJson(""));
        Assert.Equal(9, Save.keyCount);
        Assert.True(Save.SetDataJson(export));
        Assert.Equal((true, 2, 5000, 5), (Save.shield, Save.shieldLevel, Save.purchasedMoney, Save.keyCount));
    }
}
