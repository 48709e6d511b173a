/*
 * Singleton registry that maps each Panel under it, inactive ones included, to its panelType, and
 * shows, hides or switches panels by that type. Lookups for an unregistered type log an error and
 * do nothing, or return null from GetPanel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dralavel
{
    public class PanelSwitcher : SingletonMonoBehaviour<PanelSwitcher>
    {
        Dictionary<PanelType, Panel> panelDict = new Dictionary<PanelType, Panel>();

        protected override void Awake()
        {
            base.Awake();
            SortEventOrder();
        }

        void SortEventOrder()
        {
            var eventList = GetComponentsInChildren<Panel>(true).ToList();
            // OrderBy is stable, so when two panels share a panelType, the later one in hierarchy
            // order stays in the dictionary.
            eventList = eventList.OrderBy(eventer => eventer.panelType).ToList();

            foreach (var item in eventList)
            {
                if(!item.gameObject.activeSelf)
                {
                    // Inactive panel objects are switched on so that their Awake and Start run;
                    // Start then hides each panel through Deactivate instead.
                    item.gameObject.SetActive(true);
                }
                panelDict[item.panelType] = item;
            }
        }

        public Panel GetPanel(PanelType panelType)
        {
            if(!HasPanel(panelType))
            {
                return null;
            }

            return panelDict[panelType];
        }

        public T GetPanel<T>(PanelType panelType) where T : Panel
        {
            if (!HasPanel(panelType))
            {
                return default(T);
            }

            // Throws InvalidCastException if the registered panel is not a T.
            return (T)panelDict[panelType];
        }

        public void AddParts(PanelType panelType, uGUIParts parts)
        {
            if(HasPanel(panelType))
            {
                panelDict[panelType].AddParts(parts);
            }
        }

        public void ShowEvent(PanelType panelType)
        {
            if(HasPanel(panelType))
            {
                panelDict[panelType].Activate();
            }
        }

        public void HideEvent(PanelType panelType)
        {
            if(HasPanel(panelType))
            {
                panelDict[panelType].Deactivate();
            }
        }

        public void SwitchEvent(PanelType toEventType)
        {
            if(HasPanel(toEventType))
            {
                // Copied to a list before deactivating; if the target was already active, it is
                // deactivated too and then shown again.
                var allActiveEvents = panelDict.Where(panel => panel.Value.IsActive).ToList();
                allActiveEvents.ForEach(panel =>
                {
                    panel.Value.Deactivate();
                });
                ShowEvent(toEventType);
            }
        }

        bool HasPanel(PanelType key)
        {
            var hasPanel = panelDict.ContainsKey(key);

            if(!hasPanel)
            {
                Debug.LogError("error. panel switcher hasn't " + key + " panel.");
            }

            return hasPanel;
        }
    }
}
