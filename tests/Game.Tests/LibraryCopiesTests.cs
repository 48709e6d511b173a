using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using RectEx;
using UnityEngine;
using UnityEngine.UI;
using UTNotifications;
using Xunit;

namespace Game.Tests
{
    public class LibraryCopiesTests : EngineTest
    {
        [Fact]
        public void SimpleJsonReadsWritesAndPrintsANestedText()
        {
            var root = JSON.Parse(" {\"title\": \"Say \\\"hi\\\"\\n\\u00e9\\\\/\", \"level\": 3, \"speed\": -1.5e2, \"on\": true,"
                + " \"items\": [1, {\"name\": \"car\"}, []], \"none\": null} ");

            Assert.Equal("Say \"hi\"\né\\/", root["title"].Value);
            Assert.Equal(3, root["level"].AsInt);
            Assert.Equal(-150f, root["speed"].AsFloat);
            Assert.True(root["on"].AsBool);
            Assert.Equal("car", root["items"][1]["name"].Value);
            Assert.Equal(0, root["items"][2].Count);
            Assert.True(root["missing"] == null);

            root["items"][1]["name"] = "bus";
            root["best"]["score"].AsInt = 12;
            root["items"][0].AsBool = false;

            Assert.Equal("{\"title\":\"Say \\\"hi\\\"\\né\\\\/\", \"level\":3, \"speed\":-1.5e2, \"on\":true,"
                + " \"items\":[ false, {\"name\":\"bus\"}, [  ] ], \"none\":null, \"best\":{\"score\":12}}", root.ToString());
            Assert.Equal(root.ToString(), JSON.Parse(root.ToString("")).ToString());
        }

        [Fact]
        public void SimpleJsonRejectsMalformedText()
        {
            Assert.Throws<FormatException>(() => JSON.Parse("{\"a\": \"open}"));
            Assert.Throws<FormatException>(() => JSON.Parse("[1, 2,]"));
            Assert.Throws<FormatException>(() => JSON.Parse("{\"a\": \"\\q\"}"));
            Assert.Throws<FormatException>(() => JSON.Parse("{\"a\": 1} 2"));
        }

        [Fact]
        public void ButtonHelperGreysTheTextOfADisabledButton()
        {
            var helper = new GameObject("Button").AddComponent<ButtonHelper>();
            var text = new GameObject("Text").AddComponent<Text>();
            text.transform.SetParent(helper.transform, false);
            text.color = Color.black;
            var button = helper.GetComponent<UnityEngine.UI.Button>();
            Engine.Step();

            button.interactable = false;
            Engine.Step();
            Assert.Equal(helper.DisabledColor, text.color);

            button.interactable = true;
            Engine.Step();
            Assert.Equal(Color.black, text.color);
        }

        [Fact]
        public void ValidatedInputDependentEnablesItsButtonOnlyForValidInput()
        {
            var field = new GameObject("Field").AddComponent<ValidatedInputField>();
            var dependent = new GameObject("Send").AddComponent<ValidatedInputDependent>();
            dependent.ValidatedInputFields = new[] { field };
            var pushOnly = new GameObject("Register").AddComponent<ValidatedInputDependent>();
            pushOnly.ValidatedInputFields = new[] { field };
            pushOnly.AllowWhenPushDisabled = true;

            Engine.Step();
            Assert.False(dependent.GetComponent<UnityEngine.UI.Button>().interactable);
            Assert.True(pushOnly.GetComponent<UnityEngine.UI.Button>().interactable);

            field.text = "12";
            Engine.Step();
            Assert.True(dependent.GetComponent<UnityEngine.UI.Button>().interactable);
        }

        [Fact]
        public void WaitForInitializedHidesThePanelUntilNotificationsAreInitialized()
        {
            typeof(Manager).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            var panel = new GameObject("Panel");
            panel.AddComponent<WaitForInitialized>();

            Engine.Step();
            Assert.False(panel.activeSelf);

            Manager.Instance.Initialize(false);
            Assert.True(panel.activeSelf);
        }

        [Fact]
        public void RectExGridCutsARectIntoRowsThenColumns()
        {
            var grid = new Rect(0, 0, 100, 50).Grid(2, 3, 10, 5);

            Assert.Equal(new Rect(0, 0, 30, 20), grid[0, 0]);
            Assert.Equal(new Rect(70, 30, 30, 20), grid[1, 2]);
        }

        [Fact]
        public void RectExSharesWhatFixedWidthsAndSpacesLeaveByWeight()
        {
            var row = new Rect(10, 5, 52, 8).Row(new[] { 1f, 1f, 2f }, new[] { 10f, 0f, 0f }, 2);
            var column = new Rect(0, 100, 10, -100).Column(new[] { 1f, 3f }, 0);

            Assert.Equal(new[] { new Rect(10, 5, 19.5f, 8), new Rect(31.5f, 5, 9.5f, 8), new Rect(43, 5, 19, 8) }, row);
            Assert.Equal(new[] { new Rect(0, 0, 10, 25), new Rect(0, 25, 10, 75) }, column);
        }

        [Fact]
        public void FileUtilWritesAndReadsBackFiles()
        {
            Directory.CreateDirectory(SaveFolder);
            var data = Path.Combine(SaveFolder, "data.bin");
            var lines = Path.Combine(SaveFolder, "lines.txt");

            WellaZo.FileUtil.WriteAllBytes(data, new byte[] { 1, 2, 255 });
            WellaZo.FileUtil.WriteAllLines(lines, new[] { "a", "b" });

            Assert.Equal(new byte[] { 1, 2, 255 }, WellaZo.FileUtil.ReadAllBytes(data));
            Assert.Equal(new[] { "a", "b" }, File.ReadAllLines(lines));
        }

        [Fact]
        public void PreciseLocaleTextShowsTheDeviceLocale()
        {
            var culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
                CultureInfo.CurrentCulture.ClearCachedData();
                var text = new GameObject("Locale").AddComponent<Text>();
                text.gameObject.AddComponent<PreciseLocaleText>();

                Engine.Step();

                Assert.Equal("LANGUAGE ID: fr_FR \nLANGUAGE: fr \n REGION: FR \n CURRENCY CODE: EUR \n CURRENCY SYMBOL: €", text.text);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
                culture.ClearCachedData();
            }
        }
    }
}
