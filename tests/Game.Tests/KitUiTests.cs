using System.Reflection;
using HyperCasual.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class KitUiTests : EngineTest
    {
        private static RectTransform Rect(string name, Transform parent, Vector2 size)
        {
            var rect = new GameObject(name).AddComponent<RectTransform>();
            if (parent != null) rect.SetParent(parent, false);
            rect.sizeDelta = size;
            return rect;
        }

        private static void SetField(object target, string name, object value)
        {
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        [Fact]
        public void GaugeFillsItsBarFromThePivotEdgeByTheClampedRatio()
        {
            var canvas = Rect("Canvas", null, Vector2.zero);
            var frame = Rect("Frame", canvas, new Vector2(200, 20));
            var bar = Rect("Bar", frame, new Vector2(200, 20));
            bar.pivot = bar.anchorMin = bar.anchorMax = new Vector2(0f, 0.5f);
            var label = new GameObject("Label").AddComponent<Text>();
            var gauge = frame.gameObject.AddComponent<Gauge>();
            SetField(gauge, "bar", bar);
            SetField(gauge, "label", label);

            gauge.SetRatio(0.25f);
            Assert.Equal(50f, bar.rect.width);
            gauge.SetRatio(1.5f);
            Assert.Equal(1f, gauge.GetRatio());
            Assert.Equal(200f, bar.rect.width);

            bar.pivot = new Vector2(0.5f, 0f);
            gauge.SetRatio(0.5f);
            Assert.Equal(new Vector2(200, 10), bar.rect.size);

            gauge.SetLabel("50%");
            Assert.Equal("50%", label.text);
        }

        [Fact]
        public void LongPressButtonFiresOnceAfterASecondHeld()
        {
            var button = new GameObject("Button").AddComponent<LongPressButton>();
            var fired = 0;
            button.onLongPress.AddListener(() => fired++);
            Engine.Step();

            UIHost.PointerDown(button.gameObject);
            Engine.Advance(0.5f);
            UIHost.PointerUp(button.gameObject);
            Engine.Advance(1f);
            Assert.Equal(0, fired);

            UIHost.PointerDown(button.gameObject);
            Engine.Advance(0.9f);
            Assert.Equal(0, fired);
            Engine.Advance(0.2f);
            Engine.Advance(2f);
            Assert.Equal(1, fired);
        }

        [Fact]
        public void ResizedGridLayoutGroupSizesCellsToFillTheFixedColumns()
        {
            var canvas = Rect("Canvas", null, Vector2.zero);
            var list = Rect("List", canvas, new Vector2(320, 600));
            list.gameObject.SetActive(false);
            for (var i = 0; i < 4; i++) Rect("Item" + i, list, new Vector2(10, 10));
            var grid = list.gameObject.AddComponent<ResizedGridLayoutGroup>();
            grid.padding = new RectOffset { left = 10, right = 10, top = 5 };
            grid.spacing = new Vector2(10, 10);
            grid.cellSize = new Vector2(100, 50);
            grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
            grid.constraintCount = 3;

            list.gameObject.SetActive(true);

            Assert.Equal(new Vector2(280f / 3, 140f / 3), grid.cellSize);
            var fourth = (RectTransform)list.GetChild(3);
            Assert.Equal(new Vector2(280f / 3, 140f / 3), fourth.rect.size);
            Assert.Equal(new Vector2(10 + 140f / 3, -(5 + 140f / 3 + 10 + 70f / 3)), fourth.anchoredPosition);
        }

        [Fact]
        public void SafeAreaBoundsKeepsAPanelsAnchorsOnTheScreen()
        {
            var canvas = Rect("Canvas", null, Vector2.zero);
            var panel = Rect("Panel", canvas, Vector2.zero);
            panel.anchorMin = new Vector2(-0.1f, 0.2f);
            panel.anchorMax = new Vector2(0.5f, 1.3f);
            panel.gameObject.AddComponent<SafeAreaBounds>();

            Engine.Step();

            Assert.Equal(new Vector2(0f, 0.2f), panel.anchorMin);
            Assert.Equal(new Vector2(0.5f, 1f), panel.anchorMax);
        }
    }
}
