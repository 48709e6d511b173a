/*
 * A UI panel that toggles its background Image and the uGUIParts under it. Start deactivates it,
 * so panels begin hidden. Hide, Show and Switch do not act directly but go through the
 * PanelSwitcher singleton by panelType.
 */
using System.Collections.Generic;
using System.Linq;
using HyperCasual.User;
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
    public class Panel : MonoBehaviour
    {
        [SerializeField] public PanelType panelType;

        public bool IsActive { get; protected set; }

        protected List<uGUIParts> partsList;
        protected Image background;

        protected virtual void Awake()
        {
            background = GetComponent<Image>();
            // Children are collected only once, here; parts added later must go through AddParts.
            partsList = GetComponentsInChildren<uGUIParts>().ToList();
        }

        protected virtual void Start()
        {
            Deactivate();
        }

        public virtual void Activate()
        {
            if (background != null)
            {
                background.enabled = true;
            }
            IsActive = true;

            // Every part is activated, whatever its current state.
            partsList.ForEach(parts =>
            {
                parts.Activate();
            });
        }

        public virtual void Deactivate()
        {
            if (background != null)
            {
                background.enabled = false;
            }
            IsActive = false;

            // Only parts that are active get Deactivate, and they are filtered into a copy before
            // the calls.
            var targetList = partsList.Where(parts => parts.IsActive).ToList();
            targetList.ForEach(parts =>
            {
                parts.Deactivate();
            });
        }

        /// <summary>
        /// Registers a part created at runtime and reparents it under this panel.
        /// </summary>
        public void AddParts(uGUIParts newParts)
        {
            partsList.Add(newParts);
            newParts.SetParent(transform);
        }

        public void Hide()
        {
            SingletonMonoBehaviour<PanelSwitcher>.Instance.HideEvent(panelType);
        }

        public void Show()
        {
            SingletonMonoBehaviour<PanelSwitcher>.Instance.ShowEvent(panelType);
        }

        public void Switch()
        {
            SingletonMonoBehaviour<PanelSwitcher>.Instance.SwitchEvent(panelType);
        }
    }
}
