using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using HyperCasual.Storages;
using Xunit;
using EncryptedPrefs = HyperCasual.IOUtility.PlayerPrefs;

namespace Game.Tests
{
    public class KitStorageTests : KitTest
    {
        [Serializable]
        public class Car
        {
            public string name;
            public int speed;
        }

        string StoragePath(string key) => Path.Combine(SaveFolder, "ObjectStorage", key);

        [Fact]
        public void EncryptedPrefsGiveTheDefaultForACorruptValue()
        {
            EncryptedPrefs.SaveEncryptedInt("CurrentLevel", 7);
            var prefs = JsonDocument.Parse(File.ReadAllText(Path.Combine(SaveFolder, "playerprefs.json")));
            var storedKey = prefs.RootElement.EnumerateObject().Single().Name;

            // Not Base64; Base64 but no whole cipher block.
            foreach (var corrupt in new[] { "%%%", "QUJD" })
            {
                UnityEngine.PlayerPrefs.SetString(storedKey, corrupt);
                Assert.Equal(1, EncryptedPrefs.LoadEncryptedInt("CurrentLevel", 1));
            }
        }

        [Fact]
        public void ObjectStorageKeepsAnEncryptedObjectForASecondInstance()
        {
            ObjectStorage.Default.Save("car", new Car { name = "red", speed = 80 });

            Assert.DoesNotContain("red", File.ReadAllText(StoragePath("car")));
            var car = new ObjectStorage("ObjectStorage").Load<Car>("car");
            Assert.Equal("red", car.name);
            Assert.Equal(80, car.speed);
        }

        [Fact]
        public void ObjectStorageGivesNothingForACorruptOrMissingFile()
        {
            ObjectStorage.Default.Save("car", new Car { name = "red" });
            File.WriteAllText(StoragePath("car"), "not a cipher text");

            var storage = new ObjectStorage("ObjectStorage");
            Assert.Null(storage.Load<Car>("car"));
            Assert.Null(storage.Load<Car>("missing"));
        }

        [Fact]
        public void KeyValueStoreReadsBackFromASecondRepository()
        {
            var store = KeyValueStore.Get("Progress");
            store.Set("level", 12);
            store.Set("name", "red");
            store.Set("car", new Car { name = "blue", speed = 3 });
            store.Remove("name");

            var again = new KeyValueStoreRepository(new ObjectStorage("ObjectStorage")).Get("Progress");
            Assert.Equal(12, again.GetInt("level"));
            Assert.False(again.HasKey("name"));
            Assert.Equal("blue", again.Get<Car>("car").name);
        }

        [Fact]
        public void KeyValueStoreStartsEmptyOverACorruptFileAndSavesAgain()
        {
            KeyValueStore.Get("Progress").Set("level", 12);
            File.WriteAllText(StoragePath("Progress"), "not a cipher text");
            Restart();

            var store = KeyValueStore.Get("Progress");
            Assert.False(store.HasKey("level"));
            store.Set("level", 3);
            Assert.Equal(3, new KeyValueStoreRepository(new ObjectStorage("ObjectStorage")).Get("Progress").GetInt("level"));
        }
    }
}
