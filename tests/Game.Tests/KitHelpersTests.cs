/*
 * Tests small kit helpers: Unity version comparison, a saved value store that overwrites a key
 * only when its checker accepts the new value, and MainThreadActionContainer. The container runs
 * work queued from another thread in the frame phase it was queued for, and runs work queued
 * during its own run on the next frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using HyperCasual;
using HyperCasual.Storages;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class KitHelpersTests : EngineTest
    {
        /// <summary>
        /// Hands the storage the test's SaveFolder, so every store opened here reads and writes the
        /// same file.
        /// </summary>
        private class Folder : DataPath
        {
            public string Path { get; set; }
        }

        /// <summary>
        /// Each call opens a new store over that file, so a second call shows what the first one
        /// saved.
        /// </summary>
        private AutoOverwriteValueStore OpenStore()
        {
            var storage = new ObjectStorage("ValueStore", new Folder { Path = SaveFolder });
            return new AutoOverwriteValueStore(new KeyValueStoreRepository(storage).Get("Scores"));
        }

        // Unity versions compare part by part, a plain number against one with a letter too.
        [Fact]
        public void UnityVersionsCompareAPlainPartWithALetteredOne()
        {
            // Minor part 3 beats 2, so the result is positive whatever follows the 2.
            Assert.True(HyperCasual.HyperCasualVersion.CompareUnityVersions("2018.3", "2018.2f1") > 0);
            // A part with a letter but no number after it sorts below the same part with a number.
            Assert.True(HyperCasual.HyperCasualVersion.CompareUnityVersions("2018.1.9f", "2018.1.9f2") < 0);
        }

        [Fact]
        public void ValueStoreKeepsTheHigherNumberAndSavesIt()
        {
            var store = OpenStore();

            // With no checker given, a higher number overwrites: 5 after 10 is refused and returns
            // false, 12 is kept.
            Assert.True(store.Set("best", 10));
            Assert.False(store.Set("best", 5));
            Assert.Equal(10, store.Get<int>("best"));
            Assert.True(store.Set("best", 12));

            Assert.Equal(12, OpenStore().Get<int>("best"));
        }

        [Fact]
        public void ValueStoreUsesTheCheckerRegisteredForAKeyOrPassed()
        {
            var store = OpenStore();
            // FloatLess keeps the smaller value: 31 after 30.5 is refused, 29 is accepted.
            store.RegisterChecker("time", OverwriteCheckers.FloatLess);
            // Accepts only a longer string: "bus" (3) after "car" (3) is refused, "truck" (5) is
            // accepted.
            var longerName = new WithFuncOverwriteChcker<string>((old, passed) => passed.Length > old.Length);

            store.Set("time", 30.5f);
            Assert.False(store.Set("time", 31f));
            Assert.True(store.Set("time", 29f));
            store.Set("name", "car");
            Assert.False(store.Set("name", "bus", longerName));
            Assert.True(store.Set("name", "truck", longerName));

            Assert.Equal(29f, store.Get<float>("time"));
            Assert.Equal("truck", store.Get<string>("name"));
        }

        /// <summary>
        /// Logs before and after one yield, so its two halves land in different frames.
        /// </summary>
        private static IEnumerator Coroutine(List<string> log)
        {
            log.Add("coroutine");
            yield return null;
            log.Add("coroutine resumed");
        }

        [Fact]
        public void MainThreadActionContainerRunsWorkQueuedFromAnotherThreadInItsPhase()
        {
            var container = new GameObject("Actions").AddComponent<MainThreadActionContainer>();
            Engine.Step();
            var log = new List<string>();

            // Queued from a worker thread and waited on, so all four items are in place before the
            // next Step runs.
            Task.Run(() =>
            {
                container.AddActionOnLateUpdate(() => log.Add("late"));
                container.AddActionOnUpdate(() => log.Add("update"));
                container.AddActionOnFixedUpdate(() => log.Add("fixed"));
                container.AddActionOnUpdate(Coroutine(log));
            }).Wait();
            Engine.Step();
            Engine.Step();

            // The first Step runs fixed, update, the coroutine's first half and late in that
            // order; the coroutine resumes only in the second Step.
            Assert.Equal(new[] { "fixed", "update", "coroutine", "late", "coroutine resumed" }, log);
        }

        [Fact]
        public void MainThreadActionContainerRunsAnActionQueuedByAnActionOnTheNextFrame()
        {
            var container = new GameObject("Actions").AddComponent<MainThreadActionContainer>();
            var log = new List<int>();
            // The inner action is queued while the update actions are running.
            container.AddActionOnUpdate(() =>
            {
                log.Add(Time.frameCount);
                container.AddActionOnUpdate(() => log.Add(Time.frameCount));
            });

            Engine.Step();
            Engine.Step();
            Engine.Step();

            // It runs one frame later (frame 1), not in the same pass, and the third Step adds
            // nothing more.
            Assert.Equal(new[] { 0, 1 }, log);
        }
    }
}
