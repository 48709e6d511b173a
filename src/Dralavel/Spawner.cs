/*
 * Object pool. Pop hands out the first inactive pooled instance, or instantiates the prefab as a
 * child when none is free. Remove and RemoveAll return objects simply by deactivating them. Active
 * state is the only marker of an object in use, so anything else that deactivates a pooled object
 * also returns it to the pool. DeleteAll destroys the children and empties the list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dralavel
{
    public class Spawner : MonoBehaviour
    {
        [SerializeField]
        public SpawnerType spawnerType;

        [SerializeField]
        GameObject prefab;
        protected List<Transform> spawnList = new List<Transform>();

        public void Init(SpawnerType type , GameObject targetPrefab)
        {
            spawnerType = type;
            prefab = targetPrefab;
        }

        public void UpdatePrefab(GameObject newPrefab)
        {
            prefab = newPrefab;
        }

        /// <summary>
        /// プーリングリストからオブジェクトを取り出す
        /// 使用済みのオブジェクトがあればそれを使いまわす
        /// </summary>
        protected virtual Transform Pop()
        {
            // The scan is linear over every object ever created, in creation order.
            Transform outputItem = spawnList.Where(p => !p.gameObject.activeSelf).FirstOrDefault();

            if (outputItem != null)
            {
                outputItem.gameObject.SetActive(true);
                return outputItem;
            }

            // Needs prefab to be set, by the inspector, Init or UpdatePrefab; a change affects
            // only new instances, not pooled ones.
            var instance = Instantiate(prefab);
            instance.SetActive(true);
            instance.transform.SetParent(transform);
            outputItem = instance.transform;

            spawnList.Add(outputItem);

            return outputItem;
        }

        public List<Transform> GetCurrentActiveObjList()
        {
            return spawnList.Where(p => p.gameObject.activeSelf).ToList();
        }

        public Transform Spawn()
        {
            return Pop();
        }

        public Transform Spawn(Vector3 pos)
        {
            var item = Pop();

            // The position is local to the spawner, since every pooled instance is its child.
            item.localPosition = pos;

            return item;
        }

        public Transform Spawn(Vector3 pos, Vector3 rotation)
        {
            var item = Spawn(pos);

            // rotation is a set of Euler angles in degrees, also local.
            item.localRotation = Quaternion.Euler(rotation);

            return item;
        }

        public void Remove(GameObject obj)
        {
            obj.SetActive(false);
        }

        public void RemoveAll()
        {
            var objs = GetCurrentActiveObjList();

            foreach (var obj in objs)
            {
                obj.gameObject.SetActive(false);
            }
        }

        public void DeleteAll()
        {
            // Destroy takes effect only at the end of the frame; the list is cleared now so that
            // no destroyed item is handed out again.
            foreach(Transform child in this.gameObject.transform)
            {
                Destroy(child.gameObject);
            }
            
            spawnList.Clear();
        }
    }
}
