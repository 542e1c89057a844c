using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

public class SaveLoadTests : SceneTest
{
    string SavePath { get { return Path.Combine(saveFolder, "BranolixDungeon3.sav"); } }

    void SaveWith(float player3, float galleryB, float canLoad)
    {
        GameStatusScript.Player3Purchased = player3;
        GameStatusScript.GalleryBPurchased = galleryB;
        GameStatusScript.canLoad = canLoad;
        Make<GameStatusScript>("GameStatus");
        Run(0.02f);
        GameStatusScript.SaveGame = 1;
        Run(0.02f);
    }

    [Fact]
    public void SaveRequestWritesTheFileOnceAndANewStatusRestoresIt()
    {
        SaveWith(1, 1, 1);
        Assert.True(File.Exists(SavePath));
        Assert.Equal(0, GameStatusScript.SaveGame);

        Engine.Reset();
        GameStatusScript.Player3Purchased = 0;
        GameStatusScript.GalleryBPurchased = 0;
        GameStatusScript.canLoad = 0;
        Make<GameStatusScript>("GameStatus");

        Assert.Equal(1, GameStatusScript.Player3Purchased);
        Assert.Equal(1, GameStatusScript.GalleryBPurchased);
        Assert.Equal(1, GameStatusScript.canLoad);
        Assert.Empty(Engine.Errors);
    }

    [System.Serializable]
    public class Foreign { public int value = 7; }

    [Fact]
    public void SaveFileNamingAnUnexpectedTypeIsRefused()
    {
        using (FileStream stream = File.Create(SavePath))
        {
            new BinaryFormatter().Serialize(stream, new Foreign());
        }
        GameStatusScript.Player3Purchased = 1;

        Make<GameStatusScript>("GameStatus");

        Assert.IsType<SerializationException>(Engine.Errors.Single());
        Assert.Equal(1, GameStatusScript.Player3Purchased);
    }
}
