/*
 * MapObject whose visibility is the enabled state of its required SpriteRenderer; the GameObject
 * stays active and keeps running while hidden.
 */
using UnityEngine;

namespace Dralavel
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteMapObject : MapObject
    {
        protected SpriteRenderer spriteRenderer;
        public SpriteRenderer MySprite { get => spriteRenderer; }

        protected override void Awake()
        {
            // Cached before base.Awake so the renderer is already set if base Awake leads into
            // Show or Hide.
            spriteRenderer = GetComponent<SpriteRenderer>();
            base.Awake();
        }

        public override void Show()
        {
            spriteRenderer.enabled = true;
        }

        public override void Hide()
        {
            spriteRenderer.enabled = false;
        }

        /// <summary>
        /// true shows the sprite, false hides it.
        /// </summary>
        public void UpdateState(bool isShow)
        {
            if (isShow == true)
            {
                Show();
                return;
            }

            Hide();
        }

        public void ChangeSprite(Sprite newSprite)
        {
            spriteRenderer.sprite = newSprite;
        }
    }
}
