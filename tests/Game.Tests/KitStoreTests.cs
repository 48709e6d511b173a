using System;
using System.Collections.Generic;
using HyperCasual.Store.Rate;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using EncryptedPrefs = HyperCasual.IOUtility.PlayerPrefs;

namespace Game.Tests
{
    public class KitStoreTests : KitTest
    {
        // The rate record's saved fields: postponed (state 0, Unrated) at a given time.
        [Serializable]
        public class SavedRate
        {
            public int State;
            public string changedStateDateTime;
        }

        // A rate dialog prefab as the start builds it: a postponing background and five stars.
        void RegisterRateManager()
        {
            var holder = new GameObject("Prefabs");
            holder.SetActive(false);
            var root = new GameObject("RateDialog");
            root.transform.SetParent(holder.transform);
            var dialog = With(root.AddComponent<RateDialog>(), ("canvas", root.AddComponent<CanvasScaler>()), ("titleLabel", root.AddComponent<Text>()));
            var background = new GameObject("Background", typeof(Image), typeof(Button));
            background.transform.SetParent(root.transform);
            background.GetComponent<Button>().onClick.AddPersistentListener(dialog, nameof(RateDialog.PostponeToRate));
            var stars = new List<RateStar>();
            for (int i = 0; i < 5; i++)
            {
                var star = new GameObject("Star" + (i + 1), typeof(Image)).AddComponent<RateStar>();
                star.transform.SetParent(root.transform);
                var down = new RateStar.RateStarEvent();
                down.AddPersistentListener(dialog, nameof(RateDialog.OnPointerDownAtStar));
                var up = new RateStar.RateStarEvent();
                up.AddPersistentListener(dialog, nameof(RateDialog.OnPointerUpAtStar));
                stars.Add(With(star, ("sprite", star.GetComponent<Image>()), ("index", i), ("onPointerDown", down), ("onPointerUp", up)));
            }
            With(dialog, ("stars", stars));
            Register(Asset<RateManager>(("rateDialogPrefab", root)));
        }

        static GameObject Find(string name) => GameObject.Find(name);

        [Fact]
        public void TheRateDialogTakesFiveStarsToTheReviewPageOnce()
        {
            RegisterRateManager();

            Assert.True(RateManager.Instance.ShowRateDialog());
            Assert.Equal("Like our game?", UnityEngine.Object.FindObjectOfType<RateDialog>().GetComponent<Text>().text);
            Engine.Advance(0.6f);
            UIHost.Click(Find("Star5"));
            Engine.Step();

            Assert.Equal(new[] { "open url: market://details?id=" + Application.identifier }, TakeLines());
            Assert.Null(UnityEngine.Object.FindObjectOfType<RateDialog>());
            Assert.Equal(5, RateManager.Instance.RateScore);
            Restart();
            RegisterRateManager();
            Assert.False(RateManager.Instance.ShowRateDialog());
        }

        [Fact]
        public void FourStarsOrMoreOpenTheReviewPageFewerTheMail()
        {
            RegisterRateManager();
            RateManager.Instance.Rate(3);
            RateManager.Instance.Rate(4);

            var lines = TakeLines();
            Assert.StartsWith("open url: mailto:", lines[0]);
            Assert.EndsWith("&body=Please%20tell%20us%20what%20you%20didn%27t%20like%3A%20", lines[0]);
            Assert.StartsWith("open url: market://details", lines[1]);
        }

        [Fact]
        public void APostponedDialogComesBackOnlyAfterItsInterval()
        {
            RegisterRateManager();
            RateManager.Instance.ShowRateDialog();
            Engine.Advance(0.6f);
            UIHost.Click(Find("Background"));
            Engine.Step();
            Assert.Null(UnityEngine.Object.FindObjectOfType<RateDialog>());
            Assert.False(RateManager.Instance.ShowRateDialog());

            // Postponed 11 and 13 hours ago, against the 12 hours it waits.
            foreach (var (hoursAgo, shown) in new[] { (11, false), (13, true) })
            {
                Restart();
                EncryptedPrefs.SaveEncryptedObject("RateData", new SavedRate { changedStateDateTime = DateTime.Now.AddHours(-hoursAgo).ToString() });
                RegisterRateManager();
                Assert.Equal(shown, RateManager.Instance.ShowRateDialog());
            }
        }
    }
}
